/*
 * Draws one menu entry as a translucent red box with its label centred in white, and draws it
 * brighter when active. A selection is forwarded to every listener added to the entry, in the
 * order the listeners were added.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using Tao.FreeGlut;

namespace schwein.models
{
	public class MenuEntry
	{
		private bool active;
		private string label;
        LinkedList<ItemListener> listener = new LinkedList<ItemListener>();

		public MenuEntry(string label)
		{
			this.label = label;
		}

		public void render(float x, float y, float width, float height)
		{
			if(active)
				Gl.glColor4f(0.5f, 0f,0f, 0.8f);
			else
				Gl.glColor4f(0.5f, 0f, 0f, 0.3f);
			
			Gl.glBegin(Gl.GL_POLYGON);
			Gl.glVertex2f(x, y);
			Gl.glVertex2f(x+width, y);
			Gl.glVertex2f(x+width, y+height);
			Gl.glVertex2f(x, y+height);
			Gl.glEnd();

			if(active)
				Gl.glColor4f(1f,1f,1f, 0.8f);
			else
				Gl.glColor4f(1f,1f,1f, 0.3f);

			IntPtr font = Glut.GLUT_BITMAP_HELVETICA_18;
			// Label width in pixels over Program.width gives its share of the 0..1 overlay; for
			// example, 160 pixels over 800 is 0.2, which centres the label at x + 0.1 in a box 0.4
			// wide.
			float fontwidth = (float)Glut.glutBitmapLength(font, label) / Program.width;
			// The 18 matches the pixel height of the 18-point bitmap font used here.
			float fontheight = 18.0f / Program.height;
			Gl.glRasterPos2f(x+(width-fontwidth)/2, y+(height-fontheight)/2);
			Glut.glutBitmapString(font, label);

			// Only the active entry gets an outline, drawn in the current label colour.
			if(active){
				Gl.glBegin(Gl.GL_LINE_LOOP);
				Gl.glVertex2f(x, y);
				Gl.glVertex2f(x+width, y);
				Gl.glVertex2f(x+width, y+height);
				Gl.glVertex2f(x, y+height);
				Gl.glEnd();
			}
		}

		public void activate()
		{
			active = true;
		}

		public void deactivate()
		{
			active = false;
		}

		public void select()
		{
            foreach (ItemListener i in listener)
			{
                i.select();
			}
		}

		public void addItemListener(ItemListener il)
		{
            listener.AddLast(il);
		}

		public void setLabel(string label)
		{
            this.label = label;
		}


	}
}
