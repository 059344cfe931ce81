/*
 * Draws a settable string as 18-point Helvetica bitmap text at (x, y) in a fixed color; act does
 * nothing, so the shown text changes only through setText.
 */
using System;
using Tao.OpenGl;
using Tao.FreeGlut;

namespace schwein.scenegraph
{
    public class DisplayText : OSD
    {
        private string text;
        private float x, y;
        private float height;
        private float[] color;

        public DisplayText(float[] color, float x, float y, float height)
        {
            this.color = color;
            this.x = x;
            this.y = y;
            this.height = height;
        }

        public void setText(string text)
        {
            this.text = text;
        }

        public override void act(double timePassed, schwein.scenegraph.Transformation parentTrans)
        {
        }

        /** Rendert den Text */
        public override void renderOSD()
        {
            // The color must be set before glRasterPos, because OpenGL latches the raster color at
            // that call.
            Gl.glColor4fv(color);
            Gl.glRasterPos2f(x, y);
            IntPtr font = Glut.GLUT_BITMAP_HELVETICA_18;
            Glut.glutBitmapString(font, text);
        }
    }
}
