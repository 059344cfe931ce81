/*
 * Draws a horizontal fill bar: a filled quad width * value wide from (x, y), then a white outline
 * of the full size. Both use color[3] as alpha when four components are given, and 1 otherwise.
 */
using System;
using Tao.OpenGl;

namespace schwein.scenegraph
{
    /** Statusanzeige mit den Werten von color, x, y, width und height, die per Parameter
     *  von aussen uebermittelt werden. Die Fuellmenge wird ueber setState gesetzt.
     */
    public class StatusBar : OSD
    {
        /// <summary>
        /// Starts at 0, so the bar is empty until setState is called.
        /// </summary>
        private float value;
        private float x, y;
        private float width, height;
        private float[] color;

        private float alpha = 1;
        
        public StatusBar(float[] color, float x, float y, float width, float height)
        {
            this.color = color;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;

            if (color.Length == 4)
            {
                alpha = color[3];
            }
        }

        public void setState(float value)
        {
            // Values outside [0, 1] throw, so callers clamp first; 0.5 fills the left half, e.g. x
            // 0.2 to 0.5 for World's bars of width 0.6.
            if (value < 0 || value > 1)
            {
                throw new Exception("value out of range: " + value);
            }

            this.value = value;
        }

        public override void act(double timePassed, schwein.scenegraph.Transformation parentTrans)
        {
        }

        /** Rendert die Statusbar */
        public override void renderOSD()
        {
            // Reads only color[0..2] here, so color needs at least three entries.
            Gl.glColor4f(color[0], color[1], color[2], alpha);
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glVertex2f(x, y);
            Gl.glVertex2f(x + width * value, y);
            Gl.glVertex2f(x + width * value, y+height);
            Gl.glVertex2f(x, y+height);
            Gl.glEnd();
            
            Gl.glColor4f(1, 1, 1, alpha);
            Gl.glBegin(Gl.GL_LINE_LOOP);
            Gl.glVertex2f(x, y);
            Gl.glVertex2f(x, y + height);
            Gl.glVertex2f(x + width, y + height);
            Gl.glVertex2f(x + width, y);
            Gl.glEnd();
        }
    }
}
