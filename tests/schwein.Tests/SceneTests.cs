/*
 * Checks scene objects against the shared GL game fixture: particle pressure, fire emission and
 * its positional light, face material alpha, and status bar colour. Private fields are read
 * through Reflect by name. GL calls are made inside game.Run, while the plain particle checks call
 * act directly.
 */
using System.Collections;
using System.Collections.Generic;
using Tao.OpenGl;
using Xunit;
using schwein.models;
using schwein.scenegraph;

namespace schwein.Tests
{
    /// <summary>The fire, its light, the faces and the bars that the world is drawn with.</summary>
    [Collection("game")]
    public class SceneTests
    {
        private readonly Game game;

        /// <summary>
        /// xUnit supplies the shared Game for the "game" collection, so these tests run one after
        /// another against one window.
        /// </summary>
        public SceneTests(Game game) { this.game = game; }

        /// <summary>Particles at rest on the x axis.</summary>
        private class Cloud : Partikelsystem
        {
            public Cloud(params double[] xs) : base(1, 1, 0, 1)
            {
                // Each particle is still, has unit mass, and lives long enough to stay in the
                // system for the test.
                foreach (double x in xs)
                    addPartikel(new Partikel { lebensdauer = 1000, masse = 1, position = new Punkt(x, 0, 0), speed = new Vektor(), color = new float[4] });
            }
        }

        /// <summary>One triangle in one face with the given material index.</summary>
        private class Piece : Objekt3D
        {
            public Piece(int material) : base(new[] { new Punkt(0, 0, 0), new Punkt(1, 0, 0), new Punkt(0, 1, 0) }, new Vektor[0], new TexCoordinate[0],
                new[] { new Material() }, new[] { new Face(material, new LinkedList<Triangle>(new[] { new Triangle { vertexIndizes = new[] { 1, 2, 3 } } })) }) { }
            public override void act(double timePassed, Transformation parentTrans) { }
        }

        [Fact]
        public void Job1_ParticlePressureIsTakenAboutTheCentreOfMass()
        {
            // The two unit-mass particles sit at x = 9 and x = 11, so their centre of mass is x =
            // 10 and each is 1 away from it.
            var cloud = new Cloud(9, 11);
            cloud.act(1, new Transformation());
            Assert.Equal(0.5f, (float)Reflect.Get(cloud, "druck"), 4);
        }

        [Fact]
        public void Job1_TheFireEmitsAtItsRateInShortFrames()
        {
            var fire = new Feuer(new Punkt());
            try
            {
                // 200 particles a second, over 20 frames of 2.5 ms.
                for (int i = 0; i < 20; i++) fire.act(2.5, new Transformation());
                // At 200 per second, each 2.5 ms frame yields only half a particle, so reaching 10
                // needs the fractions carried across frames.
                Assert.Equal(10, ((ICollection)Reflect.Get(fire, "partikel")).Count);
            }
            finally
            {
                // The fire's light is destroyed through game.Run even when the assert fails, so
                // later tests do not inherit it.
                game.Run(((Light)Reflect.Get(fire, "light")).destroy);
            }
        }

        [Fact]
        public void Job1_TheFiresLightIsPositional()
        {
            // One frame lets the world render and set up the fire's light before its GL state is
            // read.
            game.Frames(1);
            Light light = (Light)Reflect.Get(Reflect.Get(Reflect.Get(game.World, "roombox"), "feuer1"), "light");
            float[] position = new float[4];
            game.Run(() => Gl.glGetLightfv(Gl.GL_LIGHT0 + (int)Reflect.Get(light, "glLightNumber"), Gl.GL_POSITION, position));
            // In OpenGL a position with w = 1 is a positional light, and w = 0 is a directional
            // one.
            Assert.Equal(1f, position[3]);
        }

        [Fact]
        public void Job1_FacesSetFourMaterialComponents()
        {
            float[] diffuse = new float[4], ambient = new float[4];
            game.Run(() =>
            {
                new Piece(0).render();
                Gl.glGetMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, diffuse);
                // Index -1 is not the index of the one material the piece holds, unlike 0 above,
                // and the ambient alpha is checked after it.
                new Piece(-1).render();
                Gl.glGetMaterialfv(Gl.GL_FRONT, Gl.GL_AMBIENT, ambient);
            });
            Assert.Equal(1f, diffuse[3]);
            Assert.Equal(1f, ambient[3]);
        }

        [Fact]
        public void Job6_ABarOfThreeColourComponentsIsOpaque()
        {
            var bar = new StatusBar(new float[] { 1, 0, 0 }, 0, 0, 1, 1);
            bar.setState(1);
            byte[] pixel = new byte[4];
            game.Run(() =>
            {
                Gl.glDrawBuffer(Gl.GL_BACK);
                Gl.glReadBuffer(Gl.GL_BACK);
                // The buffer is cleared first so the pixel read can only come from the bar.
                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
                bar.render();
                Gl.glReadPixels(Program.width / 2, Program.height / 2, 1, 1, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, pixel);
            });
            // Only RGB is compared, and full red shows that the bar drew opaquely with its three
            // colour components.
            Assert.Equal(new byte[] { 255, 0, 0 }, new[] { pixel[0], pixel[1], pixel[2] });
        }
    }
}
