/*
 * Drives the shared game through the same entry points the GLUT callbacks use: key codes into
 * World.keyPressed, mouse calls, and frames drawn on the GL thread. It then reads Status, the menu
 * entries, the display texts and GL state. Each test starts from Game.Reset in the main menu,
 * several draw a frame between keys, and tests that depend on elapsed time poll with FramesUntil.
 * Since all tests share one game, each test that changes highscore.txt, a static option, the input
 * field or the window size puts it back before it ends.
 */
using System;
using System.IO;
using Tao.FreeGlut;
using Tao.OpenGl;
using Xunit;
using schwein.models;
using schwein.scenegraph;

namespace schwein.Tests
{
    /// <summary>The jobs of ../shared/jobs.md that run inside the game's window.</summary>
    [Collection("game")]
    public class JobTests
    {
        // Key codes as GLUT hands them to World.keyPressed: ordinary keys, then special keys.
        const char Backspace = '\b', Enter = '\r', Esc = (char)27;
        const int F2 = 2, F3 = 3, F4 = 4, F5 = 5;
        /// <summary>
        /// Left is 100 and PageUp 104, the same numbers as 'd' and 'h', so only the keyPressed
        /// overload that Game.Special calls tells them apart.
        /// </summary>
        const int Left = 100, Up = 101, Down = 103, PageUp = 104, PageDown = 105, Home = 106;

        private readonly Game game;
        private Status status { get { return World.status; } }

        public JobTests(Game game)
        {
            this.game = game;
            // Every test starts in the main menu with its first entry highlighted and the game not
            // running.
            game.Reset();
        }

        private string Text(string displayText)
        {
            // Reads the private text of the World field named by displayText.
            return (string)Reflect.Get(Reflect.Get(game.World, displayText), "text");
        }

        private bool Highlighted(MenuEntry entry) { return (bool)Reflect.Get(entry, "active"); }

        [Fact]
        public void Job3_MenuMovesWrapsAndSelects()
        {
            // The entries are laid out by their measured width, which freeglut gives only for its own fonts.
            Assert.True(game.Run(() => Glut.glutBitmapLength(Glut.GLUT_BITMAP_HELVETICA_18, game.Label(MainMenu.starten))) > 50);
            // From starten, Down moves to highscore, and two more Downs wrap round to starten, so
            // the menu cycles through three entries.
            game.Special(Down);
            Assert.True(Highlighted(MainMenu.highscore));
            Assert.False(Highlighted(MainMenu.starten));
            game.Special(Down, Down);
            Assert.True(Highlighted(MainMenu.starten));
            // Up from the first entry wraps to beenden; one more Up and Enter then open the
            // high-score table without starting a game.
            game.Special(Up);
            Assert.True(Highlighted(MainMenu.beenden));
            Assert.False(Highlighted(MainMenu.starten));
            game.Special(Up);
            game.Frames(1);
            game.Keys(Enter);
            Assert.True(MainMenu.highscoreShown);
            Assert.False(status.isRunning());
        }

        [Fact]
        public void Job4_StartPauseResume()
        {
            // Enter on the first entry starts the game, Esc pauses it and relabels the entry, and
            // a second Esc resumes.
            game.Keys(Enter);
            Assert.True(status.isRunning());
            game.Frames(1);
            game.Keys(Esc);
            Assert.False(status.isRunning());
            Assert.Equal("Spiel fortsetzen", game.Label(MainMenu.starten));
            game.Frames(1);
            game.Keys(Esc);
            Assert.True(status.isRunning());
            // Esc followed by Enter also resumes, through the relabelled first entry.
            game.Keys(Esc, Enter);
            Assert.True(status.isRunning());
        }

        [Fact]
        public void Job5_KeyNumberHitsThePigInThatBox()
        {
            game.Keys(Enter);
            object pig = Reflect.Get(game.Box(4), "schwein");
            // Box 4 is opened with type 0 at health 0.5, and frames run in real time until its
            // occupant is up.
            game.Run(() => { status.setHealth(0.5f); game.Box(4).open(0); });
            Assert.True(game.FramesUntil(() => (bool)Reflect.Get(pig, "active"), 2000));
            // Key 5 hits box 4, one below the key, and gives the same 5 points and 0.1 of health
            // as the first hit in BoxTests.
            game.Keys('5');
            Assert.True(game.FramesUntil(() => status.getPoints() == 5, 2000));
            Assert.True((bool)Reflect.Get(pig, "beaten"));
            Assert.InRange(status.getHealth(), 0.59f, 0.61f);
        }

        [Fact]
        public void Job6_HealthDrainsLevelFollowsPointsAndTheStrokeZooms()
        {
            game.Keys(Enter);
            // Three bombenschwein scores make 150 points and level 2; the running frames then
            // drain health below 1.
            game.Run(() => { for (int i = 0; i < 3; i++) status.raisePoints("bombenschwein"); });
            Assert.True(game.FramesUntil(() => status.getHealth() < 1, 3000));
            Assert.Equal(2, status.getLevel());
            Assert.Equal("Level 2", Text("displayLevel"));
            Assert.Equal("Punkte: 150", Text("displayPoints"));
            Assert.True(status.getHealth() < 1);
            // The health bar holds exactly the health value in Status.
            Assert.Equal(status.getHealth(), (float)Reflect.Get(Reflect.Get(game.World, "displayHealth"), "value"));

            // Key 1 swings the hammer: zoomfactor first grows past 1 and then settles back at
            // exactly 1.
            game.Keys('1');
            Assert.True(game.FramesUntil(() => (double)Reflect.Get(typeof(World), "zoomfactor") > 1, 2000));
            Assert.True(game.FramesUntil(() => (double)Reflect.Get(typeof(World), "zoomfactor") == 1, 2000));
        }

        [Fact]
        public void Job7_GameOverNameEntryAndNewGame()
        {
            string saved = File.ReadAllText("highscore.txt");
            try
            {
                game.Keys(Enter);
                // raisePoints(3) gives 50 points here, and lowering health by 1 ends the game on
                // the next frame.
                game.Run(() => { status.raisePoints(3); status.lowerHealth(1f); });
                game.Frames(1);
                Assert.Equal("GAME OVER: 50", Text("displayPoints"));
                Assert.Equal("Neues Spiel", game.Label(MainMenu.starten));
                // Game over damages all 18 boxes and, since 50 enters the table, opens the name
                // field.
                for (int i = 0; i < 18; i++) Assert.True(game.Box(i).damaged);
                Assert.True(World.inputfield.isActive());

                // The saved "AC" shows that backspace removed the b, that Left, whose code 100 is
                // also that of 'd', added no letter, and that the name is stored in capitals.
                game.Keys('a', 'b', Backspace);
                game.Special(Left);
                game.Keys('c');
                game.Frames(1);
                game.Keys(Enter);
                Assert.Equal("50 AC", File.ReadAllLines("highscore.txt")[0]);
                Assert.False(status.isRunning());

                // Enter now starts a new game with points, health and every box reset.
                game.Keys(Enter);
                Assert.True(status.isRunning());
                Assert.Equal(0, status.getPoints());
                Assert.Equal(1f, status.getHealth());
                for (int i = 0; i < 18; i++) Assert.False(game.Box(i).damaged);
            }
            finally
            {
                File.WriteAllText("highscore.txt", saved);
                // Rereads the restored file so that later tests do not see the score saved here.
                status.highscore = new Highscore();
            }
        }

        [Fact]
        public void Job7_ShiftCtrlAndAltTypeNothingIntoTheName()
        {
            // The name field is opened directly, without a game over.
            game.Run(() => World.inputfield.activate());
            try
            {
                // Through the X server, as the player types, so the keys take GLUT's own callbacks.
                ProgramTests.Command("xdotool", "search --name \"^Hau das Sparschwein$\" windowfocus --sync key shift ctrl alt a");
                // Waits until the first letter arrives through GLUT, then draws two more frames so
                // that any later key events are taken in before the text is checked.
                Assert.True(game.FramesUntil(() => World.inputfield.getText() != "", 3000));
                game.Frames(2);
                Assert.Equal("A", World.inputfield.getText());
            }
            finally
            {
                // Closes the field through its private flag, so later tests find no name entry
                // under way.
                Reflect.Set(World.inputfield, "active", false);
            }
        }

        [Fact]
        public void Job7_GameOverWithoutATopTenScoreStops()
        {
            game.Keys(Enter);
            // With 0 points, the game over opens no name field and the game simply stops.
            game.Run(() => status.lowerHealth(1f));
            game.Frames(1);
            Assert.False(World.inputfield.isActive());
            Assert.False(status.isRunning());
            Assert.Equal("GAME OVER: 0", Text("displayPoints"));
        }

        [Fact]
        public void Job8_HighscoreShowsTheFileAndAnyKeyClosesIt()
        {
            game.Special(Down);
            game.Keys(Enter);
            Assert.True(MainMenu.highscoreShown);
            game.Frames(1);
            string[] lines = File.ReadAllLines("highscore.txt");
            // Each of the ten file lines must match the loaded punkte and name arrays in the same
            // order.
            int[] points = (int[])Reflect.Get(status.highscore, "punkte");
            string[] names = (string[])Reflect.Get(status.highscore, "name");
            for (int i = 0; i < 10; i++) Assert.Equal(lines[i], points[i] + " " + names[i]);

            // Any key closes the table; 'b', which grants basher time from the menu in Job10,
            // grants none here.
            game.Keys('b');
            Assert.False(MainMenu.highscoreShown);
            Assert.Equal(0f, status.getBbTime());
        }

        [Fact]
        public void Job10_OptionKeys()
        {
            bool fps = (bool)Reflect.Get(typeof(World), "display_fps"), wire = World.wireframe, low = World.lowTexQual;
            // 'b' sets 15000 of basher time, and F2, F3 and F4 flip display_fps, wireframe and
            // lowTexQual.
            game.Keys('b');
            game.Special(F2, F3, F4);
            Assert.Equal(15000f, status.getBbTime());
            Assert.NotEqual(fps, (bool)Reflect.Get(typeof(World), "display_fps"));
            Assert.NotEqual(wire, World.wireframe);
            Assert.NotEqual(low, World.lowTexQual);
            game.Frames(1);
            // These options are static and shared by all tests, so pressing the same keys again
            // flips them back.
            game.Special(F2, F3, F4);

            // Letters share their codes with PageUp ('h'), PageDown ('i') and Home ('j'), but only the special keys act.
            game.Keys(Enter, 'h');
            game.Frames(1);
            Assert.Equal(0, status.getLevel());
            game.Special(PageUp);
            game.Frames(1);
            // PageUp raises the level one step at a time, and PageDown lowers it by one.
            Assert.Equal(1, status.getLevel());
            game.Special(PageUp);
            game.Frames(1);
            Assert.Equal(2, status.getLevel());
            game.Special(PageDown);
            game.Frames(1);
            Assert.Equal(1, status.getLevel());
            game.Run(() => status.lowerHealth(0.5f));
            // After health drops by 0.5 and one more PageUp, Home leaves 0 points and full health.
            game.Special(PageUp, Home);
            Assert.Equal(0, status.getPoints());
            Assert.Equal(1f, status.getHealth());
        }

        [Fact]
        public void Job10_F5StepsTheMipmapFilterOfTexturedFaces()
        {
            int texture = Texture.load("boom.jpg").texIndex;
            Func<int> minFilter = () =>
            {
                // Draws one frame, then reads the texture's GL_TEXTURE_MIN_FILTER on the GL
                // thread, which owns the context.
                game.Frames(1);
                return game.Run(() =>
                {
                    int filter;
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, texture);
                    Gl.glGetTexParameteriv(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, out filter);
                    return filter;
                });
            };
            // From step 3, four presses give the plain filter, the two mipmap filters and the
            // plain filter again, each in the variant that lowTexQual selects.
            World.Mipmapqual = 3;
            foreach (bool low in new[] { false, true })
            {
                World.lowTexQual = low;
                int[] expected = low
                    ? new[] { Gl.GL_NEAREST, Gl.GL_NEAREST_MIPMAP_NEAREST, Gl.GL_NEAREST_MIPMAP_LINEAR, Gl.GL_NEAREST }
                    : new[] { Gl.GL_LINEAR, Gl.GL_LINEAR_MIPMAP_NEAREST, Gl.GL_LINEAR_MIPMAP_LINEAR, Gl.GL_LINEAR };
                foreach (int filter in expected)
                {
                    game.Special(F5);
                    Assert.Equal(filter, minFilter());
                }
                // Two more presses bring the step round again, so the first press of the next
                // round yields its first filter.
                game.Special(F5, F5);
            }
            // lowTexQual is static, so the test puts it back.
            World.lowTexQual = false;
        }

        [Fact]
        public void Job10_MouseDragTurnsTheViewAndResizeKeepsThePerspective()
        {
            Func<int, double[]> matrix = which => game.Run(() =>
            {
                double[] m = new double[16];
                // GL returns the 4 by 4 matrix in column order.
                Gl.glGetDoublev(which, m);
                return m;
            });
            // The view's angle about the vertical axis, with the camera that Program.reshape sets up.
            Func<double> angle = () =>
            {
                double[] m = matrix(Gl.GL_MODELVIEW_MATRIX);
                // In column order, m[0] and m[8] are the x and z terms of the first row, so atan2
                // of their negatives gives the turn about the vertical axis in degrees.
                return Math.Atan2(-m[8], -m[0]) * 180 / Math.PI;
            };
            double before = angle();
            // Pressing at x 300 and moving to 270 drags the view 30 pixels to the left.
            game.Run(() => { game.World.mouseEvent(Glut.GLUT_LEFT_BUTTON, Glut.GLUT_DOWN, 300, 200); game.World.mouseMoved(270, 200); });
            // Brings the difference into the range −180 to 180; for example, a raw 350 becomes
            // (350 + 540) % 360 − 180 = −10.
            double turn = (angle() - before + 540) % 360 - 180;
            Assert.Equal(-10, turn, 3);

            try
            {
                game.Run(() => Glut.glutReshapeWindow(600, 300));
                // Frames run until reshape has stored the new size, for at most 3 seconds.
                Assert.True(game.FramesUntil(() => Program.width == 600 && Program.height == 300, 3000), Program.width + "x" + Program.height);
                double[] projection = matrix(Gl.GL_PROJECTION_MATRIX);
                // In a perspective matrix, m[5] / m[0] is the aspect ratio, here 600 / 300 = 2.
                Assert.Equal(2.0, projection[5] / projection[0], 3);
            }
            finally
            {
                // Puts the window back to 640 by 480 for the tests that follow.
                game.Run(() => Glut.glutReshapeWindow(640, 480));
            }
        }
    }
}
