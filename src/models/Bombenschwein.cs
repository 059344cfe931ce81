/*
 * Drives a bomb model that rises out of its box, waits, and then either sinks back flattened after
 * a hit or swells and makes the box explode. The three flags opening, waiting and closing form a
 * state machine that advances once per act call. progress runs from -1 to 1, and only its positive
 * part lifts the model. open starts a cycle, maybeHit flattens the bomb while it is out, and
 * render draws it only while a cycle is in progress.
 */
using schwein.scenegraph;

namespace schwein.models
{
   class Bombenschwein : Model
   {
      private bool opening;
      private bool waiting;
      private bool closing;
      public bool beaten;
      public bool active;
      private int boxNumber;
      /// <summary>
      /// Only values above 0 lift the model, so the first half of opening keeps it hidden in the
      /// box; at 500 ms per unit the full run from -1 to 1 takes 1000 ms of running time.
      /// </summary>
      private double progress = -1;
      private double waitStart;
      /// <summary>
      /// Advances only while the game runs, so the one-second wait pauses with the game.
      /// </summary>
      private double millisPassed;
      private double scaleProgress = 1;
      /// <summary>
      /// Milliseconds of swelling left in a closing without a hit; open resets it, quickClose does
      /// not.
      /// </summary>
      private double blowtime = 180;
      private double blowfactor = 1;
      private Box box;

      public Bombenschwein(int boxNumber, Box box)
         : base("bombe.obj", "bombe.mtl")
      {
         this.boxNumber = boxNumber;
         trans.setTranslate(new Vektor(0, 2, 0));
         this.box = box;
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
         Transformation scaleTrans = new Transformation();
         Transformation liftTrans = new Transformation();
         Vektor startPosition = new Vektor(0, 4.5, 0);
         double move = timePassed / 500;

         if (World.status.isRunning())
         {
            millisPassed += timePassed;
         }
         // Set from the flags before this call changes them, so a state change made here shows in
         // active only on the next act call.
         if (opening || waiting || closing)
         {
            active = true;
         }
         else
         {
            active = false;
         }
         if (beaten)
         {
            double downscale = timePassed / 40;

            scaleProgress -= downscale;
            if (scaleProgress < 0.05)
            {
               scaleProgress = 0.05;
            }
            // At the floor of 0.05 the scale is 1.57 by 0.05 by 1.2375, a wide flat shape; at 1 it
            // is the identity.
            scaleTrans.setScale(1.6 - scaleProgress * 0.6, scaleProgress, 1.25 - scaleProgress * 0.25);
         }
         if (opening)
         {
            //animation oeffnen
            if (World.status.isRunning())
            {
               progress += move;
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
            // Ends after more than 1000 ms of running time since the bomb reached the top.
            if (waitStart + 1000 < millisPassed)
            {
               waiting = false;
               waitStart = 0;
               closing = true;
            }
         }
         else if (closing)
         {
            // A bomb that was not hit stays up and grows. It reaches double size at 180 ms, then
            // blows up the box and closes.
            if (!beaten)
            {
               if (blowtime > 0)
               {
                  blowtime -= timePassed;
                  // Example: with blowtime at 90 the factor is 1.5; blowtime can step below zero
                  // on the last frame, so the factor can end slightly above 2.
                  blowfactor = 1 + ((180 - blowtime) / 180);
                  scaleTrans.setScale(blowfactor);
               }
               else
               {
                  box.explode();
                  // quickClose clears every flag, so active turns false on the next act and the
                  // bomb stops being drawn.
                  quickClose();
               }
            }
            else
            {
               progress -= move;
               if (progress < -1)
               {
                  progress = -1;
                  closing = false;
                  beaten = false;
                  scaleProgress = 1;
               }
            }
         }

         Vektor sv = startPosition.mult(0);
         if (progress > 0)
         {
            sv = startPosition.mult(progress);
         }
         
         liftTrans.setTranslate(sv);
         // Because mult premultiplies, the result applies the scale first, then the lift, then the
         // model's own placement, then the parent, so squashing and swelling happen about the
         // model origin before it is raised.
         final_trans = scaleTrans;
         final_trans.mult(liftTrans);
         final_trans.mult(trans.clone());
         final_trans.mult(parentTrans);
      }

      /// <summary>
      /// The rotation is multiplied into trans, so it adds to the rotations of earlier open calls
      /// rather than replacing them.
      /// </summary>
      public void open(double rotation)
      {
         scaleProgress = 1;
         progress = -1;
         blowtime = 180;
         beaten = false;
         opening = true;
         Transformation rotationsTrans = new Transformation();
         rotationsTrans.setRotateY(rotation);

         trans.mult(rotationsTrans);
      }

      public void getFlach()
      {
         beaten = true;
         World.status.raiseHealth("bombenschwein");
         World.status.raisePoints("bombenschwein");
      }

      /// <summary>
      /// Scores only while a cycle runs, and only once until beaten is cleared again, because
      /// getFlach sets it.
      /// </summary>
      public void maybeHit()
      {
         if (active && !beaten)
         {
            getFlach();
         }
      }

      public override void render()
      {
         if (active)
         {
            base.render();
         }
      }
   }
}
