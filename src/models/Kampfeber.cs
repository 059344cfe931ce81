// This is a 'model' for the enemy that hides under the boxes and has to be beaten to accumulate powerpoints.

using schwein.scenegraph;

namespace schwein.models {
	/// <summary>
	/// An enemy in one box slot that rises, waits and sinks again. A hit pays off only while the
	/// status reports bbTime above zero, and otherwise costs health.
	/// </summary>
	class Kampfeber : Model
	{

		public Kampfeber(int boxNumber):
			base("bboar.obj", //name of the obj file
				"bboar.mtl" //name of the mtl file
			)
		{
			this.boxNumber = boxNumber;
			trans.setTranslate(new Vektor(0,2,0));
		}
        double scaleProgress = 1.0;
        /// <summary>
        /// progress goes from -1 to 1 while opening. Only values above 0 lift the model, up to the
        /// 4.5 offset.
        /// </summary>
        double progress = -1;
        bool opening = false;
        bool waiting = false;
        bool closing = false;
        public bool beaten=false;
        public bool active = false;
        int boxNumber;
        double waitStart = 0;
        double millisPassed = 0;
        
        public void quickClose() {
          scaleProgress = 1.0;
          opening = waiting = closing = beaten = false;
          progress = -1;
        }
		public override void act(double timePassed, //time since last act in ms
		                         Transformation parentTrans) //parentTrans should be
		    //applied in the new act in the end
		{
      Transformation mov = new Transformation();
      Transformation scale = new Transformation();

      Vektor offset = new Vektor(0,4.5,0);

      // move is the progress per frame. For example, a 20 ms frame adds 0.04, so a full rise takes
      // 1000 running ms.
      double move = timePassed/500;

      if(World.status.isRunning())
        millisPassed += timePassed;

      if(opening || waiting || closing)
        active = true;
      else
        active = false;

			// Schrumpfen
      if(beaten) {
        double scaleMove = timePassed / 40;
        // While beaten, the model flattens within about 38 ms to a scale of (1.57, 0.05, 1.2375)
        // and stays at that floor.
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
        // The wait counts only running milliseconds. Sinking starts once more than 1000 have
        // passed since the top was reached.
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
        // The end of closing clears beaten and restores full scale, so the next open starts from
        // an unhit enemy.
        if(progress < -1) {
          progress = -1;
          closing = false;
          beaten = false;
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

      trans.mult(rot);
    }

    /// <summary>
    /// With bbTime left, the enemy is beaten and pays 2 health and 2 points. Without it, each hit
    /// costs 0.25 health instead.
    /// </summary>
    public void getFlach() {
        if (World.status.getBbTime() > 0.0f) {
            beaten = true;
            World.status.raiseHealth(2);
            World.status.raisePoints(2);
        }
        else {
            World.status.lowerHealth(0.25f);
        }
    }

    public void maybeHit() {
        // Without bbTime, beaten stays false, so every hit during the same appearance costs health
        // again.
        if (active&&!(beaten)) {
            this.getFlach();
        }
    }

		public override void render() {
            // The enemy is drawn through all three phases, including while it shrinks after a hit.
            if (active) { 
                base.render();
            }
        }
	}
}
