// This is a 'model' for the puddle that's left after an enemy has been beaten.

using schwein.scenegraph;

namespace schwein.models {
	/// <summary>
	/// A puddle placed in one box slot. act moves it through opening, waiting and closing, and it
	/// is drawn only after a first maybeHit has made it visible.
	/// </summary>
	class Eberwunde : Model
	{

		public Eberwunde(int boxNumber):
			base("eberwunde.obj", //name of the obj file
				"eber.mtl" //name of the mtl file
			)
		{
			this.boxNumber = boxNumber;
			trans.setTranslate(new Vektor(0,2,0));
		}
        double scaleProgress = 1.0;
        /// <summary>
        /// progress runs from -1 (sunk) to 1 (fully raised). Only the part above 0 lifts the model,
        /// so the first half of opening shows no movement.
        /// </summary>
        double progress = -1;
        bool opening = false;
        bool waiting = false;
        bool closing = false;
        public bool beaten=false;
        /// <summary>
        /// Set by the first maybeHit while active. render and getFlach both require it, and
        /// quickClose and the end of closing clear it again.
        /// </summary>
        bool visible = false; // wurde schon gesehen
        public bool active = false;
        int boxNumber;
        double waitStart = 0;
        double millisPassed = 0;
        
        public void quickClose() {
          scaleProgress = 1.0;
          opening = waiting = closing = beaten = visible= false;
          progress = -1;
        }
		public override void act(double timePassed, //time since last act in ms
		                         Transformation parentTrans) //parentTrans should be
		    //applied in the new act in the end
		{
      Transformation mov = new Transformation();
      Transformation scale = new Transformation();

      Vektor offset = new Vektor(0,4.5,0);

      // progress gains 1/500 per running millisecond, so going from -1 to 1 takes 1000 ms, and the
      // first 500 ms show no lift.
      double move = timePassed/500;

      if(World.status.isRunning())
        millisPassed += timePassed;

      // active is taken from the flags as they stood before this frame's phase change, so it
      // trails each transition by one frame.
      if(opening || waiting || closing)
        active = true;
      else
        active = false;

			// Schrumpfen
      if(beaten) {
        // scaleProgress falls by 1/40 per ms. From 1.0 it reaches the 0.05 floor after about 38
        // ms, where the scale is (1.57, 0.05, 1.2375): flat and wide.
        double scaleMove = timePassed / 40;
        scaleProgress -= scaleMove;
        if(scaleProgress < 0.05)
          scaleProgress = 0.05;
        
        scale.setScale(1.6 - scaleProgress * 0.6,
                       scaleProgress,
                       1.25 - scaleProgress * 0.25);
      }

      // Bewegung
      if(opening) {
        if(World.status.isRunning()) {
          progress += move;
        }
        if(progress > 1) {
          progress = 1;
          opening = false;
          waiting = true;
          waitStart=millisPassed;
        }
      }
      else if(waiting) {
        // millisPassed only grows while the game runs, so a pause holds the puddle up. It closes
        // once more than 1000 running ms have passed.
        if(waitStart+1000 < millisPassed) {
          waiting = false;
          waitStart=0;
          closing = true;
        }
      }
      else if(closing) {
        if(World.status.isRunning()) {
          progress -= move;
        }
        if(progress < -1) {
          progress = -1;
          closing = false;
          beaten = false;
          visible = false;
          scaleProgress = 1.0;
        }
      }

      Vektor offsetM = offset.mult(0.0);
      if(progress > 0) {
        offsetM = offset.mult(progress);
      }

      mov.setTranslate(offsetM);

		  final_trans = scale;
      final_trans.mult(mov);
      final_trans.mult(trans.clone());
		  final_trans.mult(parentTrans);
		}

    public void open(double rotation) {
      scaleProgress = 1.0;
      progress = -1;
      beaten = false;
      opening = true;

      Transformation rot = new Transformation();

      rot.setRotateY(rotation);

      // The Y rotation is multiplied into trans itself rather than a fresh matrix, so the turns
      // from successive opens add up.
      trans.mult(rot);
    }

    public void getFlach() {
        if (visible) {
            beaten = true;
            World.status.raiseHealth("eber");
            World.status.raisePoints("eber");
        }
    }

    /// <summary>
    /// Two hits are needed: the first only makes the puddle visible, and the second calls getFlach,
    /// which pays health and points.
    /// </summary>
    public void maybeHit() {
        if (active && !visible && !beaten) {
            visible = true;
            return;
        }
        if (active && visible && !beaten) {
            this.getFlach();
        }
    }

		public override void render() {
            if (active && visible) { 
                base.render();
            }
        }
	}
}
