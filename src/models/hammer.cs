// This is a 'model' for the hammer that smashes the moles. However because we want some special
// behavior and function, it's more than just a model. This object inherits from 'Model' but has
// to override 'act'.

using System;
using schwein.scenegraph;

namespace schwein.models {
  class Hammer :
  	Model {

    public Hammer(Machine machine) : base("hammer.obj",
                                              "hammer.mtl"){
      this.machine = machine;

      //initialize the transformation.
      trans.setScale(0.02);
      
      Transformation translate = new Transformation();
      
      translate.setRotateX(-Math.PI/4);
      trans.mult(translate); //rotates the hammer for better visibility
     
      translate.setRotateY(Math.PI/2);
      trans.mult(translate); //this hammer is aligned in positive x direction

      translate.setTranslate(new Vektor(15.5, 0.0, 0.0));
      trans.mult(translate); //move a little into the machine
      
     
    }

    Vektor translation = new Vektor(0.0, 0.0, 0.0);
    /// <summary>
    /// translation_finished is the 0 to 1 progress of the current phase. beat and reverse are never
    /// both true, because hit requires both to be false and act clears beat before setting reverse.
    /// </summary>
    double translation_finished=0;
    double angle;
    bool beat;
    bool reverse;
    Machine machine;
    int beatNum;

    public override void act(double timePassed,
                                  Transformation parentTrans){
      Transformation act_trans = new Transformation();
      Transformation rot = new Transformation();
      
      
      if(beat){
      	// The strike gains 1/100 per running ms and so lasts 100 ms. The return at 1/200 takes 200
      	// ms, and both freeze while the game is paused.
      	double increment=timePassed/100;
      	if(World.status.isRunning())
          translation_finished += increment;
        if(translation_finished>1)
         	translation_finished=1;
      	Vektor appliedTrans=translation.mult(translation_finished);
      
      	act_trans.setTranslate(appliedTrans);
      	
      	// The tilt around X grows with progress up to 3π/4 at the end of the strike and shrinks
      	// back on the return.
      	rot.setRotateX(angle*translation_finished);

        // The zoom goes from 1.0 to 1.5 during the strike and from 1.5 back to 1.0 during the
        // return.
        World.zoom(1.0 + translation_finished * 0.5);
      
      	if(translation_finished==1) {
      	  beat = false;
      	  // isBeaten is called once per strike, at the moment the head reaches its target, with
      	  // the slot number already remapped in hit.
      	  machine.isBeaten(beatNum);
      	  translation_finished = 0;
      	  reverse = true;
      	}
      } else if(reverse) {
      	double increment=timePassed/200;
        if(World.status.isRunning())
          translation_finished += increment;
        if(translation_finished>1)
             translation_finished=1;
      	Vektor appliedTrans=translation.mult(1-translation_finished);
      	act_trans.setTranslate(appliedTrans);
      	
      	rot.setRotateX(angle*(1-translation_finished));

        World.zoom(1.5-translation_finished*0.5);
      	
      	if(translation_finished==1) {
      	  translation_finished = 0;
      	  reverse = false;
      	  
      	}
      } 
     
      // parentTrans is not used. The result is the swing rotation, then a clone of the fixed base
      // trans, then the displacement toward the slot.
      final_trans=rot;
      final_trans.mult(trans.clone());
      final_trans.mult(act_trans);
    }

    public void hit(int number){
      // A hit that arrives while a strike or return is still running is ignored.
      if(!beat && !reverse){
      	// The clicked number is remapped for the machine's current turn. Column 1-3 gives x of
      	// -15, -10 or -5, and row 1-3 gives z of -5, 0 or 5. For any other value, the previous
      	// translation is kept.
      	beatNum = machine.replaceBeatNumber(number);
      	switch(beatNum){
	  case(1): translation = new Vektor(-15, -5, -5);
	    break;
	  case(2): translation = new Vektor(-10, -5, -5);
	    break;
	  case(3): translation = new Vektor( -5, -5, -5);
	    break;
	  case(4): translation = new Vektor(-15, -5, 0);
	    break;
	  case(5): translation = new Vektor(-10, -5, 0);
	    break;
	  case(6): translation = new Vektor( -5, -5, 0);
	    break;
	  case(7): translation = new Vektor(-15, -5, 5);
	    break;
	  case(8): translation = new Vektor(-10, -5, 5);
	    break;
	  case(9): translation = new Vektor( -5, -5, 5);
	    break;
        }
        angle = Math.PI*3/4;
	beat = true;
      }
    }

  }
}
