/*
 * An overlay that covers the whole 0..1 screen space with the texture loaded from boom.jpg. It
 * keeps no per-frame state, so act does nothing.
 */
using System;
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.DevIl;

namespace schwein.models
{
	class Splashscreen: OSD
	{
        Texture tex;
        public Splashscreen()
        {
            tex = Texture.load("boom.jpg");
        }

		public override void act (double timePassed, Transformation parentTrans)
		{
		}
		

        public override void renderOSD()
        {
            Console.WriteLine("Showing LoadScreen");
            // OSD.render has just disabled texturing, so it is enabled again on unit 0 and the
            // texture is bound before drawing.
            Gl.glActiveTexture(Gl.GL_TEXTURE0);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, tex.texIndex);

            Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_LINEAR);
	        Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MAG_FILTER,    Gl.GL_LINEAR);

            Gl.glBegin(Gl.GL_POLYGON);
            // Texture corners map one to one onto the screen corners, which stretches the image to
            // the window's shape.
            Gl.glTexCoord2f(0, 0);
            Gl.glVertex2f(0, 0);
            Gl.glTexCoord2f(1, 0);
            Gl.glVertex2f(1, 0);
            Gl.glTexCoord2f(1, 1);
            Gl.glVertex2f(1, 1);
            Gl.glTexCoord2f(0, 1);
            Gl.glVertex2f(0, 1);
            Gl.glEnd();
        }
	}
}
