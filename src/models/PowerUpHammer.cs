// This is a 'model' for the powerup that automatically hits enemies when beated.

using schwein.scenegraph;

namespace schwein.models {
	/// <summary>
	/// A power-up in one box slot. Hitting it starts a 15000 bbTime window, during which Kampfeber
	/// hits score, and sets off an explosion over its box.
	/// </summary>
	class PowerUpHammer : Model
	{

		public PowerUpHammer(int boxNumber):
			base("basherklein.obj", //name of the obj file
				"boarbasher.mtl" //name of the mtl file
			)
		{
			this.boxNumber = boxNumber;
			trans.setTranslate(new Vektor(0,2,0));
		}
        double scaleProgress = 1.0;
        double progress = -1;
        bool opening = false;
        bool waiting = false;
        bool closing = false;
        public bool beaten=false;
        public bool active = false;
        int boxNumber;
        double waitStart = 0;
        double millisPassed = 0;
        
        /// <summary>
        /// Unlike open, quickClose leaves beaten untouched, so a power-up already taken stays
        /// hidden from render.
        /// </summary>
        public void quickClose() {
          scaleProgress = 1.0;
          opening = waiting = closing = false;
          progress = -1;
        }
		public override void act(double timePassed, //time since last act in ms
		                         Transformation parentTrans) //parentTrans should be
		    //applied in the new act in the end
		{
      Transformation mov = new Transformation();
      Transformation scale = new Transformation();

      Vektor offset = new Vektor(0,4.5,0);

      double move = timePassed/500;

      if(World.status.isRunning())
        millisPassed += timePassed;

      if(opening || waiting || closing)
        active = true;
      else
        active = false;

			// Schrumpfen
      if(beaten) {
        // This shrink branch runs while beaten, but render skips a beaten power-up, so the
        // shrinking is never seen.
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
        // progress is clamped to 1 and the phase switches to waiting, stamping the running time at
        // which the top was reached.
        if(progress > 1) {
          progress = 1;
          opening = false;
          waiting = true;
          waitStart=millisPassed;
        }
      }
      else if(waiting) {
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
        // Sinking ends below -1: progress is reset and beaten is cleared, so the slot can grant
        // the power-up again on a later open.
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
    /// getFlach has no check of its own. maybeHit guards it with active and not beaten, so one
    /// appearance grants the power-up once.
    /// </summary>
    public void getFlach() {
      beaten = true;
        World.status.setBbTime(15000);    // 15 sec

      // The explosion's position comes from machine.getPosition, which maps boxNumber through the
      // machine's current turn and flip.
      World.registerPartikelsystem(new SchwarzeExplosion(World.machine.getPosition(boxNumber)));
    }

    public void maybeHit() {
        if (active&&!(beaten)) {
            this.getFlach();
        }
    }

		public override void render() {
            // The power-up disappears at the moment it is hit, while it still counts as active
            // until closing ends.
            if (active&&!beaten) { 
                base.render();
            }
        }
	}
}
