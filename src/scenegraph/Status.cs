/*
 * Per-level tables, indexed by level 0 to 9, set spawn intervals, spin times, health losses and
 * spawn-type weights. Fixed tables indexed by scorer kind give health and point gains. The level
 * follows from points through calculateLevel; raiseLevel and lowerLevel only move points to a
 * threshold, so calculateLevel must run afterwards for the level to change. Health is kept between
 * 0 and 1 by every method that changes it. setGameOver acts only on its first call, then either
 * opens the name input for a high score or stops the game.
 */
using System;
using schwein.models;

namespace schwein.scenegraph
{
    /// <summary>
    /// Holds one game's level, points, health, hammer time and game-over flag, plus the per-level
    /// tables that drive spawning and scoring.
    /// </summary>
    public class Status
    {
        private Random rnd;
        /// <summary>
        /// Number of spawn types; spawn and spawnRly are sized by it, and the order filled in
        /// initialize fixes the numbers getSpawnType returns.
        /// </summary>
        private static int anzahlSpawns = 7;
        private bool running;

        private int level;
        private int points;
        private float health;
        private double bbTime;
        private bool gameover;

        /// <summary>
        /// Milliseconds; getSpawnTime draws uniformly between min and max, so level 0 gives 2000 to
        /// 9000.
        /// </summary>
        private int[] spawnMin = new int[]   { 2000, 1500, 1250, 1000,  750, 500, 400, 300, 200, 100 };
        private int[] spawnMax = new int[]  { 9000, 6000, 5000, 4500, 4000, 3500, 3000, 2000, 1500, 1000 };
        /// <summary>
        /// Min equals max at every level, so getSpinTime returns the fixed value for the level.
        /// </summary>
        private int[] spinMin = new int[]   { 15000, 12000, 10000, 10000, 10000, 9000, 8000, 7000, 6000, 5000 };
        private int[] spinMax = new int[]   { 15000, 12000, 10000, 10000, 10000, 9000, 8000, 7000, 6000, 5000 };
        /// <summary>
        /// Points needed to reach each level; level 3, for example, starts at 200.
        /// </summary>
        private int[] levelUp = new int[]   {    0,    10,  100,   200,   400,   700,  1000,  1500,  2000,  3000};
        /// <summary>
        /// Indexed by scorer kind: schwein 0, eber 1, kampfeber 2, bombenschwein 3, as mapped by
        /// the string overloads.
        /// </summary>
        private float[] healthUp = { 0.1f, 0.25f, 0.2f, 0.25f };
        private float[] healthDownBox = { 0, 0, 0.08f, 0.08f, 0.08f, 0.1f, 0.1f, 0.1f, 0.12f, 0.17f };
        /// <summary>
        /// Scaled by mult and 0.001 in lowerHealth.
        /// </summary>
        private float[] healthDownTime = { 0, 0.01f, 0.02f, 0.03f, 0.04f, 0.06f, 0.075f, 0.09f, 0.1f, 0.12f };
        private int[] pointsUp = { 5, 10, 25, 50 };
        /// <summary>
        /// Weights, not percentages: getSpawnType divides by the level's total, which at level 0 is
        /// 107.
        /// </summary>
        private float[] spawnSchwein =       {100, 100, 100, 70, 60, 50, 40, 30, 20, 10};
        private float[] spawnEber =          {  0,   0,   0, 30, 40, 40, 40, 40, 40, 25};
        private float[] spawnBombenschwein = {  0,   0,   0,  0,  0, 10, 20, 20, 20, 25};
        private float[] spawnKampfeber =     {  0,   0,   0,  0,  0,  0,  0, 10, 20, 40};
        private float[] spawnHammer =        {  4,   4,   4,  4,  4,  4,  4,  4,  4,  4};
        private float[] spawnRotschwein =    {  2,   2,   2,  2,  2,  2,  2,  2,  2,  2};
        private float[] spawnBlauschwein =   {  1,   1,   1,  1,  1,  1,  1,  1,  1,  1};
        private float[][] spawn = new float[anzahlSpawns][];
        private float[] spawnRly = new float[anzahlSpawns];

        public Highscore highscore = new Highscore();

        public Status()
        {
            initialize();
        }

        public void setRunning(bool running)
        {
            this.running = running;
        }

        public bool isRunning()
        {
            return running;
        }

        public void initialize()
        {
            // Resets a game in place; the highscore table is kept.
            rnd = new Random();
            spawn[0] = spawnSchwein;
            spawn[1] = spawnEber;
            spawn[2] = spawnBombenschwein;
            spawn[3] = spawnKampfeber;
            spawn[4] = spawnHammer;
            spawn[5] = spawnRotschwein;
            spawn[6] = spawnBlauschwein;

            level = 0;
            points = 0;
            health = 1;
            bbTime = 0;
            gameover = false;
        }

        public double getSpinTime()
        {
            // level must be 0 to 9, or the table lookups throw.
            return rnd.NextDouble() * (spinMax[level] - spinMin[level]) + spinMin[level];
        }

        public double getSpawnTime()
        {
            return rnd.NextDouble() * (spawnMax[level] - spawnMin[level]) + spawnMin[level];
        }

        public int getSpawnType()
        {
            int type = 0, i;
            double d = rnd.NextDouble();
            float gesamt = 0, wert = 0;
            // Builds cumulative shares and returns how many of them lie below d. Example at level
            // 0: the shares are 0.9346 for the first four types, then 0.9720, 0.9907 and 1; d =
            // 0.95 passes four of them and returns 4. At every level in the tables, a zero-weight
            // type shares its bound with the type before it, so it is never returned.
            for (i = 0; i < anzahlSpawns; i++)
            {
                gesamt += (spawn[i][level]);
            }
            for (i = 0; i < anzahlSpawns; i++)
            {
                wert += spawn[i][level] / gesamt;
                spawnRly[i] = wert;
            }

            // The last bound is skipped, so the result stays within 0 to 6.
            for (i = 0; i < spawn.Length - 1; i++)
            {
                if (d > spawnRly[i])
                {
                    type++;
                }
            }
            return type;
        }

        public void raiseHealth(string punkteGeber)
        {
            // Unknown names change nothing.
            if (punkteGeber.Equals("schwein")) { raiseHealth(0); }
            if (punkteGeber.Equals("eber")) { raiseHealth(1); }
            if (punkteGeber.Equals("kampfeber")) { raiseHealth(2); }
            if (punkteGeber.Equals("bombenschwein")) { raiseHealth(3); }
        }

        public float getHealth()
        {
            return health;
        }

        public float getBbTime()
        {
            return (float)bbTime;
        }

        public void setBbTime(double wert)
        {
            bbTime = wert;
        }

        /// <summary>
        /// Never lets the hammer time drop below zero.
        /// </summary>
        public void lowerBbTime(double wert)
        {
            if ((bbTime - wert > 0))
            {
                bbTime -= wert;
            }
            else
            {
                bbTime = 0;
            }
        }

        public void setHealth(float health)
        {
            if (health < 0)
            {
                this.health = 0;
            }
            else if (health < 1)
            {
                this.health = health;
            }
            else
            {
                this.health = 1;
            }
        }

        public void raiseHealth(int punkteGeber)
        {
            health += healthUp[punkteGeber];
            if (health > 1)
            {
                health = 1;
            }
        }

        public void lowerHealth(string ereignis, float mult)
        {
            if (ereignis.Equals("falscheBox")) { lowerHealth(healthDownBox[level] * mult); }
            // Any other event name changes nothing.
            if (ereignis.Equals("zeit")) { lowerHealth(healthDownTime[level] * mult*0.001f); }
        }

        public void lowerHealth(float wert)
        {
            health -= wert;
            if (health < 0)
            {
                health = 0;
            }
        }

        public int getPoints()
        {
            return points;
        }

        public void raisePoints(string punkteGeber)
        {
            if(punkteGeber.Equals("schwein")){ raisePoints(0); }
            if(punkteGeber.Equals("eber")){ raisePoints(1); }
            if(punkteGeber.Equals("kampfeber")){ raisePoints(2); }
            if(punkteGeber.Equals("bombenschwein")){ raisePoints(3); }
        }

        public void raisePoints(int punkteGeber)
        {
            points += pointsUp[punkteGeber];
        }

        public int getLevel()
        {
            return level;
        }

        public void setLevel(int zielLevel)
        {
            level = zielLevel;
        }

        public int calculateLevel()
        {
            // Returns the first level whose next threshold exceeds points; 150 points stops at
            // levelUp[3] = 200 and gives level 2, and 3000 or more gives 9.
            for (int i = 0; i < levelUp.Length - 1; i++)
            {
                if (levelUp[i + 1] > points)
                {
                    level = i;
                    return i;
                }
            }
            level = levelUp.Length - 1;
            return levelUp.Length - 1;
        }

        public void raiseLevel()
        {
            if (level < levelUp.Length-1) {
                // At level 9 nothing changes.
                points = levelUp[level+1];
            }
        }

        public void lowerLevel()
        {
            // Level 3 sets points to 100, which calculateLevel maps to level 2; level 0 sets
            // points to 0.
            if (level == 0)
            {
                points = levelUp[0];
            }
            else
            {
                points = levelUp[level - 1];
            }
        }

        public void setGameOver(Machine machine)
        {
            // Later calls only keep the flag set.
            if (!gameover)
            {
                machine.explode();
                setHealth(0);
                if (highscore.isHighscore(points))
                {
                    // running is left as it is on this path.
                    World.inputfield.activate();
                }
                else
                {
                    setRunning(false);
                }
            }
            gameover = true;
        }

        public bool isGameOver(){
            return gameover;
        }
    }
}
