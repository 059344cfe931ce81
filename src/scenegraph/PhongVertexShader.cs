namespace schwein.scenegraph {

    using Tao.OpenGl;
   
    /** Vertex shader of the PHONG shader, loaded from vertex.glsl.
    */
   public class PhongVertexShader : ShaderProgram
   {
		/// <summary>
		/// The file is read in the constructor, relative to the working directory.
		/// </summary>
		public PhongVertexShader() : base(Gl.GL_VERTEX_SHADER_ARB, "vertex.glsl")
		{}
   }
}
