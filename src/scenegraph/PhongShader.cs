namespace schwein.scenegraph {

    using Tao.OpenGl;

    /** A standard shader which implements the
    * PHONG-Illumination model
    * */
    public class PhongShader
    {
        /// <summary>
        /// Both shader files are read when the PhongShader is constructed, not in activate().
        /// </summary>
        private ShaderProgram vertex = new PhongVertexShader();
        private ShaderProgram fragment = new PhongFragmentShader();
        private int prog;
        
        /// Sets this shader as the active shader in the scenegraph.
        public void activate() {
            // compile shaders
            vertex.compile();
            // Each call compiles and links new objects; the old ones are never deleted, so
            // activate belongs in setup.
            fragment.compile();
    
            // create shader programm
            prog = Gl.glCreateProgramObjectARB();
            Gl.glAttachObjectARB(prog, vertex.reference);
            Gl.glAttachObjectARB(prog, fragment.reference);
            Gl.glLinkProgramARB(prog);
        
            // use shader
            Gl.glUseProgramObjectARB(prog);
        }
        
        /// Sets no shader as the active shader in the scenegraph.
        public void deactivate() {
            // Switches back to fixed-function rendering; prog remains valid for reactivate.
            Gl.glUseProgramObjectARB(0);
        }
        
        /** 
         * Reactivates this shader in the program.
         * This is unnecessary with only one shader, yet very important for a
         * multi-shader application.
         */
        public void reactivate() {
            // Only meaningful after activate(); until then prog is 0, which selects fixed-function
            // rendering.
            Gl.glUseProgramObjectARB(prog);
        }
        
        /// Getter-Method
        public int getProgHandle() { return prog; }
    }
}
