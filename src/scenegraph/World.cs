/*
 * Runs the game: the constructor registers the GLUT callbacks, creates the status, machine,
 * hammer, basher, room and HUD elements, and starts the frame timer. GLUT's idle callback calls
 * paintScene, which draws one frame into AUX0. That frame runs the physics step, status
 * bookkeeping, the lit scene and particle systems, an optional zoom and motion-blur pass through
 * the accumulation buffer, and the HUD. It then copies AUX0 to the back buffer and posts a
 * redisplay whose callback only swaps. Each frame uses the duration of the one before it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tao.OpenGl;
using Tao.FreeGlut;
using schwein.models;

namespace schwein.scenegraph
{
    using Partikelsystem = schwein.models.Partikelsystem;
    
    /**
     * Das statische Objekt status dient zum Bereitstellen des Logischen Zustands des Spiels
     */
    public class World
    {
        /// <summary>
        /// Iterated each frame through a copy in paintScene, so a system may register or unregister
        /// during its own act or render.
        /// </summary>
        private static LinkedList<Partikelsystem> partikelsysteme = new LinkedList<Partikelsystem>();
        
        private static Physikthread physikthread = new Physikthread();
        private static Renderingthread renderingthread = new Renderingthread();
        private double frametime;
        /// <summary>
        /// A value of exactly 1 skips the zoom and motion-blur pass in paintScene.
        /// </summary>
        private static double zoomfactor = 1;
        public static int window;
        private int x_old, y_old;
        /// <summary>
        /// True while a key from the keyboard callback is handled: its character codes overlap
        /// the special keys' codes ('h' is GLUT_KEY_PAGE_UP).
        /// </summary>
        private bool ordinaryKey;

        //Atributes
        public static Status status;
        private models.Hammer hammer;
        private models.BoarBasher basher;
        public static models.Machine machine;
        private models.RoomBox roombox;
        private StatusBar displayHealth;
        private StatusBar displayHammerTime;
        private DisplayText displayPoints, displayLevel;
        private DisplayText fps_display;

        private static bool display_fps = false;

        //umschaltbare Optionen
        public static bool wireframe = false;
        public static bool lowTexQual = false;
        public static bool phong = true;
        public static int Mipmapqual = 3;
        
        /// <summary>
        /// Health starts decaying only after this many frames have been painted.
        /// </summary>
        private int startingframes = 10;
        private bool isRunning = true;

        private HiPerfTimer timer = new HiPerfTimer();
        
        private models.Menu mainmenu = new MainMenu();
        public static InputField inputfield= new InputField();
        /// <summary>
        /// Created with one free slot and a maximum count of two, then handed to the physics
        /// worker.
        /// </summary>
        private static Semaphore semaphore;

        /**
         * Startet das GraphikKomponenten System
         * initialisiert auch die Welt-Elemente wie z.B. den Raum
         */
        public World(int window)
        {
            // GLUT calls these delegates from native code; Tao.FreeGlut keeps each one in a static
            // field, so they stay alive without a field here.
            World.window = window;
            Glut.IdleCallback idleCall = new Glut.IdleCallback(idle);
            Glut.glutIdleFunc(idleCall);
            Glut.DisplayCallback displayCall = new Glut.DisplayCallback(display);
            Glut.glutDisplayFunc(displayCall);
            Glut.KeyboardCallback kb = new Glut.KeyboardCallback(keyPressed);
            Glut.glutKeyboardFunc(kb);
        
            Glut.SpecialCallback spk = new Glut.SpecialCallback(keyPressed);
            Glut.glutSpecialFunc(spk);

            Glut.MotionCallback mMove = new Glut.MotionCallback(mouseMoved);
            Glut.glutMotionFunc(mMove);

            Glut.MouseCallback mBtn = new Glut.MouseCallback(mouseEvent);
            Glut.glutMouseFunc(mBtn);

            Glut.MouseWheelCallback mWheel = new Glut.MouseWheelCallback(wheel);
            Glut.glutMouseWheelFunc(mWheel);


            // Eber.act and paintScene read World.status, so it must exist before any frame runs.
            status = new Status();

            semaphore = new Semaphore(1, 2);

            physikthread.setSemaphore(semaphore);

            machine = new models.Machine();
            hammer = new models.Hammer(machine);
            basher = new models.BoarBasher(machine);
            roombox = new models.RoomBox();
            
            // Only machine and roombox go to the physics worker; hammer and basher are stepped
            // directly in paintScene.
            physikthread.registerKnoten(machine);
            physikthread.registerKnoten(roombox);

            //initialisiere Statusbalken
            float[] color1 = { 0.5f, 0, 0, 0.7f};
            displayHealth = new StatusBar(color1, 0.2f, 0.05f, 0.6f, 0.025f);

            float[] color2 = { 0, 0, 0.5f, 0.7f };
            displayHammerTime = new StatusBar(color2, 0.2f, 0.925f, 0.6f, 0.025f);

            displayHealth.setState(1.0f);
            displayHammerTime.setState(1.0f);

            float[] color3 = { 1, 1, 1, 0.8f };
            displayPoints = new DisplayText(color3, 0.85f, 0.05f, 0.03f);
            displayLevel  = new DisplayText(color3, 0.1f, 0.05f, 0.03f);
            fps_display   = new DisplayText(color3, 0.1f, 0.9f, 0.03f);

            Gl.glClear(Gl.GL_ACCUM_BUFFER_BIT);

            timer.Start();
        }
        
        public static void registerPartikelsystem(Partikelsystem ps)
        {
            partikelsysteme.AddLast(ps);
        }
        
        public static void unregisterPartikelsystem(Partikelsystem ps)
        {
            partikelsysteme.Remove(ps);
        }
        
        public static void repair(int seite)
        {
            machine.repair(seite);
        }

        /// <summary>
        /// Drawing happens in paintScene; this callback, triggered by glutPostRedisplay, only shows
        /// the finished back buffer.
        /// </summary>
        public void display()
        {
            Glut.glutSwapBuffers();
        }

        public void idle()
        {
            paintScene();
        }

        /**
         * Zeichnet die Szene immer wieder, solange die Welt laeuft.
         */
        public void gameLoop()
        {
            while (isRunning)
            {
                paintScene();
            }
        }
        
        public void paintScene()
        {
           if(isRunning) 
           {
                // The whole frame, HUD included, goes into AUX0 and is read from there by the
                // accumulation steps at the end.
                Gl.glDrawBuffer(Gl.GL_AUX0);
                Gl.glReadBuffer(Gl.GL_AUX0);

                physikthread.DoWork(frametime);
                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

                Gl.glMatrixMode(Gl.GL_MODELVIEW); //in diesen Modus hineinwechseln

                // Not inside a push, so it accumulates on the modelview matrix: one degree per 36
                // ms of frame time is about 27.8 degrees per second, a full turn in about 13
                // seconds.
                Gl.glRotated(frametime/36, 0, 1, 0);

                if (status.getBbTime() > 0)
                {
                    status.lowerBbTime(frametime);
                }

                basher.act(frametime, new Transformation());
                hammer.act(frametime, new Transformation());

                //statusmenagament
                if (startingframes > 0)
                     startingframes--;
                
                // Health decays by the frame's milliseconds only while the game runs and the start
                // delay has passed.
                if ((startingframes == 0) && (status.isRunning())) 
                {
                    status.lowerHealth("zeit", (float)frametime);
                }

                status.calculateLevel();

                // Game over shows the final points in place of the score text and relabels the
                // start menu entry for a new game.
                if (status.getHealth() == 0.0f)
                {
                    status.setHealth(0);
                    displayPoints.setText("GAME OVER: " + status.getPoints());
                    status.setGameOver(machine);
                    models.MainMenu.starten.setLabel("Neues Spiel");
                }
                else
                {
                    //check for errors
                    if (status.getHealth() > 1)
                    {
                        // Clamped before setState below, which throws for values above 1.
                        status.setHealth(1);
                    }

                    if (status.getBbTime() < 0)
                    {
                        // Kept at 0 or above for the hammer-time bar.
                        status.setBbTime(0);
                    }

                    //update Osd-Elements
                    displayHealth.setState(status.getHealth());
                    // 15000 ms, the value the 'b' key sets, fills the bar; 7500 gives 0.5.
                    displayHammerTime.setState(status.getBbTime() / 15000.0f);
                    displayPoints.setText("Punkte: " + status.getPoints());
                    displayLevel.setText("Level " + status.getLevel());
                }

                // 20 ms gives 50 fps; the first frame's 0 ms gives infinity from the double
                // division, not an exception.
                double fps = 1000/frametime;
                fps_display.setText(Math.Round(fps) + " fps");

                //ab hier wird gezeichtnet, wir wechseln in die Matrix
                Gl.glMatrixMode(Gl.GL_MODELVIEW);

                // Popped after the scene, so the zoom scale below lasts one frame while the
                // rotations above persist.
                Gl.glPushMatrix(); //aktuelle Matrix auf den Stack legen

                if (zoomfactor != 1)
                {
                    // Both zoom amounts fade with health: 1 at full health, the full value at 0.
                    // With zoomfactor 1.1 and health 0.5 the scale is 0.331 * 0.5 + 1 = 1.1655 and
                    // the field of view 60 * 1.05 * 1.05 = 66.15 degrees.
                    double zoomFaktor = zoomfactor * zoomfactor * zoomfactor;
                    double zoomFaktorI = (zoomFaktor - 1) * (1f - status.getHealth()) + 1;
                    Gl.glScaled(zoomFaktorI, zoomFaktorI, zoomFaktorI);
                    zoomFaktorI = (zoomfactor - 1) * (1f - status.getHealth()) + 1;
                    Gl.glMatrixMode(Gl.GL_PROJECTION);
                    // Saved so the reshape projection with far plane 250 returns after the scene;
                    // this one reaches 500.
                    Gl.glPushMatrix(); //aktuelle Matrix auf den Stack legen

                    Gl.glLoadIdentity(); //aktuelle Matrix mit Identitaet ueberschreiben.

                    //Aktuelle Matrix mit Projektionsmatrix multi-plizieren
                    //-> Symmetrische Perspektivische Projektion wird definiert.
                    Glu.gluPerspective(60 * zoomFaktorI * zoomFaktorI, (double)Program.width / Program.height, 1, 500 /*Clipping Ebenen*/);
                }
                else
                {
                    Gl.glClear(Gl.GL_DEPTH_BUFFER_BIT);
                }

                
                // Called after the push and zoom scale, so OpenGL applies that modelview to every
                // light position and direction.
                Light.doLight(frametime, new Transformation());
                
                
                Program.ps.reactivate();
                
                // Only one tool is drawn: the basher while hammer time remains, otherwise the
                // hammer.
                if (status.getBbTime() > 0 ) { basher.render(); }
                else { hammer.render(); }

                machine.render();
                roombox.render();
                Partikelsystem[] ps = new Partikelsystem[partikelsysteme.Count];
                partikelsysteme.CopyTo(ps, 0);
                
                foreach (Partikelsystem part in ps)
                {
                    // Particle systems are stepped here in the draw pass, unlike machine and
                    // roombox, which the physics worker steps.
                    part.act(frametime, new Transformation());
                    part.render();
                }
               
                if (zoomfactor != 1)
                {
                    Gl.glMatrixMode(Gl.GL_PROJECTION);
                    Gl.glPopMatrix();


                    // Motion blur: keeps 0.9 - 0.9h of the stored previous frame, adds 0.1 + 0.9h
                    // of this one from AUX0 and writes the mix back. At health 1 only the new
                    // frame remains; at 0 the old one keeps 90 percent.
                    Gl.glAccum(Gl.GL_MULT, 0.9f - (status.getHealth() * 0.9f));
                    Gl.glAccum(Gl.GL_ACCUM, 0.1f + (status.getHealth() * 0.9f));
                    Gl.glAccum(Gl.GL_RETURN, 1);

                }

                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPopMatrix();

                displayHealth.render();
                displayPoints.render();
                displayLevel.render();
                if (status.getBbTime() > 0) { displayHammerTime.render(); }
                if (display_fps) { fps_display.render(); }

                // The menu shows only while paused; the input field is asked to render every
                // frame.
                if (!status.isRunning()) { mainmenu.render(); }
                inputfield.render();

                Gl.glDrawBuffer(Gl.GL_BACK);

                // The read buffer is still AUX0: GL_LOAD copies the finished frame into the
                // accumulation buffer and GL_RETURN writes it to the back buffer, leaving this
                // frame stored for the next blur pass.
                Gl.glAccum(Gl.GL_LOAD, 1);
                Gl.glAccum(Gl.GL_RETURN, 1);
                Glut.glutPostRedisplay();

                timer.Stop();
                // Duration is in seconds, so this gives milliseconds; the span starts at the
                // previous Start, so it also covers time outside paintScene.
                frametime = timer.Duration*1000;
                timer.Start();
            }
        }

        /**
         * Mit dieser Methode wird die GameLoop beendet.
         */
        public void end()
        {
            isRunning = false;
        }

        public static void zoom(double factor)
        {
            zoomfactor = factor;
        }

        public void keyPressed(byte code, int x, int y)
        {
            ordinaryKey = true;
            keyPressed((int) code, x, y);
            ordinaryKey = false;
        }

        public void wheel(int a, int b, int c, int d)
        {

        }

        public void keyPressed(int code, int x, int y)
        {
            if (models.MainMenu.highscoreShown)
            {
                models.MainMenu.highscoreShown = false;
                return;
            }

            // Codes 49 to 57 are '1' to '9', giving num 1 to 9; '0' is excluded, and no GLUT
            // special key falls in this range.
            if ((code > 48) && (code < 58))
            {
                int num = code - '0';
                if (status.isRunning())
                {
                    basher.hit(num);
                    hammer.hit(num);
                }
            }
            else if (ordinaryKey && char.IsLetter((char)code) && inputfield.isActive())
            {
                // Letters go to an active input field first, so 'b' below only applies when no
                // input field is active.
                inputfield.keyStroke((char)code);
            }
            else if (char.ToLower((char)code) == 'b')
            {
                status.setBbTime(15000);
            }
            else if (ordinaryKey && code == 8)
            {
                // Guarded by ordinaryKey because 8 is also GLUT_KEY_F8.
                inputfield.backspace();
            }
            else if (code == 27)
            {
                // Escape pauses or resumes; on pause the start entry is relabeled to continue the
                // game.
                if (status.isRunning())
                {
                    models.MainMenu.starten.setLabel("Spiel fortsetzen");
                    status.setRunning(false);
                }
                else
                {
                    status.setRunning(true);
                }
            }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_F3) { wireframe = !wireframe; }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_F2) { display_fps = !display_fps; }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_F4) { lowTexQual = !lowTexQual; }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_F5) { Mipmapqual++; while (Mipmapqual > 3) { Mipmapqual -= 3; } }
            else if (code == 10) { }
            //Pfeiltasten im Spiel
            else if (!ordinaryKey && code == Glut.GLUT_KEY_PAGE_UP)
            {
                // PAGE_UP, PAGE_DOWN and HOME act only during play and only as special keys,
                // because 'h', 'i' and 'j' share their codes.
                if (status.isRunning())
                    status.raiseLevel();
            }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_PAGE_DOWN)
            {
                if (status.isRunning())
                    status.lowerLevel();
            }
            else if (!ordinaryKey && code == Glut.GLUT_KEY_HOME)
            {
                if (status.isRunning())
                    status.initialize();
            }
            //hier: Menue
            else if (!ordinaryKey && code == Glut.GLUT_KEY_DOWN)
            {
                mainmenu.selectionChange(models.Menu.DOWN);
            }

            else if (!ordinaryKey && code == Glut.GLUT_KEY_UP)
            {
                mainmenu.selectionChange(models.Menu.UP);
            }

            else if (code == 13)
            {
                if (inputfield.isActive())
                {
                    // With an input field active, Enter only confirms it.
                    inputfield.accept();
                    return;
                }

                if ((!models.MainMenu.highscoreShown) && (!status.isRunning()))
                {
                    mainmenu.select();
                }
                else
                {
                    models.MainMenu.highscoreShown = false;
                }
            }
        }

        public void mouseMoved(int x, int y)
        {
            int diffX = x_old - x;
            x_old = x;
            y_old = y;
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            // Integer division: a 2 pixel drag turns nothing, while 7 pixels right gives diffX -7
            // and -7 / 3 = -2, a 2 degree turn that accumulates on the modelview.
            Gl.glRotatef(-diffX/3, 0, 1, 0);
        }

        public void mouseEvent(int button, int pressed, int x, int y)
        {
            if (pressed == Glut.GLUT_DOWN)
            {
                // GLUT reports motion only while a button is held, so the first drag step is
                // measured from the press point.
                x_old = x;
                y_old = y;
            }
        }
    }
}
