/*
 * Physikthread keeps a list of root Knoten. On each DoWork call it has every one of them act with
 * the elapsed time and a fresh Transformation as parent, until RequestStop is called.
 */
using System;
using System.Collections.Generic;

namespace schwein.scenegraph
{
    class Physikthread
    {

        private bool running = true;
        private LinkedList<Knoten> knoten = new LinkedList<Knoten>();

        private System.Threading.Semaphore semaphore;

        private double timePassed;

        public void DoWork(double timePassed)
        {
            this.timePassed = timePassed;

            if (running)
            {
                // Iterating over a copy lets act register or unregister Knoten without breaking
                // the loop.
                Knoten[] knotenClone = new Knoten[knoten.Count];
                knoten.CopyTo(knotenClone, 0);
                foreach (Knoten k in knotenClone)
                {
                    k.act(timePassed, new Transformation());
                }
            }

        }

        public double getFramerate()
        {
            // Assumes milliseconds: a timePassed of 20 gives 50 frames per second.
            return 1000.0 / timePassed;
        }

        public void registerKnoten(Knoten k)
        {
            knoten.AddLast(k);
        }

        public void unregisterKnoten(Knoten k)
        {
            knoten.Remove(k);
        }

        public void RequestStop()
        {
            running = false;
        }

        public void setSemaphore(System.Threading.Semaphore s)
        {
            semaphore = s;
        }
    }
}
