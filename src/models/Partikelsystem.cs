using System;
using System.Collections.Generic;
using Tao.OpenGl;
using schwein.scenegraph;

namespace schwein.models
{
    /// <summary>
    /// Particle cloud held together by a pull toward its centre of mass and pushed apart by a
    /// pressure term; particles fade out and are removed at the end of their lifetime.
    /// </summary>
    public abstract class Partikelsystem : Knoten
    {
        protected class Partikel
        {
            private static int numPartikel=0;
            public int id;			//ids für die Partikel
            public float lebensdauer;	//Gesamtlebensdauer vom Partikel
            public float lived;		//wie lange lebt das Partikel schon?
            public float masse;		//Masse vom Partikel
            public Punkt position;	//wo isser
            public Vektor speed;	//wie schnell isser
            public float[] color;	//welche Farbe haben die
            public Partikel()
            {
                id = numPartikel++;	//ids für alle....
            }

            /// <summary>
            /// Compares against the other object's hash code, which for a Partikel is its id.
            /// </summary>
            public override bool Equals(Object obj)
            {
                return (this.id == obj.GetHashCode());
            }

            public override int GetHashCode()
            {
                return (id);
            }

        };

        private float druck = 0;		//Luftdruck im Partikelsystem
        private float masse;	//Partikelsystemmasse
        private float timepassed = 0;	//Zeit im Partikelsystem....

        protected float gravitation = 1;	//Gravitationskonstante
        protected float dichte = 0.1f;		//mittlere Dichte im Partikelsystem
        private float widerstand = 0.1f;	//sorgt für Abbremsung im Partikelsystem

        protected float radius = 1;	//Systemausmasse, für alle Partikel genutzt fürs Zeichnen

        protected LinkedList<Partikel> partikel = new LinkedList<Partikel>();

        private Punkt centerOfMass = new Punkt();

        protected Partikelsystem(float gravitation, float dichte, float widerstand, float radius)
        {
            this.gravitation = gravitation;
            this.dichte = dichte;
            this.widerstand = widerstand;
            this.radius = radius;
        }

        //Aktualisieren des Systems
        public override void act(double timePassed, Transformation parentTrans)
        {
            //Listen nur zur zwischenspeicherung...
            LinkedList<Partikel> partikelTot = new LinkedList<Partikel>();
            // Dead particles are collected first and removed afterwards, because removing from the
            // list while iterating it would throw.
            foreach (Partikel p in partikel)
            {
                //Sterben Partikel?
                if (p.lived > p.lebensdauer)
                {
                    partikelTot.AddLast(p);
                }
            }
            foreach (Partikel p in partikelTot)
            {
                //radikales töten :P
                partikel.Remove(p);
            }
           
            // Times are in milliseconds; speeds below are scaled by timePassed/1000, so they are
            // per second.
            timepassed += (float)timePassed;	//Zeit im Partikelsystem

            masse = 0;	//hab noch keine Masse... :(

            centerOfMass.x = 0;
            centerOfMass.y = 0;
            centerOfMass.z = 0;

            //pre-lloop für berechnung vom Druck

            float distance = 0;
            foreach (Partikel p in partikel)
            {
                //für centerOfMass
                centerOfMass.x = centerOfMass.x + p.position.x * p.masse;
                centerOfMass.y = centerOfMass.y + p.position.y * p.masse;
                centerOfMass.z = centerOfMass.z + p.position.z * p.masse;

                //Masse aktualisieren
                masse = masse + p.masse;
            }

            //centerOfMass normalisieren
            centerOfMass.x /= masse;
            centerOfMass.y /= masse;
            centerOfMass.z /= masse;

            //für Druckberechnung: massegewichtete Abstände zum fertigen Schwerpunkt
            foreach (Partikel p in partikel)
            {
                distance = distance + (float)Math.Sqrt(
                    Math.Pow(p.position.x - centerOfMass.x, 2) +
                    Math.Pow(p.position.y - centerOfMass.y, 2) +
                    Math.Pow(p.position.z - centerOfMass.z, 2)) * p.masse;
            }

            //für Druckberechnung
            if (distance > 0) druck = 1 / distance;



            //eigtl force-Vektoren (doch nur Beschleunigungsvektoren, m wird ignoriert)
            Vektor forceG = new Vektor();//Anziehungskraft
            Vektor forceD = new Vektor();//Abstoßung
            Vektor distanceVect = new Vektor();//Richtung zum Mittelpunkt bei G, bei D entgegengesetzter Richtung
            float d = 0;
            float lifed;

            //Vektoren neu berechnen, dann aufaddieren
            foreach (Partikel p in partikel)
            {
                // lifed goes from 1 for a new particle to 0 at the end of its life, so the pull
                // 1-lifed grows with age.
                lifed = (p.lebensdauer - p.lived) / p.lebensdauer;


                d = (float)Math.Sqrt(
                    Math.Pow(p.position.x - centerOfMass.x, 2) +
                    Math.Pow(p.position.y - centerOfMass.y, 2) +
                    Math.Pow(p.position.z - centerOfMass.z, 2));
                //distanceVect von partikel zu systemcenter (a)...
                distanceVect.x = (-p.position.x + centerOfMass.x);
                distanceVect.y = (-p.position.y + centerOfMass.y);
                distanceVect.z = (-p.position.z + centerOfMass.z);
                //... und noch der zum Partikel (b)
                forceD.x = -distanceVect.x;
                forceD.y = -distanceVect.y;
                forceD.z = -distanceVect.z;

                // A particle exactly at the centre would divide by zero, so it gets no pull or
                // push, only the brake.
                if (d != 0)
                {
                    //... a wird noch vektormäßig mit Anziehungskraft versehen
                    distanceVect.multToThis((masse + p.masse) *
                        gravitation * (1 - lifed) / d);
                    //... b aber mit Druck * Dichte / d^2
                    forceD.multToThis((druck * dichte) / d / d);
                    p.speed.addToThis(distanceVect);	//... a kommt also zu speed
                    p.speed.addToThis(forceD);			//... b auch
                }

                //Auf jedenfall kommt noch die Bremse in die Speeds
                p.speed.multToThis(1 - widerstand * timePassed / 1000);

                //Speeds ergeben Positionsverschiebungen...
                p.position.x = p.position.x + (p.speed.x * timePassed / 1000);
                p.position.y = p.position.y + (p.speed.y * timePassed / 1000);
                p.position.z = p.position.z + (p.speed.z * timePassed / 1000);

                //wird ja jetzt auch älter
                p.lived = p.lived + (float)timePassed;
            }
        }

        protected void addPartikel(Partikel p)
        {
            partikel.AddLast(p);
        }

        public override void render()
        {
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glDisable(Gl.GL_LIGHTING);
            Gl.glDepthMask(false);
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glEnable(Gl.GL_POINT_SMOOTH);

            // Point size is scaled by 1/(1 + d + d^2) of the eye distance d.
            float[] constant_linear_quadratic = { 1, 1, 1 };

            Gl.glPointParameterfv(Gl.GL_POINT_DISTANCE_ATTENUATION, constant_linear_quadratic);
            //Shader aus
            Program.ps.deactivate();

            // Smallest point size grows with the window height. With radius 1 and a 600 px window
            // this is 15.
            Gl.glPointParameterf(Gl.GL_POINT_SIZE_MIN, radius * Program.height / 40);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();

            // y-Achse spiegeln
            Gl.glScaled(1, -1, 1);

            Gl.glBegin(Gl.GL_POINTS);

            //durch alle Partikel durch
            foreach (Partikel p in partikel)
            {
                float lifed = (p.lebensdauer - p.lived) / p.lebensdauer;
                // Colour and alpha fade linearly with the remaining life.
                Gl.glColor4f(p.color[0] * lifed, p.color[1] * lifed, p.color[2] * lifed, p.color[3] * lifed);
                Gl.glVertex3fv(p.position.fa());
            }

            Gl.glEnd();

            Gl.glPopMatrix();

            Gl.glDisable(Gl.GL_POINT_SMOOTH);
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glDepthMask(true);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
        }

    }
}
