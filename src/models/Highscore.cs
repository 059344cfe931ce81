/*
 * Keeps a ten-entry score table read from highscore.txt at construction. It is held in two
 * parallel arrays sorted from best at index 0 to worst at index 9. update inserts a new score by
 * putting it in the last slot and shifting it upward, then rewrites the whole file in the same
 * "score name" line format the constructor reads. renderOSD draws the table with scores
 * right-aligned to the left of a vertical line and names to its right.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;

namespace schwein.models
{
    public class Highscore : OSD
    {
        /// <summary>
        /// Slots past the last line read keep 0 and a null name.
        /// </summary>
        private int[] punkte = new int[10];
        private String[] name = new String[10];

        public Highscore()
        {
            // StreamReader throws if the file does not exist.
            TextReader stream = new StreamReader("highscore.txt");
            String zeile = "";
            int i = 0;

            //zeile enthaelt jeden Durchlauf eine Zeile der txt-datei
            //solange bis keine Zeile mehr kommt
            while ((i < 10) && ((zeile = stream.ReadLine()) != null))
            {
                //splitten
                Regex regex = new Regex(" +");
                // Each line is a score, spaces, then the name, which may hold spaces itself. A line
                // with no space throws.
                String[] splits = regex.Split(zeile, 2);
                // Int32.Parse throws on a non-numeric score.
                punkte[i] = Int32.Parse(splits[0]);
                name[i] = splits[1];

                i++;
            }
            stream.Close();
        }

        public override void act(double timePassed, Transformation parentTrans)
        {
        }

        public bool isHighscore(int punkt)
        {
            // Strictly greater: a score equal to the tenth entry does not qualify.
            if (punkt > punkte[9])
            {
                return true;
            }
            return false;
        }

        public void update(int punkt, String nam)
        {
            if (punkt > punkte[9])
            {
                punkte[9] = punkt;
                name[9] = nam;
            }

            // Example: with 100 and 80 on top and 90 placed in slot 9, each lower entry moves down
            // one slot until 100 stops it, leaving 90 in slot 1. A score that does not qualify
            // changes nothing here, but the file is still rewritten.
            for (int i = 8; i >= 0; i--)
            {
                if (punkt > punkte[i])
                {
                    punkte[i + 1] = punkte[i];
                    name[i + 1] = name[i];
                    punkte[i] = punkt;
                    name[i] = nam;
                }
            }
            save();
        }

        private void save()
        {
            TextWriter stream = new StreamWriter("highscore.txt");

            for (int i = 0; i < 10; i++)
            {
                stream.WriteLine(punkte[i] + " " + name[i]);
            }

            stream.Close();
        }

        public override void renderOSD()
        {
            for (int i = 0; i < 10; i++)
            {
                string s = "" + punkte[i] + " Punkte";
                IntPtr font = Glut.GLUT_BITMAP_HELVETICA_18;
                // The pixel width divided by Program.width is subtracted from 0.45, so each score
                // string ends at 0.45.
                float length = Glut.glutBitmapLength(font, s) / (float)Program.width;
                float w = 0.45f - length;
                // Rows step down by 0.05 from 0.8, so the tenth row sits at 0.35.
                float h = 0.8f - i*0.05f;
                Gl.glColor4f(1f, 1f, 1f, 1f);
                Gl.glRasterPos2f(w, h);
                Glut.glutBitmapString(font, s);
                Gl.glRasterPos2f(0.55f, h);
                Glut.glutBitmapString(font, name[i]);
            }
            Gl.glColor4f(1f, 1f, 1f, 0.8f);
            // A loop of just two vertices draws one vertical line at x 0.5 between the scores and
            // the names.
            Gl.glBegin(Gl.GL_LINE_LOOP);
            Gl.glVertex2f(0.5f, 0.85f);
            Gl.glVertex2f(0.5f, 0.3f);
            Gl.glEnd();
        }
    }
}
