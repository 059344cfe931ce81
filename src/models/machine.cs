// This is a 'model' for the game's machine model in the center of the world.

using System;
using schwein.scenegraph;

namespace schwein.models {
	/// <summary>
	/// Holds 18 boxes as two 3x3 grids, one per face. act turns and flips the machine at spin
	/// intervals, opens a random box on the face that is up at spawn intervals, and passes act and
	/// render on only to boxes on a face that can be seen.
	/// </summary>
	public class Machine :
        Model {
        /// <summary>
        /// Running milliseconds since the last flip and since the last box opening. Both are int,
        /// so the fraction of each frame is dropped (16.7 ms adds 16).
        /// </summary>
        int millisPassed;
        int millisPassedOpen;
        /// <summary>
        /// rotation and rotation2 are the targets chosen by flip. animation and animation2 are the
        /// current angles that ease toward them.
        /// </summary>
        double rotation = 0.0;
        double rotation2 = 0.0;
        double animation = 0.0;
        double animation2 = 0.0;

        // Boxes
        Box[] boxes = new Box[18];
        Random rnd = new Random();

        /// <summary>
        /// The first index comes from the Y turn, the second is 0 for normal and 1 for flipped, and
        /// the third is a slot number minus one. Every entry is a slot number from 1 to 9.
        /// </summary>
        int[][][] numreplacetable = new int[][][]
                {
                  // 0 deg
                  new int[][]
                     { new int[]{ 9, 8, 7, 6, 5, 4, 3, 2, 1 },
                       new int[]{ 3, 2, 1, 6, 5, 4, 9, 8, 7 }
                     },
                  // 90 deg
                  new int[][]
                     { new int[]{ 3, 6, 9, 2, 5, 8, 1, 4, 7 },
                       new int[]{ 1, 4, 7, 2, 5, 8, 3, 6, 9 }
                     },
                  // 180 deg
                  new int[][]
                     { new int[]{ 1, 2, 3, 4, 5, 6, 7, 8, 9 },
                       new int[]{ 7, 8, 9, 4, 5, 6, 1, 2, 3 }
                     },
                  // 270 deg
                  new int[][]
                     { new int[]{ 7, 4, 1, 8, 5, 2, 9, 6, 3 },
                       new int[]{ 9, 6, 3, 8, 5, 2, 7, 4, 1 }
                     },
                  // 360 deg
                  new int[][]
                     { new int[]{ 9, 8, 7, 6, 5, 4, 3, 2, 1 },
                       new int[]{ 3, 2, 1, 6, 5, 4, 9, 8, 7 }
                     }
                };
                

		public Machine():
			base("machine.obj", //name of the obj file
				"machine.mtl" //name of the mtl file
			)
		{
            Transformation rot = new Transformation();
            Transformation translate = new Transformation();

            // Box initialisieren.
            for(int i=0; i < 18; i++) {
              // Boxes 0-8 sit on a 3x3 grid with 12.5 spacing. Boxes 9-17 take the same positions
              // with an added rotation by π around X, placing them on the other face.
              boxes[i] = new Box(i, this);

              rot.setRotateX(Math.PI);

              switch(i) {
                case 0:
                  translate.setTranslate(new Vektor(-12.5, 0, -12.5));
                  boxes[i].transform(translate);
                  break;
                case 1:
                  translate.setTranslate(new Vektor(0, 0, -12.5));
                  boxes[i].transform(translate);
                  break;
                case 2:
                  translate.setTranslate(new Vektor(12.5, 0, -12.5));
                  boxes[i].transform(translate);
                  break;
                case 3:
                  translate.setTranslate(new Vektor(-12.5, 0, 0));
                  boxes[i].transform(translate);
                  break;
                case 4:
                  translate.setTranslate(new Vektor(0, 0, 0));
                  boxes[i].transform(translate);
                  break;
                case 5:
                  translate.setTranslate(new Vektor(12.5, 0, 0));
                  boxes[i].transform(translate);
                  break;
                case 6:
                  translate.setTranslate(new Vektor(-12.5, 0, 12.5));
                  boxes[i].transform(translate);
                  break;
                case 7:
                  translate.setTranslate(new Vektor(0, 0, 12.5));
                  boxes[i].transform(translate);
                  break;
                case 8:
                  translate.setTranslate(new Vektor(12.5, 0, 12.5));
                  boxes[i].transform(translate);
                  break;
                case 9:
                  translate.setTranslate(new Vektor(-12.5, 0, -12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 10:
                  translate.setTranslate(new Vektor(0, 0, -12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 11:
                  translate.setTranslate(new Vektor(12.5, 0, -12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 12:
                  translate.setTranslate(new Vektor(-12.5, 0, 0));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 13:
                  translate.setTranslate(new Vektor(0, 0, 0));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 14:
                  translate.setTranslate(new Vektor(12.5, 0, 0));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 15:
                  translate.setTranslate(new Vektor(-12.5, 0, 12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 16:
                  translate.setTranslate(new Vektor(0, 0, 12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
                case 17:
                  translate.setTranslate(new Vektor(12.5, 0, 12.5));
                  translate.mult(rot);
                  boxes[i].transform(translate);
                  break;
              }
            }

			// The whole machine is scaled to 0.4 and moved 9 down, and this stays fixed while act
			// adds the turn and the flip.
			trans.setScale(0.4);

      Transformation move = new Transformation();
      move.setTranslate(new Vektor(0, -9, 0));
      trans.mult(move);
		}

    /// <summary>
    /// Closes every box at once and clears all damage, returning the board to a fresh state.
    /// </summary>
    public void reInit() {
      foreach(Box b in boxes) {
        b.quickClose();
        b.damaged = false;
      }
    }

    /// <summary>
    /// Boxes already marked damaged are skipped.
    /// </summary>
    public void explode() {
      foreach(Box b in boxes)
        if(!b.damaged)
          b.explode();
    }

        /* What replacenumbers mean:
         * 
         * replace0[0] gives "normal" board dependent on mouse x-coordinate
         * replace[X][1] is the inverted board, X-Coordinate of mouse replaced inverted board
         * replace1[0] is 90 deg tilted board
         * replace1[1] is 90 deg tilted and inverted board
         * .
         * .
         * .
         * the finish indexes for replacetable: replace0 -> 180 deg
         *                                      replace1 -> 270 deg
         *                                      replace2 -> 360 deg
         * */

		public override void act(double timePassed, //time since last act in ms
		                         Transformation parentTrans) //parentTrans should be
		    //applied in the new act in the end
		{
            Transformation turnTrans = new Transformation();
            Transformation flipTrans = new Transformation();
            //Zeit läuft
            if(World.status.isRunning()) {
              millisPassed += (int)timePassed;
            }

            // Ist es Zeit, anders zu drehen?
            if(World.status.getSpinTime() < millisPassed) {
                
                // The check runs even while paused, but millisPassed is frozen then, so flips
                // happen only during play.
                flip();
                millisPassed = 0;
            }

            // Öffnung und Kampfschweine
            if(World.status.isRunning()) {
              millisPassedOpen += (int)timePassed;
            }
            double openTime = World.status.getSpawnTime();
            if(openTime < millisPassedOpen) {
              // After flip, rotation2 is 0 or -π. A nonzero value means the back face is up, so
              // the box is drawn from 9-17, since Next excludes its upper bound.
              if(rotation2 != 0) { // drehung um 180 deg
                boxes[rnd.Next(9, 18)].open(World.status.getSpawnType());
              }
              else {
                boxes[rnd.Next(0, 9)].open(World.status.getSpawnType());
              }
              millisPassedOpen = 0;
            }


            // Both angles turn at π per 350 ms. For example, a 35 ms frame moves 0.1π, and the
            // clamps stop the angle exactly on its target instead of overshooting.
            double animate = (timePassed / 350) * Math.PI;

            // Drehungsanimation für die Grundmaschine.
            if(animation < rotation) {
              animation += animate;
              if(animation > rotation) animation = rotation;
            }
            if(animation > rotation) {
              animation -= animate;
              if(animation < rotation) animation = rotation;
            }

            turnTrans.setRotateY(animation);

            // Animation von kippen/aufstellen.
            if(animation2 < rotation2) {
              animation2 += animate;
              if(animation2 > rotation2) animation2 = rotation2;
            }
            if(animation2 > rotation2) {
              animation2 -= animate;
              if(animation2 < rotation2) animation2 = rotation2;
            }

            flipTrans.setRotateX(animation2);
            // final_trans is rebuilt from a clone each frame, so the flip rotation object is not
            // changed by the multiplications that follow.
            this.final_trans = flipTrans.clone();
            final_trans.mult(trans);
            final_trans.mult(turnTrans);

            for(int i = 0; i < 9; i++) {
              // Back boxes act whenever animation2 is not 0, and front boxes act while
              // |animation2| is not π. During a flip animation both faces act, and a damaged box
              // is replaced by its opposite.
              if(animation2 != 0.0f) {
                // Boxes
                if(boxes[i+9].damaged)
                  boxes[gegenueber(i+9)].act(timePassed, final_trans);
                else
                  boxes[i+9].act(timePassed, final_trans);
                // The opposite box of each slot is reset with quickClose every frame.
                boxes[gegenueber(i+9)].quickClose();
              }

              if(Math.Abs(animation2) != Math.PI) {
                if(boxes[i].damaged)
                  boxes[gegenueber(i)].act(timePassed, final_trans);
                else
                  boxes[i].act(timePassed, final_trans);
                boxes[gegenueber(i)].quickClose();
              }
            }
		}

		
        public void flip() {
          // Math.Floor of 0 to 3.99 minus 2 gives -2 to 1, so rotation is one of -π, -π/2, 0 or
          // π/2. rotation2 is -π or 0.
          rotation = (Math.Floor(rnd.NextDouble()*4) - 2) * Math.PI/2;
          rotation2 = (Math.Floor(rnd.NextDouble()*2) - 1) * Math.PI;
        }

        /// <summary>
        /// The row index is (int)(rotation/π·2)+2, which gives 0 to 3. For example, with rotation
        /// -π/2 and num 1, row 1 gives 3; when flipped this becomes 12, so boxes[11] is told it was
        /// hit.
        /// </summary>
        public void isBeaten(int num) {
        		// Sind wir gerade so, dass die Zahlen gedreht sind?
            int rpl_num = numreplacetable[(int)(rotation / (Math.PI) * 2) + 2][0][num - 1];
            // Verdeckte Boxen. Die Zeiger zeigen auf die richtigen Boxen(?)
            //Ist die ausgewählte Box dran gekippt?
            if(rotation2 != 0) rpl_num += 9;
                boxes[rpl_num - 1].isBeaten();
        }

        /// <summary>
        /// seite 0 repairs the front boxes 0-8, and any other value repairs the back boxes 9-17.
        /// </summary>
        public void repair(int seite) {
				if(seite == 0){
	        //repair for front part
          for(int i = 0; i < 9; i++) {
            boxes[i].damaged = false;
          }
        }else {
  				//repair for back part
  	        for(int i = 9; i < 18; i++) {
  	          boxes[i].damaged = false;
  	        }
        }
      }

        /// <summary>
        /// This uses -rotation, so the row index is 1 to 4. With rotation 0, row 2 leaves numbers
        /// unchanged; with π/2, row 1 turns 4 into 2.
        /// </summary>
        public int replaceBeatNumber(int num) {
            return numreplacetable[(int)(-rotation / (Math.PI) * 2) + 2][0][num - 1];
        }

		/// <summary>
		/// The boxes are selected with the same tests as in act, so only boxes that acted this
		/// frame are drawn.
		/// </summary>
		public override void render(){
			base.render();
			
      for(int i = 0; i < 9; i++) {
        if(animation2 != 0.0f) {
          if(boxes[i+9].damaged)
            boxes[gegenueber(i+9)].render();
          else
            boxes[i+9].render();
        }

        if(Math.Abs(animation2) != Math.PI) {
          if(boxes[i].damaged)
            boxes[gegenueber(i)].render();
          else
            boxes[i].render();
        }
      }
		}

        /// <summary>
        /// Returns the point above the slot that a box shows up in on screen. Back indices are
        /// first mapped to their front partner, then through the table using the turn and the flip.
        /// For example, with rotation π/2, no flip and box 0, the table gives 3, which is a[2] =
        /// (5, 7, -5).
        /// </summary>
        public Punkt getPosition(int boxNumber) {
          Punkt[] a = new Punkt[9];

          a[0] = new Punkt(-5, 7, -5);
          a[1] = new Punkt(0, 7, -5);
          a[2] = new Punkt(5, 7, -5);
          a[3] = new Punkt(-5, 7, 0);
          a[4] = new Punkt(0, 7, 0);
          a[5] = new Punkt(5, 7, 0);
          a[6] = new Punkt(-5, 7, 5);
          a[7] = new Punkt(0, 7, 5);
          a[8] = new Punkt(5, 7, 5);
          
          if(boxNumber > 8) boxNumber = gegenueber(boxNumber);

          int number = numreplacetable[(int)(-rotation / (Math.PI) * 2) + 2][(int)(Math.Abs(rotation2 / Math.PI))][boxNumber] - 1;

          return a[number];
        }

        /// <summary>
        /// Pairs a front slot with the back slot in the same column and the opposite row (0↔15,
        /// 3↔12, 6↔9), and back again. Any index outside 0-17 returns 0.
        /// </summary>
        private int gegenueber(int index) {
          switch(index) {
            case 0: return 15;
            case 1: return 16;
            case 2: return 17;
            case 3: return 12;
            case 4: return 13;
            case 5: return 14;
            case 6: return 9;
            case 7: return 10;
            case 8: return 11;
            case 9: return 6;
            case 10: return 7;
            case 11: return 8;
            case 12: return 3;
            case 13: return 4;
            case 14: return 5;
            case 15: return 0;
            case 16: return 1;
            case 17: return 2;
          }
          return 0;
        }
	}
}
