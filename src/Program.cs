using System;
using Tao.OpenGl;
using Tao.FreeGlut;
using schwein.scenegraph;
using schwein.models;
using Tao.DevIl;

namespace schwein
{
    using Status = schwein.scenegraph.Status;
    using World = schwein.scenegraph.World;
    
    class Program
    {
        public static  int width = 800;
        public static int height = 800;

        /// <summary>
        /// Created in initGL; World reactivates it every frame.
        /// </summary>
        public static PhongShader ps;

        private World world;
        private int window;

        static void Main(string[] args)
        {
            bool fullscreen = false;
            if (args.Length > 0)
            {
                if (args[0].Equals("fullscreen"))
                {
                    fullscreen = true;
                }
            }
            new Program(fullscreen);
        }

       public Program(bool fullscreen) {
        //initialize world
        Console.WriteLine("initializing Mathematic Utils");
        schwein.scenegraph.Util.init();
           
        Console.WriteLine("starting up OpenGL Window");


        //create Window and initialize OpenGL:
        initGL(fullscreen);        
        
        Gl.glClearColor(0, 0, 0, 1);
        Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
        
        // Drawn and swapped before World is built, so it stays on screen while the models load.
        new Splashscreen().render();
        Glut.glutSwapBuffers();

        Console.WriteLine("loading world");
    
            //initialize World:
            world = new World(window);
            
            if (fullscreen)
                Glut.glutFullScreen();
            // Does not return; all further work runs in GLUT callbacks.
            Glut.glutMainLoop();
        }

        /** Creates the OgL-window and sets some global rendering-Parameters */
        private void initGL(bool fullscreen)
        {
            // DevIL must be initialized before any textures load, which World's models do.
            Il.ilInit();
            Ilu.iluInit();
            Ilut.ilutInit();
            
            Glut.glutInit();

            if (!fullscreen)
            {
                // -- Create Window
                // RGBA rendering with double buffer, accumulation-, alpha-, depth- and stencil-buffer
                Glut.glutInitDisplayMode(Glut.GLUT_RGBA | Glut.GLUT_DOUBLE | Glut.GLUT_ACCUM | Glut.GLUT_ALPHA | Glut.GLUT_DEPTH | Glut.GLUT_STENCIL | 0x40 | Glut.GLUT_MULTISAMPLE);

                Glut.glutInitWindowPosition(20, 20);
                Glut.glutInitWindowSize(640, 480);
                window = Glut.glutCreateWindow("Hau das Sparschwein");
            }
            else
            {
                Glut.glutInitDisplayMode(Glut.GLUT_RGBA | Glut.GLUT_DOUBLE | Glut.GLUT_ACCUM | Glut.GLUT_ALPHA | Glut.GLUT_DEPTH | Glut.GLUT_STENCIL | 0x40 | Glut.GLUT_MULTISAMPLE);
                // In game mode no window handle is stored, so window keeps its default of 0.
                Glut.glutEnterGameMode();
            }

            Gl.glEnable(Gl.GL_DEPTH_TEST);//Aktiviert den DepthBuffer
			// GL_AUX_BUFFERS is a query value, not a capability; AUX0 is used without any check
			// that it exists.
			Gl.glEnable(Gl.GL_AUX_BUFFERS);

            Gl.glCullFace(Gl.GL_BACK); //geclippt werden sollen die Rueckseiten
	        Gl.glClearColor(0.1f,0,0.1f,0f); //Setzt die Hintergrundfarbe
            
			Gl.glShadeModel (Gl.GL_SMOOTH); //Aktiviert das Gouraud-Shading
			Gl.glEnable(Gl.GL_LIGHTING); //Beleuchtung braucht man natuerlich auch
			// Two-sided lighting, so back faces are lit too.
			Gl.glLightModelf (Gl.GL_LIGHT_MODEL_TWO_SIDE, 1.0f);
			
			
			//# function pointer for the reshape function
            // the parameters are the width and the height of the new window
			Glut.ReshapeCallback reCall = new Glut.ReshapeCallback(reshape);
			Glut.glutReshapeFunc(reCall);
			
			// The shader has to be activated after the GL context exists.
			ps = new PhongShader();
            ps.activate();
        }
        
        /** This method inits the reshape function which is called if a new window-size is to create */
        private void reshape(int width, int height)
        {
	        Gl.glMatrixMode(Gl.GL_PROJECTION);
			// The reshape callback rebuilds the projection and camera from identity, which throws
			// away the rotation World has built up.
			Gl.glLoadIdentity(); // Einheitsmatrix laden
            //
            // -- Perspective Projection:
            // viewing volume is truncated pyramid
            Glu.gluPerspective(60, (double)width/height, 1, 250/*Clipping Ebenen*/);
            // Parameters:
            // fieldOfView, aspect, near, far -> viewing volume
    
            // set modelview matrix:
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity(); // Einheitsmatrix laden
            
            // translate to world coordinate axis
            Gl.glTranslatef(0.0f, 7f, -25.0f);
            // -x -> left handed
            Gl.glScalef(-1.0f, 1.0f, 1.0f);
            Gl.glRotatef(30, 1,0,0);
            Gl.glRotatef(-30, 0,1,0);
		
            Gl.glViewport(0,0,width, height);/* Definition des Viewports, 0,0 links unten width, height Breite und Hoehe des Fensters */
            // Stored for the aspect ratio that World's zoom projection uses.
            Program.width = width;
            Program.height = height;
        }  
    }
}
