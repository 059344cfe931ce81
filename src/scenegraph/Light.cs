/*
 * Wraps one of the eight fixed-function OpenGL lights as a scene node. The constructor claims the
 * first free slot in the static glLightUsed table and joins the static lights list. doLight calls
 * act on every listed light each frame; act transforms position and direction by the node and
 * parent transformation and uploads all parameters. destroy frees the slot and leaves the list,
 * and render draws a marker at the last transformed position.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;

namespace schwein.scenegraph
{
    public class Light : Knoten
    {
        private float[] ambient;
        private float[] diffuse;
        private float[] specular;
        private Punkt position;
        private Punkt trans_position;
        private Vektor direction;
        private float exponent;
        private Vektor trans_direction;

        private float cutoff;
        private float constant;
        private float linear;
        private float quadr;
        
        /**
         * Liste der gl-LightNumbers. Diese Liste muss sich evtl. an die OpenGl-Implementation anpassen.
         */
        private static int[] glLightNumbers = { Gl.GL_LIGHT0, Gl.GL_LIGHT1, Gl.GL_LIGHT2, Gl.GL_LIGHT3, 
                                                Gl.GL_LIGHT4, Gl.GL_LIGHT5, Gl.GL_LIGHT6, Gl.GL_LIGHT7 };
        /// <summary>
        /// Shared by all instances; slot i is in use while a live Light holds glLightNumber i.
        /// </summary>
        private static bool[] glLightUsed = new bool[8];

        private static LinkedList<Light> lights = new LinkedList<Light>();
                                            
        /// <summary>
        /// Index into glLightNumbers, not the GL enum itself; stays -1 only if the constructor
        /// throws.
        /// </summary>
        private int glLightNumber = -1;
        
        public Light(float[] ambient, float[] diffuse, float[] specular, 
                 Punkt position, Vektor direction, float exponent, float cutoff,
                 float constant, float linear, float quadr)
        {
            this.ambient = ambient;
            this.diffuse = diffuse;
            this.specular= specular;
            
            this.position = position;
            this.direction = direction;
            this.exponent= exponent;
            
            this.cutoff = cutoff;
            this.constant = constant;
            this.linear = linear;
            this.quadr = quadr;
            
            // Search for free glLightNumber
            for(int i = 0; i < 8; i++)
            {
                if(!glLightUsed[i])
                {
                    glLightNumber = i;
                    glLightUsed[i] = true;
                    break;
                }
            }
            // A ninth light with all eight slots taken throws here before AddLast, so it never
            // joins the list and claims no slot.
            if(glLightNumber == -1) {
              throw new Exception("Too many lights");
            }
            
            lights.AddLast(this);
        }
        
        /** statische Methode, setzt alle Lichtquellen */
        public static void doLight(double timePassed, Transformation trans)
        {
            foreach(Light light in lights)
            {
                light.act(timePassed, trans);
            }
        }
        
        public override void act(double timePassed, Transformation parentTrans)
        {
            // Cloned so that mult, which writes into final_trans, leaves the node's own trans
            // unchanged.
            final_trans = trans.clone();
            final_trans.mult(parentTrans);
            Punkt[] origTrans = {position};
            Punkt[] resTrans  = {null};
            final_trans.transformPoints(origTrans, resTrans);
            trans_position = resTrans[0];
            
            Vektor[] origDir  = {direction};
            Vektor[] resDir  = {null};
            final_trans.transformNormals(origDir, resDir);
            trans_direction = resDir[0];
            
            // w = 1: the light is positional and not directional.
            float[] lightPosition = {(float)trans_position.x, (float)trans_position.y, (float)trans_position.z, 1f };
            float[] lightDirection = {(float)trans_direction.x, (float)trans_direction.y, (float)trans_direction.z };

            // OpenGL also multiplies GL_POSITION and GL_SPOT_DIRECTION by the modelview matrix
            // current at these calls, so the caller's matrix state adds to final_trans.
            int lightNum = glLightNumbers[glLightNumber];

            Gl.glEnable(lightNum); // Licht aktivieren
            Gl.glLightfv(lightNum, Gl.GL_AMBIENT, ambient); // Ambiente Komponente
            Gl.glLightfv(lightNum, Gl.GL_DIFFUSE, diffuse); // Diffuse Komponente
            Gl.glLightfv(lightNum, Gl.GL_SPECULAR, specular); // Spekulare Komponente
            Gl.glLightfv(lightNum,Gl.GL_POSITION, lightPosition);// Position des Lichtes
            Gl.glLightfv(lightNum, Gl.GL_SPOT_DIRECTION, lightDirection);// Richtung des Lichtes
            
            // OpenGL accepts a spot exponent in [0, 128] and a cutoff in [0, 90] or exactly 180
            // for no spot, so Feuer's 128 and 10 give the most concentrated beam in a 10 degree
            // cone.
            Gl.glLightf(lightNum, Gl.GL_SPOT_EXPONENT, exponent);
            Gl.glLightf(lightNum, Gl.GL_SPOT_CUTOFF, cutoff);
            Gl.glLightf(lightNum, Gl.GL_CONSTANT_ATTENUATION, constant);
            Gl.glLightf(lightNum, Gl.GL_LINEAR_ATTENUATION, linear);
            Gl.glLightf(lightNum, Gl.GL_QUADRATIC_ATTENUATION, quadr);
        }
        
        /// <summary>
        /// The GL light is switched off at once and doLight no longer reaches it; a later
        /// constructor can reuse the freed slot.
        /// </summary>
        public void destroy()
        {
            Gl.glDisable(glLightNumbers[glLightNumber]);
            glLightUsed[glLightNumber] = false;
            lights.Remove(this);
        }
        
        /// <summary>
        /// Draws a yellow sphere of radius 0.5; trans_position is set only by act, so act must have
        /// run first.
        /// </summary>
        public override void render()
        {
            Gl.glPushMatrix();
            Gl.glColor3d(1, 1, 0);
            Gl.glTranslated(-trans_position.x, -trans_position.y, trans_position.z);
            Tao.FreeGlut.Glut.glutSolidSphere(0.5, 32, 32);
            Gl.glTranslated(trans_position.x,  trans_position.y, -trans_position.z);
            Gl.glPopMatrix();
        } 
    }
}
