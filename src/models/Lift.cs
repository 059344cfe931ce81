/*
 * Moves a lift model up out of its box and back. After open, progress climbs from -1 to 1 over one
 * second of running time, holds for more than a second, then falls back to -1. Every step,
 * including the descent, pauses while the game is not running. act must run each frame to advance
 * the flags and rebuild final_trans.
 */
using schwein.scenegraph;

namespace schwein.models
{
   class Lift : Model
   {
      private bool opening;
      private bool waiting;
      private bool closing;
      private int boxNumber;
      /// <summary>
      /// Only values above 0 lift the model, up to 4.5 units at 1.
      /// </summary>
      private double progress = -1;
      private double waitStart;
      private double millisPassed;

      public Lift(int boxNumber)
         : base("lift.obj", "lift.mtl")
      {
         this.boxNumber = boxNumber;
      }

      public void quickClose()
      {
         progress = -1;
         opening = false;
         waiting = false;
         closing = false;
      }

      public override void act(double timePassed, Transformation parentTrans)
      {
         Transformation liftTrans = new Transformation();
         Vektor startPosition = new Vektor(0, 4.5, 0);
         // Example: a 16 ms frame moves progress by 0.032.
         double move = timePassed / 500;

         if (World.status.isRunning())
         {
            millisPassed += timePassed;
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
               progress -= move;
            }

            if (progress < -1)
            {
               progress = -1;
               closing = false;
            }
         }

         // At or below zero progress the lift stays at its resting place.
         Vektor sv = startPosition.mult(0);
         if (progress > 0)
         {
            sv = startPosition.mult(progress);
         }
         
         liftTrans.setTranslate(sv);
         // The lift offset is applied first, then the model's own trans, then the parent.
         final_trans = liftTrans;
         final_trans.mult(trans.clone());
         final_trans.mult(parentTrans);
      }

      /// <summary>
      /// Only sets the flag and keeps the current progress, so a call in mid-cycle resumes rising
      /// from where the lift is.
      /// </summary>
      public void open()
      {
         opening = true;
      }
   }
}
