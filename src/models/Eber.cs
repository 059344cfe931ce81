using System;
using schwein.scenegraph;
using Tao.OpenGl;

namespace schwein.models
{
    using Transformation  = schwein.scenegraph.Transformation;
    using Vektor = schwein.scenegraph.Vektor;

    class Eber : Model
    {
        /// <summary>
        /// Goes from 1 down to 0.05 while beaten, and is reset to 1 when the pig opens or closes.
        /// </summary>
        private double scaleProgress = 1.0; //to manially scale the pig after booom
        private double progress = -1;  //Animationsfortschritt
        /// <summary>
        /// At most one of these flags is true; the cycle runs opening → waiting → closing → hidden.
        /// </summary>
        private bool opening = false, waiting = false, closing = false;  //Flags die den aktuellen Eber-Status angeben
        private bool visible = false;                               //Flag holds visibility-state
        public  bool beaten = false;                               //True, if Eber was hit and was not visible before
        public  bool active = false;                               //Eber is above Ground
        private int boxNumber;                                      //Nr of the BoarBox the Boar belongs to

        private double waitStart = 0;                                //Starttime of the waiting phase
        private double millisPassed = 0;                             //Zeit die insgesamt vergangen ist.

        public Eber(int boxNumber) : base("eber.obj", "eber.mtl")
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
            beaten = false;
        }

        public override void act(double timePassed, Transformation parentTrans)
        {
            Transformation anheb = new Transformation();
            Transformation scale = new Transformation();
            Vektor y_ax = new Vektor(0, 4.5, 0);
            // progress runs from −1 to 1, so a full rise takes about 1000 ms; 500 ms covers only
            // the visible half above 0.
            double factor = timePassed / 500; //500ms for up/down

            if (schwein.scenegraph.World.status.isRunning())
            {
                // The waiting phase counts only game time, so a pause does not shorten it.
                millisPassed += timePassed;
            }

            //eber is in the above ground state if it is opening or waiting, or closing while visible
            if ((opening) || (waiting) || (closing && this.visible)) { active = true; }
            else { active = false; }

            if (beaten)
            {
                double scalefactor = timePassed / 40; //40 ms for squishing the pig
                scaleProgress -= scalefactor;
                if (scaleProgress < 0.05) { scaleProgress = 0.05; }
                // At scaleProgress 0.05 the scale is (1.57, 0.05, 1.24), a flattened pig.
                scale.setScale(1.6 - scaleProgress * 0.6, scaleProgress, 1.25 - scaleProgress*0.25);
            }
                
            if (opening)
            {
                if (schwein.scenegraph.World.status.isRunning()) { progress += factor; }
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
                // Waits 1000 ms of game time at full height.
                if (waitStart + 1000 < millisPassed)
                {
                    waiting = false;
                    waitStart = 0;
                    closing = true;
                }
            }
            else if (closing)
            {
                if (schwein.scenegraph.World.status.isRunning()) { progress -= factor; }
                if (progress < -1)
                {
                    progress = -1;
                    closing = false;
                    beaten = false;
                    visible = false;
                    scaleProgress = 1;
                }
            } 
            
            Vektor tr = y_ax.mult(0);
            // Negative progress is clamped to a height of 0, so the first and last halves of the
            // animation stay below ground.
            if (progress > 0)
            {
                tr = y_ax.mult(progress);
            }
            
            anheb.setTranslate(tr);

            // scale is a fresh object, so multiplying into final_trans does not change trans.
            this.final_trans = scale;
            final_trans.mult(anheb);
            final_trans.mult(trans.clone());
            final_trans.mult(parentTrans);
        }

        //call to start up the pig
        public void open(double rotation)
        {
            opening = true;
            progress = -1.0;
            beaten = false;
            scaleProgress = 1;
            Transformation rot = new Transformation();
            rot.setRotateY(rotation);
            // The rotation is multiplied into trans and not reset, so rotations add up across
            // opens.
            trans.mult(rot);
            visible = true;
        }

        //called to let the pig really "die" - as it is not rendered anymore (see render())
        public void maybeHit(Eberwunde wunde)
        {
            // A hit counts only once per rise and only while the pig is above ground and visible.
            if ((this.active) && (!beaten) && (this.visible))
            {
                this.visible = false;
                beaten = true;
            }

            // During hammer time the wound is passed the hit even if the pig does not count it.
            if (World.status.getBbTime() > 0)
            {
                wunde.maybeHit();
            }
        }

        //renders the pig to the window
        public override void render()
        {
            if ((active) && (visible))
            {
                base.render();
            }
        }
    }
}
