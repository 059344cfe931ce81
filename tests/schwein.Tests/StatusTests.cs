/*
 * Tests Status against fixed inputs: level thresholds and stepping, clamped health and its
 * level-dependent drain, points and health per occupant name, and weighted spawn types. At sets
 * the private points and then calls calculateLevel, so getLevel and the drains see the new level.
 * Fixed replaces the random source so each spawn draw is known.
 */
using System;
using Xunit;
using schwein.scenegraph;

namespace schwein.Tests
{
    [Collection("game")]
    public class StatusTests
    {
        /// <summary>Random whose every draw is the same number, for certain spawn outcomes.</summary>
        private class Fixed : Random
        {
            private readonly double value;
            public Fixed(double value) { this.value = value; }
            /// <summary>
            /// Random's draws in a derived class go through Sample, so NextDouble returns this
            /// value every time.
            /// </summary>
            protected override double Sample() { return value; }
        }

        private static Status At(int points)
        {
            var status = new Status();
            Reflect.Set(status, "points", points);
            status.calculateLevel();
            return status;
        }

        [Fact]
        public void LevelFollowsThePointThresholds()
        {
            int[][] cases = { new[] { 0, 0 }, new[] { 9, 0 }, new[] { 10, 1 }, new[] { 150, 2 }, new[] { 999, 5 }, new[] { 2999, 8 }, new[] { 3000, 9 }, new[] { 99999, 9 } };
            // Thresholds: 9 points is still level 0, 10 is level 1, 2999 is level 8, and every
            // count from 3000 up is level 9.
            foreach (int[] c in cases) Assert.Equal(c[1], At(c[0]).getLevel());

            Status status = At(400);
            status.raiseLevel();
            // raiseLevel changes points, so the recalculated level moves from 4 to 5 and back.
            Assert.Equal(5, status.calculateLevel());
            status.lowerLevel();
            Assert.Equal(4, status.calculateLevel());
            status = At(3000);
            status.raiseLevel();
            // At the top level and at level 0, raising or lowering leaves the points unchanged.
            Assert.Equal(3000, status.getPoints());
            status = At(0);
            status.lowerLevel();
            Assert.Equal(0, status.getPoints());
        }

        [Fact]
        public void HealthIsClampedAndDrainsByLevel()
        {
            var status = new Status();
            status.setHealth(-1);
            Assert.Equal(0f, status.getHealth());
            status.setHealth(2);
            Assert.Equal(1f, status.getHealth());
            status.setHealth(0.95f);
            status.raiseHealth("eber");
            Assert.Equal(1f, status.getHealth());
            status.lowerHealth(3);
            Assert.Equal(0f, status.getHealth());

            status.setHealth(1);
            status.lowerHealth("zeit", 1000);
            status.lowerHealth("falscheBox", 1);
            // At level 0, neither time nor a wrong box drains health.
            Assert.Equal(1f, status.getHealth());
            status = At(3000);
            status.lowerHealth("zeit", 1000);
            // At level 9, 1000 time units drain 0.12, and the wrong box then takes 0.17 more,
            // giving 0.71.
            Assert.Equal(0.88f, status.getHealth(), 4);
            status.lowerHealth("falscheBox", 1);
            Assert.Equal(0.71f, status.getHealth(), 4);

            status.setBbTime(100);
            status.lowerBbTime(250);
            // Bonus time stops at 0: 100 minus 250 gives 0, not -150.
            Assert.Equal(0f, status.getBbTime());
        }

        [Fact]
        public void OccupantsScoreByName()
        {
            var status = new Status();
            status.setHealth(0);
            foreach (string name in new[] { "schwein", "eber", "kampfeber", "bombenschwein", "keiner" })
            {
                status.raisePoints(name);
                status.raiseHealth(name);
            }
            // The five names together give 90 points and 0.8 health, starting from 0 health.
            Assert.Equal(90, status.getPoints());
            Assert.Equal(0.8f, status.getHealth(), 4);
        }

        [Fact]
        public void SpawnTypeFollowsTheLevelsWeights()
        {
            Func<int, double, int> type = (points, draw) =>
            {
                Status status = At(points);
                Reflect.Set(status, "rnd", new Fixed(draw));
                return status.getSpawnType();
            };
            // Level 0: 100 pigs, 4 hammers, 2 red and 1 blue power-up of 107.
            Assert.Equal(0, type(0, 0.5));
            Assert.Equal(4, type(0, 0.95));
            Assert.Equal(5, type(0, 0.98));
            Assert.Equal(6, type(0, 0.999));
            // Level 9: 10 pigs, 25 boars, 25 bomb pigs, 40 fighting boars and the power-ups.
            Assert.Equal(0, type(3000, 0.05));
            Assert.Equal(1, type(3000, 0.2));
            Assert.Equal(2, type(3000, 0.4));
            Assert.Equal(3, type(3000, 0.7));

            Status level0 = At(0);
            Reflect.Set(level0, "rnd", new Fixed(0.5));
            // With every draw fixed at 0.5, level 0 gives these two timings.
            Assert.Equal(15000, level0.getSpinTime());
            Assert.Equal(5500, level0.getSpawnTime());
        }
    }
}
