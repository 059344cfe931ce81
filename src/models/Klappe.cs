/*
 * A Klappe is a flap that, once open is called, swings and slides open over 500 ms, stays open for
 * 2000 ms and closes again over 500 ms, rebuilding its transform on every act. Timing advances
 * only while World.status reports the game running, so a pause freezes the flap in place.
 */
using System;
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;
using Tao.DevIl;

namespace schwein.models
{
    class Klappe : Model
    {
        private bool opening = false;
        private bool waiting = false;
        private bool closing = false;
        /// <summary>
        /// Open fraction from 0 (closed) to 1 (open); it drives both the rotation and the slide.
        /// </summary>
        private double progress = 0;
        private int boxNumber = 0;
        private double waitStart = 0;
        /// <summary>
        /// Game-time clock for the wait; it stops while the game is not running.
        /// </summary>
        private double millisPassed = 0;

        public Klappe(int boxNumber, string klappenMtl)
            : base("klappe.obj", klappenMtl)
        {
            this.boxNumber = boxNumber;
        }

        public void quickClose() {
            progress = 0;
            opening = false;
            waiting = false;
            closing = false;
        }

        public override void act(double timePassed, Transformation parentTrans) {

            Transformation rot = new Transformation();
            Transformation slide = new Transformation();

            Vektor v = new Vektor(0, 0, 2);

            double factor = timePassed/500.0;

            if (World.status.isRunning())
            {
                millisPassed += timePassed;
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
                // Waiting ends once more than 2000 ms of running time have passed since the flap
                // fully opened.
                if (waitStart + 2000 < millisPassed)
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
                if (progress < 0)
                {
                    progress = 0;
                    closing = false;
                }
            }

            Vektor v3 = v.mult(progress);
            slide.setTranslate(v3);

            // A quarter turn about X at full open: progress 0.5 gives 45 degrees and a slide of 1
            // along Z.
            double dp = Math.PI * 0.5 * progress;
            rot.setRotateX(dp);

            final_trans = rot;

            final_trans.mult(slide);

            final_trans.mult(this.trans.clone());

            final_trans.mult(parentTrans);

        }

        public void open()
        {
            opening = true;
        }

    }
}
