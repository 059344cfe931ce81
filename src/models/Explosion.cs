/*
 * Particle bursts that emit a batch of particles from one fixed point on each of the first few act
 * calls, then unregister themselves from World once all particles are gone. Each particle gets the
 * base color brightened by a random amount. Its direction is random and normalized, with a
 * downward bias in early frames, and its speed grows with that brightness. The three subclasses
 * emit fewer frames of larger batches and change base-class settings.
 */
using System;
using schwein.scenegraph;

namespace schwein.models
{
    public class Explosion : Partikelsystem
    {
        /// <summary>
        /// Counts down the remaining emitting act calls; it also scales the downward speed term
        /// before normalizing, from up to -2.25 at 30 to -0.075 at 1.
        /// </summary>
        protected int triggered = 30;
        private Random random = new Random();
        private int numPartikel = 200;
        private Punkt position;

        private float[] color;

        /// <summary>
        /// Default burst: 50 particles on each of 30 calls, 1500 in all.
        /// </summary>
        public Explosion(Punkt position) : this(new float[]{2f,1f,0.4f,0.2f}, 50, position) { }

        public Explosion(float[] color, int dichte, Punkt position) : base(0.003f, 40, 0.25f, 1.5f)
        {
            this.color = color;
            this.numPartikel = dichte;
            this.position = position;
        }

        public override void act(double timePassed, Transformation parentTrans)
        {
            if (triggered > 0)
            {
                for (int i = 0; i < numPartikel; i++)
                {
                    Partikel p = new Partikel();
                    p.lebensdauer = 1800;
                    p.masse = 1;
                    // Each particle gets its own copy, so moving it leaves the shared origin
                    // untouched.
                    p.position = new Punkt(position.x, position.y, position.z);
                    float intens = (float)random.NextDouble()*0.5f;
                    p.color = new float[] { color[0] + intens, color[1] + intens, color[2] + intens, color[3] };
                    p.speed = new Vektor(random.NextDouble() * 3 - 1.5, -random.NextDouble() * 1.5 * triggered / 20, random.NextDouble() * 3 - 1.5);

                    p.speed.normalize();
                    // Speed ends between 10 and 15, since intens lies in 0 to 0.5.
                    p.speed.multToThis(10 * (1 + intens));
                    addPartikel(p);
                }
                triggered--;
            }
            else if (partikel.Count == 0)
            {
                // Returning here skips base.act for a system that is no longer registered.
                World.unregisterPartikelsystem(this);
                return;
            }

            base.act(timePassed, parentTrans);
        }
    }

    public class SchwarzeExplosion : Explosion
    {
        public SchwarzeExplosion(Punkt position) : base(new float[] { 0.1f, 0.1f, 0.1f, 0.3f }, 100, position)
        {
            // Five calls of 100 particles give 500; radius, dichte and gravitation are base-class
            // fields overwritten after the base constructor has run.
            triggered = 5;
            radius = 0.7f;
            dichte = 10f;
            gravitation = 0.005f;
        }
    }

    public class BlaueExplosion : Explosion
    {
        public BlaueExplosion(Punkt position) : base(new float[] { 0.4f, 1f, 2f, 0.2f }, 100, position)
        {
            triggered = 5;
            radius = 0.7f;
            dichte = 10f;
            gravitation = 0.005f;
        }
    }

    public class RoteExplosion : Explosion
    {
        public RoteExplosion(Punkt position) : base(new float[] { 2f, 0.4f, 0.6f, 0.2f }, 100, position)
        {
            triggered = 5;
            radius = 0.7f;
            dichte = 10f;
            gravitation = 0.005f;
        }
    }
}
