namespace schwein.scenegraph {

    using Tao.OpenGl;
    
    /**
    * Fragment shader of the bump shader, loaded from bump_fragment.glsl.
    **/
    public class BumpFragmentShader : ShaderProgram
    {
		/// <summary>
		/// The file is read in the constructor, relative to the working directory.
		/// </summary>
		public BumpFragmentShader() : base(Gl.GL_FRAGMENT_SHADER_ARB, "bump_fragment.glsl")
		{}
    }
}
