namespace schwein.scenegraph {
    
	using Tao.OpenGl;
	
	/** Vertex shader of the bump shader, loaded from bump_vertex.glsl.
    **/
    public class BumpVertexShader : ShaderProgram
    {
		/// <summary>
		/// The file is read in the constructor, relative to the working directory.
		/// </summary>
		public BumpVertexShader() : base(Gl.GL_VERTEX_SHADER_ARB, "bump_vertex.glsl")
		{}
    }
}
