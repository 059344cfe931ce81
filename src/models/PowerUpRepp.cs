/*
 * PowerUpRepp runs the same rise, wait and sink cycle as Schwein. open sets the cycle going, act
 * advances it by game time and rebuilds the transform, and maybeHit turns the first hit during a
 * cycle into a repair through getFlach. It is drawn only while active and not yet beaten, so a hit
 * removes it from view at once.
 */
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;
using Tao.DevIl;

namespace schwein.models
{
    /// <summary>
    /// A blue power-up that follows the pig's rise and wait cycle. Hitting it repairs the boxes of
    /// one face of the machine, chosen by box number, and shows a blue explosion.
    /// </summary>
    class PowerUpRepp : Model
    {

        /// <summary>
        /// Runs from -1 to 1 and back; only the positive half lifts the model, so it stays at its
        /// base for the first 500 ms of opening.
        /// </summary>
        private double progress = -1;
        /// <summary>
        /// Squash amount while beaten: 1 means unsquashed, and the value is floored at 0.05.
        /// </summary>
        private double scaleProgress = 1;
        private bool opening = false;
        private bool waiting = false;
        private bool closing = false;

        public bool beaten = false;
        public bool active = false;

        private int boxNumber = 0;
        
        private double waitStart = 0;
        private double millisPassed = 0;
        

        public PowerUpRepp(int boxNumber)
            : base("powerup.obj", "powerupblau.mtl")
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

            double factor = timePassed/500.0;

            if (World.status.isRunning())
            {
                millisPassed += timePassed;
            }


            // This is computed before the state changes below, so the flag lags the state machine
            // by one frame.
            if (opening || waiting || closing)
            {
                active = true;

            }else
            {
                active = false;
            }

            if (beaten)
            {
                double beatenFaktor = timePassed/40.0;
                scaleProgress -= beatenFaktor;
                if (scaleProgress < 0.05)
                {
                    scaleProgress = 0.05;
                }
                // scaleProgress drops by 1 per 40 ms, so it reaches the 0.05 floor about 38 ms
                // after the hit, with a scale of 1.57, 0.05 and 1.2375.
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
                // The model stays at the top for 1000 ms of running time; at 500 ms per unit of
                // progress, the whole cycle takes about 3000 ms.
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
                    // beaten is cleared only here, when the cycle ends, or by open; quickClose
                    // leaves it set.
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
            // The random yaw is multiplied into trans, so yaws from successive opens add up
            // instead of replacing each other.
            trans.mult(rotationTrans);
        }

        public void getFlach()
        {
            beaten = true;
            // Boxes 0 to 8 repair the front face (0) and every higher number the back face (1).
            if(boxNumber < 9){
                World.repair(0);
            }else{
                World.repair(1);
            }
            World.registerPartikelsystem(new BlaueExplosion(World.machine.getPosition(boxNumber)));
        }

        public void maybeHit()
        {
            // The beaten check makes getFlach run at most once per cycle.
            if (active && !beaten)
            {
                getFlach();
            }
        }

        public override void render()
        {
            if (active && !beaten)
            {
                base.render();
            }
        }
    }
}
