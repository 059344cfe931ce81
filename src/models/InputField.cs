/*
 * Collects a player name of at most 15 upper-case characters on a small on-screen pane. accept
 * then stores it, together with the current points, in the highscore list and stops the game.
 * keyStroke and backspace edit the text, activate clears it and shows the pane, and renderOSD
 * draws the pane only while it is active.
 */
using System;
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;

namespace schwein.models {
  public class InputField : OSD {
    bool active = false;
    String text = "";
    
    public void keyStroke(Char code) {
      // Keys beyond the 15th character are dropped silently.
      if(text.Length < 15)
        text += Char.ToUpper(code);
    }
    
    public void backspace() {
      // Backspace on an empty name does nothing.
      if(text.Length > 0)
        text = text.Substring(0, text.Length - 1);
    }
    
    public void activate() {
      text = "";
      active = true;
    }
    
    public bool isActive() {
      return active;
    }

    /// <summary>
    /// Hides the pane, records the current points under the typed name and stops the game.
    /// </summary>
    public void accept() {
      active = false;
      World.status.highscore.update(World.status.getPoints(), text);
      World.status.setRunning(false);
    }
    public String getText() {
      return text;
    }
    
    public override void renderOSD() { //show endgame-display
      if(active) {
          Gl.glColor4f(0.5f,0f,0f, 0.8f);
        //draw the pane
        Gl.glBegin(Gl.GL_POLYGON);
          Gl.glVertex2f(0.4f,0.45f);
          Gl.glVertex2f(0.6f,0.45f);
          Gl.glVertex2f(0.6f,0.55f);
          Gl.glVertex2f(0.4f,0.55f);
        Gl.glEnd();

        
        //write the text
        IntPtr helvetica = Glut.GLUT_BITMAP_HELVETICA_18;
        
        Gl.glColor3f(1,1,1);

        // The pixel width of the string divided by the window width gives its share of the screen.
        // For example, 160 px in an 800 px window is 0.2, so it starts at x 0.4 to sit centred.
        float length =  Glut.glutBitmapLength(helvetica, "Name eingeben")/(float)Program.width;
        Gl.glRasterPos2f(0.5f-length/2,0.5f+20f/(Program.height));
        Glut.glutBitmapString(helvetica, "Name eingeben");

        length =  Glut.glutBitmapLength(helvetica, text)/(float)Program.width;
        // The name sits 20 pixels below the centre and the prompt 20 pixels above it.
        Gl.glRasterPos2f(0.5f-length/2,0.5f-20f/(Program.height));
        Glut.glutBitmapString(helvetica, text);

        
        // The border reuses the white set for the text, since the GL colour stays in effect.
        Gl.glBegin(Gl.GL_LINE_LOOP);
          Gl.glVertex2f(0.4f,0.45f);
          Gl.glVertex2f(0.6f,0.45f);
          Gl.glVertex2f(0.6f,0.55f);
          Gl.glVertex2f(0.4f,0.55f);
        Gl.glEnd();
      }
    }

    /// <summary>
    /// Nothing here animates, so act is empty.
    /// </summary>
    public override void act(double timePassed, //time since last frame
                             Transformation parentTrans) { //the parentTransformation
    }
  }
}
