// This is a 'model' for the hammer that smashes the moles. However because we want some special
// behavior and function, it's more than just a model. This object inherits from 'Model' but has
// to override 'act'.

using System;
using schwein.scenegraph;

namespace schwein.models {
  /// <summary>
  /// Swing animation for the hammer model: hit() picks a target offset, act() moves out over about
  /// 100 ms and back over about 200 ms.
  /// </summary>
  class BoarBasher :
  	Model {

    public BoarBasher(Machine machine) : base("boarbasher.obj",
                                              "boarbasher.mtl"){
      this.machine = machine;

      //initialize the transformation.
      trans.setScale(0.02);
      
      Transformation translate = new Transformation();
      
      translate.setRotateX(-Math.PI/4);
      trans.mult(translate); //rotates the basher for better visibility
     
      translate.setRotateY(Math.PI/2);
      trans.mult(translate); //this basher is aligned in positive x direction

      translate.setTranslate(new Vektor(15.5, 0.0, 0.0));
      trans.mult(translate); //move a little into the machine
      
     
    }

    Vektor translation = new Vektor(0.0, 0.0, 0.0);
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
      
      
      // Forward stroke: translation_finished runs 0 to 1, and reaching exactly 1 flips the state
      // to the return stroke.
      if(beat){
      	double increment=timePassed/100;
      	translation_finished += increment;
      	// Clamping makes the equality test below reachable; without it a large frame step would
      	// overshoot and never end the stroke.
      	if(translation_finished>1)
      		translation_finished=1;
      	Vektor appliedTrans=translation.mult(translation_finished);
      
      	act_trans.setTranslate(appliedTrans);
      	
      	rot.setRotateX(angle*translation_finished);
      
      	if(translation_finished==1) {
      	  beat = false;
      	  translation_finished = 0;
      	  reverse = true;
      	}
      } else if(reverse) {
      	// The return stroke advances half as fast, so it takes about 200 ms against 100 ms
      	// forward.
      	double increment=timePassed/200;
      	translation_finished += increment;
      	if(translation_finished>1)
      		translation_finished=1;
      	Vektor appliedTrans=translation.mult(1-translation_finished);
      	act_trans.setTranslate(appliedTrans);
      	
      	rot.setRotateX(angle*(1-translation_finished));
      	
      	
      	
      	if(translation_finished==1) {
      	  translation_finished = 0;
      	  reverse = false;
      	  
      	}
      } 
     
      // final_trans is rebuilt from scratch each frame and parentTrans is never applied here.
      final_trans=rot;
      final_trans.mult(trans.clone());
      final_trans.mult(act_trans);
    }

    public void hit(int number){
      // A hit during a running stroke is ignored, so the target cannot change mid-swing.
      if(!beat && !reverse){
      	// The key number is remapped through the machine's current rotation so the hammer aims at
      	// the box actually shown there.
      	beatNum = machine.replaceBeatNumber(number);
      	switch(beatNum){
	  // Targets form a 3 by 3 grid: x steps -15, -10, -5 by column and z steps -5, 0, 5 by row.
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
