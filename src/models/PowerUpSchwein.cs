/*
 * PowerUpSchwein follows the same cycle as PowerUpRepp and Schwein, counted in running game time.
 * open starts a 1000 ms rise, and act holds the model at the top for 1000 ms and then lowers it
 * again over 1000 ms. The first hit during the cycle calls getFlach, which sets health to 1 and
 * shows a red explosion at the box position.
 */
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;
using Tao.DevIl;

namespace schwein.models
{
    class PowerUpSchwein : Model
    {

        private double progress = -1;
        private double scaleProgress = 1;
        private bool opening = false;
        private bool waiting = false;
        private bool closing = false;

        public bool beaten = false;
        public bool active = false;

        private int boxNumber = 0;

        private double waitStart = 0;
        /// <summary>
        /// Accumulates only running time, so the 1000 ms hold does not elapse while the game is
        /// paused.
        /// </summary>
        private double millisPassed = 0;


        public PowerUpSchwein(int boxNumber)
            : base("powerup.obj", "powerup.mtl")
        {
            this.boxNumber = boxNumber;
            trans.setTranslate(new Vektor(0, 2, 0));
        }

        public void quickClose()
        {
            scaleProgress = 1;
            progress = -1;
            opening = false;
            waiting = false;
            closing = false;
        }

        public override void act(double timePassed, Transformation parentTrans)
        {

            Transformation anheb = new Transformation();
            Transformation scale = new Transformation();

            Vektor v = new Vektor(0, 4.5, 0);

            double factor = timePassed / 500.0;

            if (World.status.isRunning())
            {
                millisPassed += timePassed;
            }

            // A cycle is active from open until closing ends; the value reflects the state before
            // this frame's transitions.
            active = opening || waiting || closing;

            if (beaten)
            {
                double beatenFaktor = timePassed / 40.0;
                scaleProgress -= beatenFaktor;
                if (scaleProgress < 0.05)
                {
                    scaleProgress = 0.05;
                }
                // At scaleProgress 0.5 the scale is 1.3 on X, 0.5 on Y and 1.125 on Z.
                scale.setScale(1.6 - scaleProgress * 0.6, scaleProgress, 1.25 - scaleProgress * 0.25);
            }

            if (opening)
            {
                if (World.status.isRunning())
                {
                    progress += factor;
                }
                if (progress > 1)
                {
                    progress = 1;
                    opening = false;
                    waiting = true;
                    waitStart = millisPassed;
                }
            }
            else if (waiting)
            {
                if (waitStart + 1000 < millisPassed)
                {
                    waiting = false;
                    waitStart = 0;
                    closing = true;
                }
            }
            else if (closing)
            {
                if (World.status.isRunning())
                {
                    progress -= factor;
                }
                if (progress < -1)
                {
                    progress = -1;
                    closing = false;
                    beaten = false;
                    scaleProgress = 1;
                }
            }

            Vektor lift = v.mult(0);
            if (progress > 0)
            {
                // The lift is 4.5 × progress once progress is positive: 0.5 lifts by 2.25, and 1
                // lifts by the full 4.5.
                lift = v.mult(progress);
            }

            anheb.setTranslate(lift);

            // final_trans starts from the new scale object each frame, so nothing carries over
            // between frames.
            final_trans = scale;
            final_trans.mult(anheb);
            final_trans.mult(this.trans.clone());

            final_trans.mult(parentTrans);

        }

        public void open(double rotation)
        {
            this.scaleProgress = 1;
            this.progress = -1;
            this.beaten = false;
            opening = true;

            Transformation rotationTrans = new Transformation();
            rotationTrans.setRotateY(rotation);
            // trans already holds the 2-unit upward offset from the constructor; each open
            // multiplies another yaw into it.
            trans.mult(rotationTrans);
        }

        public void getFlach()
        {
            beaten = true;
            // Health is set to 1 outright, not raised by a step.
            World.status.setHealth(1f);
            World.registerPartikelsystem(new RoteExplosion(World.machine.getPosition(boxNumber)));
        }

        public void maybeHit()
        {
            if (active && !beaten)
            {
                getFlach();
            }
        }

        public override void render()
        {
            // The model is hidden as soon as it is beaten, while the squash values keep running
            // until the cycle ends.
            if (active && !beaten)
            {
                base.render();
            }
        }
    }
}
