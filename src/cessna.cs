using System;
using schwein.scenegraph;

namespace schwein {
	/// <summary>
	/// Spinning model that carries its own light, so the light follows the model's transform.
	/// </summary>
	class Cessna : Model
	{
		private double angle=0;
		Transformation rot = new Transformation();
		Transformation rot2 = new Transformation();
		Transformation scale = new Transformation();
		Light toplight = new Light(new float[] { 0.5f, 0.5f, 0.5f, 1.0f },
		                           new float[] { 0.7f, 0.8f, 1.0f, 1.0f },
		                           new float[] { 1.0f, 0.5f, 0.5f, 1.0f },
		                           new Punkt(0,-20,0),
		                           new Vektor(0,1,0),
		                           128, 10, 1, 0.5f, 0.1f);
		
		
		public Cessna():
			base("cessna.obj", //name of the obj file
				"cessna.mtl" //name of the mtl file
			)
		{
			scale.setScale(0.3);
		}

		public override void act(double timePassed, //time since last act in ms
		                         Transformation parentTrans) //parentTrans should be
		    //applied in the new act in the end
		{
			// Turns half a revolution per second around x and a full one around y. The wrap keeps
			// angle within 0 to 2π.
			angle+=(timePassed/1000)*Math.PI;
			if (angle>2*Math.PI) angle=angle-2*Math.PI;
			rot.setRotateX(angle);
			rot2.setRotateY(-angle*2);
			rot.mult(rot2);
			
			rot.mult(scale);
			// rot is reused every frame and becomes trans itself, so the next frame overwrites
			// trans entirely.
			trans=rot;
			trans.mult(parentTrans);
			toplight.act(timePassed, trans);
		}
		
		public override void render() {
			base.render();
			toplight.render();
		}
	}
}
