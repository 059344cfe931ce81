/*
 * Loads the room mesh and registers a fire particle system with World. On each act it rebuilds
 * final_trans from the node's own trans, multiplied in turn by a half scale, a shift of -4 on y
 * and a quarter turn about y.
 */
using System;
using schwein.scenegraph;

namespace schwein.models
{
	class RoomBox : Model
	{
        private Feuer feuer1 = new Feuer(new Punkt(0,3,50));


        public RoomBox()
            : base("roomboxneu.obj", "roomboxneu.mtl")
		{
            World.registerPartikelsystem(feuer1);
        }
		
		public override void act (double timePassed, Transformation parentTrans)
		{
			Transformation s = new Transformation(), ts = new Transformation(), to = new Transformation();
			s.setScale(0.5);
			ts.setTranslate(new Vektor(0,-4,0));
			to.setRotateY(Math.PI / 2);
			final_trans = trans.clone();
			final_trans.mult(s);
			final_trans.mult(ts);
			final_trans.mult(to);
		}
		
		public override void render ()
		{
			base.render();
		}
	}
}
