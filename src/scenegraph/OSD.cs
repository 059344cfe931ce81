/*
 * Base class for screen overlays. render saves both matrices, sets up a 0..1 orthographic space
 * with lighting, texturing and depth test off and alpha blending on, and lets the subclass draw
 * through renderOSD while the shader program is switched off. Afterwards it restores the matrices
 * and the depth and lighting state.
 */
using Tao.OpenGl;
using Tao.DevIl;
namespace schwein.scenegraph

{
	public abstract class OSD:Knoten
	{
		public override void render() {
			// save current matricies
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPushMatrix();
			Gl.glLoadIdentity();
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glPushMatrix();
			Gl.glLoadIdentity();
			Glu.gluOrtho2D(0, 1, 0, 1);
			// disable anything we don't need right now
			Gl.glDisable(Gl.GL_LIGHTING);
			Gl.glDisable(Gl.GL_TEXTURE_2D);
			Gl.glDisable(Gl.GL_DEPTH_TEST);
			Gl.glEnable(Gl.GL_BLEND);
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			// Fragment kram
			int loc=Gl.glGetUniformLocation(Program.ps.getProgHandle(), "isTextured");
		    Gl.glUniform1i(loc, 0);
			// render OSD object
			Program.ps.deactivate();
			renderOSD();
			Program.ps.reactivate();
			// enable last states
			Gl.glDisable(Gl.GL_BLEND);
			Gl.glEnable(Gl.GL_LIGHTING);
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			// restore matricies
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glPopMatrix();
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPopMatrix();
		}

		public abstract void renderOSD();

        protected OSD()
        {
        }
		
	}
}
