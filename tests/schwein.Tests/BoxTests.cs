/*
 * Drives single boxes of the shared game's machine by calling act with chosen millisecond steps
 * and isBeaten directly. It then checks points, health, basher time and the private flags of the
 * boxes and their occupants through Reflect. Each test starts from Game.Reset and then sets Status
 * running, because the paused case shows act counting only running time. The index and type given
 * to Opened pick the box and what rises in it, and the asserted numbers trace each gain and cost.
 */
using Xunit;
using schwein.models;
using schwein.scenegraph;

namespace schwein.Tests
{
    /// <summary>The occupants' rise, wait, hit and close cycle, through the box that holds them.</summary>
    [Collection("game")]
    public class BoxTests
    {
        private readonly Game game;
        /// <summary>
        /// World.status is reached through the type, so this is the same Status the World on the
        /// game thread uses.
        /// </summary>
        private Status status { get { return World.status; } }

        public BoxTests(Game game)
        {
            this.game = game;
            game.Reset();
            // The pause case below shows the boxes standing still while the game is not running;
            // without this, act would not advance them.
            status.setRunning(true);
        }

        private static void Act(Box box, params double[] millis)
        {
            // Each number is one step of elapsed milliseconds, so a list such as 1000, 1001 walks
            // the box through its phases in order.
            foreach (double ms in millis) box.act(ms, new Transformation());
        }

        private static bool Flag(Box box, string occupant, string flag)
        {
            // Reads a private field of the object in the box field named by occupant; a missing
            // field throws MissingFieldException and a non-bool field fails the cast.
            return (bool)Reflect.Get(Reflect.Get(box, occupant), flag);
        }

        /// <summary>Opens the box with the spawn type and lets the occupant come up.</summary>
        private Box Opened(int index, int type)
        {
            Box box = game.Box(index);
            box.open(type);
            Act(box, 10, 10);
            Assert.True(box.active);
            return box;
        }

        [Fact]
        public void PigScoresOnceThenTheBoxCostsHealthByLevel()
        {
            status.setLevel(2);
            status.setHealth(0.5f);
            Box box = Opened(0, 0);
            Assert.True(Flag(box, "schwein", "active"));
            // At level 2 and health 0.5, the first hit scores 5 points and raises health by 0.1 to
            // 0.6.
            box.isBeaten();
            Assert.Equal(5, status.getPoints());
            Assert.Equal(0.6f, status.getHealth(), 4);
            Act(box, 10);
            // A second hit on the occupant already beaten scores nothing and costs 0.08, taking
            // health from 0.6 to 0.52.
            box.isBeaten();
            Assert.Equal(5, status.getPoints());
            Assert.Equal(0.52f, status.getHealth(), 4);

            // Up after 1000 ms, held 1000 ms of running time, down after 1000 ms more.
            Act(box, 1000);
            // While paused, 5010 ms pass and the box still stays open.
            status.setRunning(false);
            Act(box, 5000, 10);
            Assert.True(box.active);
            status.setRunning(true);
            // Running again, the 1001 ms step ends the hold, and the later steps bring the
            // occupant down, close the box and clear the occupant's beaten flag.
            Act(box, 1001, 2100, 10, 10);
            Assert.False(box.active);
            Assert.False(Flag(box, "schwein", "beaten"));

            // A hit on the closed box costs the same 0.08 again, from 0.52 to 0.44, and leaves the
            // box whole; once basher time is set, the same hit damages it.
            box.isBeaten();
            Assert.Equal(0.44f, status.getHealth(), 4);
            Assert.False(box.damaged);
            status.setBbTime(1000);
            box.isBeaten();
            Assert.True(box.damaged);
        }

        [Fact]
        public void BoarScoresOnlyOnItsWound()
        {
            status.setHealth(0.5f);
            Box box = Opened(1, 1);
            // The first hit scores nothing; it marks eber beaten and makes eberwunde visible.
            box.isBeaten();
            Assert.Equal(0, status.getPoints());
            Assert.True(Flag(box, "eber", "beaten"));
            Assert.True(Flag(box, "eberwunde", "visible"));
            Act(box, 10);
            // The hit on eberwunde scores 10 and raises health by 0.25, from 0.5 to 0.75; 10 ms
            // later the box itself counts as beaten.
            box.isBeaten();
            Assert.Equal(10, status.getPoints());
            Assert.Equal(0.75f, status.getHealth(), 4);
            Act(box, 10);
            Assert.True(box.beaten);
        }

        [Fact]
        public void BombPigBlowsUpItsBoxUnlessHit()
        {
            Box box = Opened(2, 2);
            Assert.True(Flag(box, "bombenschwein", "active"));
            // 1000 + 1001 + 100 + 100 = 2201 ms leave the box whole, and one millisecond more,
            // 2202 in all, damages it.
            Act(box, 1000, 1001, 100, 100);
            Assert.False(box.damaged);
            Act(box, 1);
            Assert.True(box.damaged);
            // Repaired, the box stays whole, and its next bomb swells again before it blows.
            World.machine.repair(0);
            // repair(0) reaches box 2, and the box is still whole two steps later.
            Act(box, 10, 10);
            Assert.False(box.damaged);
            // After reopening, the same 2201 ms pass without damage, so the count starts again
            // from zero rather than carrying over.
            box = Opened(2, 2);
            Act(box, 1000, 1001, 100, 100);
            Assert.False(box.damaged);
            Act(box, 1);
            Assert.True(box.damaged);

            box = Opened(3, 2);
            // Hitting the bombenschwein scores 50, and its whole cycle then runs out with the box
            // closed and undamaged.
            box.isBeaten();
            Assert.Equal(50, status.getPoints());
            Act(box, 1000, 1001, 100, 100, 2100, 10, 10);
            Assert.False(box.damaged);
            Assert.False(box.active);
        }

        [Fact]
        public void FightingBoarScoresOnlyInBasherTime()
        {
            Box box = Opened(4, 3);
            Assert.True(Flag(box, "kampfeber", "active"));
            // Without basher time, a hit costs 0.25 health and leaves kampfeber unbeaten; with
            // basher time, the hit scores 25 and does not damage the box.
            box.isBeaten();
            Assert.Equal(0.75f, status.getHealth(), 4);
            Assert.False(Flag(box, "kampfeber", "beaten"));
            status.setBbTime(1000);
            box.isBeaten();
            Assert.Equal(25, status.getPoints());
            Assert.False(box.damaged);
        }

        [Fact]
        public void PowerUpsGiveBasherTimeHealthAndRepair()
        {
            // Type 4 grants 15000 of basher time.
            Opened(5, 4).isBeaten();
            Assert.Equal(15000f, status.getBbTime());

            status.setBbTime(0);
            status.setHealth(0.3f);
            // Type 5 fills health from 0.3 to 1.
            Opened(6, 5).isBeaten();
            Assert.Equal(1f, status.getHealth());

            game.Box(0).damaged = true;
            game.Box(9).damaged = true;
            // Type 6 opened in box 7 repairs box 0 but not box 9, so it reaches only the boxes 0
            // to 8 that box 7 is among.
            Opened(7, 6).isBeaten();
            Assert.False(game.Box(0).damaged);
            Assert.True(game.Box(9).damaged);
        }
    }
}
