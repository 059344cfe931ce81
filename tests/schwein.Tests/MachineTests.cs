/*
 * Checks three things about the machine: how keys map to boxes under its turns, how boxes pair up
 * across its two faces, and how damage and repair work on all 18 boxes. It reads private fields
 * and calls private methods through Reflect.
 */
using System;
using System.Linq;
using Xunit;
using schwein.models;
using schwein.scenegraph;

namespace schwein.Tests
{
    [Collection("game")]
    public class MachineTests
    {
        private readonly Game game;
        private Machine machine { get { return World.machine; } }

        public MachineTests(Game game)
        {
            this.game = game;
            game.Reset();
        }

        [Fact]
        public void EachKeyHitsItsBoxUnderEveryTurnAndFlip()
        {
            // A swingtime above 0 marks a box as hit, so all boxes are cleared first.
            for (int i = 0; i < 18; i++) Reflect.Set(game.Box(i), "swingtime", 0.0);
            foreach (double flip in new[] { 0.0, -Math.PI })
                for (int quarter = -2; quarter <= 2; quarter++)
                {
                    // Five quarter turns from −π to π are tried, each with and without the −π
                    // flip.
                    Reflect.Set(machine, "rotation", quarter * Math.PI / 2);
                    Reflect.Set(machine, "rotation2", flip);
                    for (int key = 1; key <= 9; key++)
                    {
                        // The hammer aims where the turn put the box; the hit lands on that box.
                        machine.isBeaten(machine.replaceBeatNumber(key));
                        // Single throws unless exactly one box was hit. Unflipped, keys 1 to 9 hit
                        // boxes 0 to 8 and flipped they hit boxes 9 to 17; for example, key 4
                        // flipped hits box 12.
                        int hit = Enumerable.Range(0, 18).Single(i => (double)Reflect.Get(game.Box(i), "swingtime") > 0);
                        Assert.Equal(key - 1 + (flip != 0 ? 9 : 0), hit);
                        Reflect.Set(game.Box(hit), "swingtime", 0.0);
                    }
                }
        }

        [Fact]
        public void OppositeBoxesSharePlaceOnTheOtherFace()
        {
            for (int i = 0; i < 18; i++)
            {
                // gegenueber maps each box to one on the other face and back again, and both boxes
                // sit at the same x and z to six decimals.
                int other = (int)Reflect.Call(machine, "gegenueber", i);
                Assert.Equal(i, (int)Reflect.Call(machine, "gegenueber", other));
                Assert.Equal(i < 9, other >= 9);
                Punkt a = ((Transformation)Reflect.Get(game.Box(i), "trans")).transformPoint(new Punkt());
                Punkt b = ((Transformation)Reflect.Get(game.Box(other), "trans")).transformPoint(new Punkt());
                Assert.Equal(a.x, b.x, 6);
                Assert.Equal(a.z, b.z, 6);
            }
        }

        [Fact]
        public void ExplodeRepairAndReInit()
        {
            machine.explode();
            for (int i = 0; i < 18; i++) Assert.True(game.Box(i).damaged);
            machine.repair(1);
            // repair(1) mends only boxes 9 to 17, and reInit clears the damage on all boxes.
            for (int i = 0; i < 18; i++) Assert.Equal(i < 9, game.Box(i).damaged);
            machine.repair(0);
            game.Box(3).damaged = true;
            machine.reInit();
            for (int i = 0; i < 18; i++) Assert.False(game.Box(i).damaged);
        }
    }
}
