namespace schwein.scenegraph
{
    /// <summary>
    /// Base scene-graph node: keeps its own transform in trans and the composed result in
    /// final_trans, which subclasses fill in act.
    /// </summary>
    public abstract class Knoten
	{
		protected Transformation trans;
		protected Transformation final_trans;


		protected Knoten() 
		{
			trans = new Transformation();
			final_trans = new Transformation();
		}

		/// <summary>
		/// adds a transformation to this node.
		/// first call multiplies current transformation with given one, each following call just adds more transformations
		/// </summary>
		public void transform(Transformation trans) 
		{
			this.trans.mult(trans);
		}

		/// <summary>
		/// Called once per frame before render; timePassed is taken as milliseconds by the particle
		/// code.
		/// </summary>
		public abstract void act(double timePassed, Transformation parentTrans);

		public abstract void render();
		
	}
}
