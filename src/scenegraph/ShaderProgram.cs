/*
 * Holds one shader stage's source, read from a file as a single string; compile creates a GL
 * shader object of the stored type, compiles the source and leaves the handle in reference.
 */
namespace schwein.scenegraph {
    
	public abstract class ShaderProgram
	{
	    public int reference;
	    
	    ///Type of the shader
	    private int shadertype;
	    
	    /// Shader source
	    private string[] src;
	    
	    /// <summary>
	    /// Character counts passed to glShaderSourceARB, so the strings need no terminator.
	    /// </summary>
	    private int[] lengths;

        public ShaderProgram(int shadertype, string sourcefile)
        {
            this.shadertype = shadertype;
            this.src = Util.readShaderSource(sourcefile);
            
            // compute lengths of source codes
            lengths = new int[src.Length];
            for(int i=0; i<lengths.Length; i++) {
                lengths[i] = src[i].Length;
            }
        }

        /// Compiles the shader
        public void compile()
        {
            reference = Tao.OpenGl.Gl.glCreateShaderObjectARB(shadertype);
            Tao.OpenGl.Gl.glShaderSourceARB(reference, src.Length, src, lengths);
            Tao.OpenGl.Gl.glCompileShaderARB(reference);
        }
	}
}
