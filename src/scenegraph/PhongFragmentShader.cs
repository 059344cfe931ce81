namespace schwein.scenegraph {

    using Tao.OpenGl;
    
    /**
    * Fragment shader of the PHONG shader, loaded from fragment.glsl.
    */
    public class PhongFragmentShader : ShaderProgram
    {
		/// <summary>
		/// The file is read in the constructor, relative to the working directory.
		/// </summary>
		public PhongFragmentShader() : base(Gl.GL_FRAGMENT_SHADER_ARB, "fragment.glsl")
		{}
    }
}
