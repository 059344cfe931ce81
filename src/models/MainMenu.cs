/*
 * Builds the three-entry main menu and wires each entry to a handler through ItemListener. Once
 * the highscore entry has been selected, rendering switches from the menu to the highscore.
 */
using Tao.OpenGl;
using schwein.scenegraph;
using Tao.FreeGlut;


namespace schwein.models
{
	public class MainMenu:Menu
	{
	    public static MenuEntry starten = new MenuEntry("Spiel starten");
	    public static MenuEntry highscore = new MenuEntry("Highscore anzeigen");

        public static MenuEntry beenden = new MenuEntry("Spiel beenden");

        public static bool highscoreShown = false;
        
		/// <summary>
		/// Entries are listed top to bottom. The four numbers are x, y, width and height in the
		/// 0..1 overlay space that OSD sets up.
		/// </summary>
		public MainMenu():base(new MenuEntry[] 
            {
                starten, 
                highscore,
                beenden
            },
			 0.4f, 0.4f, 0.2f, 0.2f)
		{
			starten.addItemListener(new ItemListener(start));
            highscore.addItemListener(new ItemListener(showHighscore));
            beenden.addItemListener(new ItemListener(exit));

		}

		
		public void start()
		{
            // A finished game is reset before running resumes; otherwise start only continues the
            // current game.
            if (World.status.isGameOver())
            {
                World.status.initialize();
                World.machine.reInit();
            }
			World.status.setRunning(true);
		}

		public void exit()
		{
			// Leaves the GLUT main loop first, then destroys the window stored in World.window.
			Glut.glutLeaveMainLoop();
			Glut.glutDestroyWindow(World.window);
		}

        public void showHighscore()
        {
            highscoreShown = true;
        }
        //Zeichnen des Menüs
        public override void render()
        {
            // The static flag is shared by every MainMenu, so one selection switches them all to
            // the highscore view.
            if (!highscoreShown)
            {
                //noch nix von highscore gedrückt => normales Menü
                base.render();
            }
            else
            {
                //Aufruf von highscore => Highscore zeichnen
                World.status.highscore.render();
            }
        }
	}
}
