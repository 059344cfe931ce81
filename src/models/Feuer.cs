/*
 * Fire effect anchored at one point: each act emits particles at feuerdichte per second, carrying
 * the fractional remainder in feuerrest, with a random brightness boost and sideways spread. It
 * then lets the base particle system step the simulation, and now and then speeds up all particles
 * at once. The constructor also creates a spotlight at the same point, which takes one of the
 * eight GL light slots and is lit each frame through Light.doLight.
 */
namespace schwein.models {
    using Punkt = schwein.scenegraph.Punkt;
    using Transformation  = schwein.scenegraph.Transformation;
    using Vektor = schwein.scenegraph.Vektor;
    using Light = schwein.scenegraph.Light;
    
using System;
using schwein.scenegraph;

    class Feuer : Partikelsystem
    {
        private Punkt position;
        
        private float[] color = { 2, 1.2f, 0.2f, 0.4f };
        private float feuerdichte = 200;
        private double feuerrest = 0; // Bruchteil eines Partikels, der ins naechste Frame geht
        
        private Light light;

        private Random random = new Random();

        public Feuer(Punkt position) : this(new float[] { 2, 1, 0.4f, 0.2f }, 200, position)
        {
        }
        
        /// <summary>
        /// Throws from the Light constructor when all eight GL light slots are already taken.
        /// </summary>
        public Feuer(float[] color, float dichte, Punkt position) : base(0.003f, 20, 0.15f, 1.0f)
        {
            this.color = color;
            this.feuerdichte = dichte;
            this.position = position;
            
            // Light erzeugen:
            float[] ambient = {0.5f,0.5f,0.5f,1f}; // helles Kaltweiss
            float[] diffuse = {0.8f,0.85f,0.8f,1f};
            float[] specular = {1f,1f,0.8f,1f}; // spiegelnde Komponente: Lumineszent
            
            Vektor direction = new Vektor(0, 1, 0);
            
            light = new Light(ambient, diffuse, specular,
                                position, direction, // Punkt Position, Vektor direction
                                128, // float exponent
                                10, // cutoff
                                1, 0.5f, 0.1f );
        }
        
        public override void act(double timePassed, Transformation parentTrans)
        {
            // Emission scales with frame time: 200 per second over 16 ms gives 3.2, so 3 now and
            // 0.2 carried into the next frame.
            feuerrest += feuerdichte * timePassed/1000;
            int anz = (int) feuerrest;
            feuerrest -= anz;
            for (int i = 0; i < anz; i++)
            {
                Partikel p = new Partikel();
                // 0.4 * 3 * 1000 = 1200.
                p.lebensdauer = 0.4f*3 * 1000;
                p.masse = 1;
                // Copies the coordinates, so moving a particle does not move the emitter point the
                // light also holds.
                p.position = new Punkt(position.x, position.y, position.z);
                
                // The same offset in [0, 0.5) is added to red, green and blue; alpha stays as
                // given.
                float flackern = ((float)random.NextDouble()) * 0.5f;
                p.color = new float[] {color[0] + flackern, color[1] + flackern, color[2] + flackern, color[3]};
                // x and z lie in [-0.6, 0.6) and y is -1; after the factor 7 below, x and z lie in
                // [-4.2, 4.2) and y is -7.
                p.speed = new Vektor(random.NextDouble()*1.2 -0.6, -1, random.NextDouble()*1.2-0.6);
                
                p.speed.multToThis(7);
                
                addPartikel(p);
            }
            
            // Simulationsschritt
            base.act(timePassed, parentTrans);
            
            // des Feuer "hochfunkeln"
            if (random.NextDouble() < 0.5*timePassed/1000)
            {
                // With probability 0.5 * timePassed / 1000 per frame (0.008 at 16 ms, about once
                // every two seconds), every current particle gets 1.5 times its speed.
                foreach (Partikel p in this.partikel)
                {
                    p.speed.multToThis(1.5);
                }
            }
        }
    }
}
