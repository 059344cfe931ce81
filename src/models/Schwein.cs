/*
 * Schwein is the plain target. open starts a cycle in which act raises it over 1000 ms, holds it
 * for 1000 ms and lowers it over 1000 ms, counting only running game time. The first hit while it
 * is up calls getFlach, which raises health and points under the key schwein. The model then
 * squashes flat over about 38 ms and stays drawn until the cycle ends.
 */
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;
using Tao.DevIl;

namespace schwein.models
{
    class Schwein : Model
    {

        /// <summary>
        /// Rises from -1 to 1 and falls back; below zero the model sits at its base.
        /// </summary>
        private double progress = -1;
        private double scaleProgress = 1;
        private bool opening = false;
        private bool waiting = false;
        private bool closing = false;

        public bool beaten = false;
        public bool active = false;

        private int boxNumber = 0;
        
        private double waitStart = 0;
        private double millisPassed = 0;
        

        public Schwein(int boxNumber)
            : base("schwein.obj", "schwein.mtl")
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
            // Unlike in the power-ups, quickClose also clears beaten here, so a reset Schwein can
            // be hit again.
            beaten = false;
        }

        public override void act(double timePassed, Transformation parentTrans)
        {

            Transformation anheb = new Transformation();
            Transformation scale = new Transformation();

            Vektor v = new Vektor(0, 4.5, 0);

            double factor = timePassed/500.0;

            if (World.status.isRunning())
            {
                millisPassed += timePassed;
            }


            // Set from the phase flags of the previous frame; Box reads this flag to decide
            // whether it may open.
            if (opening || waiting || closing)
            {
                active = true;

            }else
            {
                active = false;
            }

            if (beaten)
            {
                // Shrinks by 1 per 40 ms: starting from 1, it reaches the 0.05 floor after 38 ms,
                // giving a scale of 1.57, 0.05 and 1.2375.
                double beatenFaktor = timePassed/40.0;
                scaleProgress -= beatenFaktor;
                if (scaleProgress < 0.05)
                {
                    scaleProgress = 0.05;
                }
                scale.setScale(1.6-scaleProgress*0.6, scaleProgress, 1.25 - scaleProgress * 0.25);
                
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
                // The hold time is 1000 ms of running time, half of the Klappe's 2000 ms.
                if (waitStart+1000 < millisPassed)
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
                if (progress<-1)
                {
                    progress = -1;
                    closing = false;
                    // A finished cycle clears beaten and restores the scale, so the next open
                    // starts unsquashed.
                    beaten = false;
                    scaleProgress = 1;
                }
            }
            
            Vektor v3 = v.mult(0);
            if (progress > 0)
            {
                v3 = v.mult(progress);   
            }
            
            anheb.setTranslate(v3);

            final_trans = scale;
            final_trans.mult(anheb);
            final_trans.mult(this.trans.clone());

            final_trans.mult(parentTrans);

        }

        public void open(double rotation) {
            this.scaleProgress = 1;
            this.progress = -1;
            this.beaten = false;
            opening = true;

            Transformation rotationTrans = new Transformation();
            rotationTrans.setRotateY(rotation);
            trans.mult(rotationTrans);
        }

        public void getFlach()
        {
            beaten = true;
            World.status.raiseHealth("schwein"); 
            // Health and points are both keyed by the string schwein.
            World.status.raisePoints("schwein");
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
            // Drawn while active even after being beaten, so the squash stays visible until the
            // model sinks.
            if (active)
            {
                base.render();
            }
        }
    }
}
