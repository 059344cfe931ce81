/*
 * Render loop: each pass joins the thread given to setJoinThread, draws every registered node in
 * registration order and swaps the GLUT buffers, until RequestStop clears running. setJoinThread
 * must come before DoWork, since Join on a null thread throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tao.FreeGlut;

namespace schwein.scenegraph
{
    class Renderingthread
    {

        private Boolean running = true;
        private LinkedList<Knoten> knoten = new LinkedList<Knoten>();
        private Thread thread;

        public void DoWork()
        {
            while (running)
            {
                // Once the joined thread has finished, Join returns at once, so later passes do
                // not wait.
                thread.Join();
                foreach (Knoten k in knoten)
                {
                    k.render();
                }
                Glut.glutSwapBuffers();
            }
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

        public void setJoinThread(Thread t)
        {
            thread = t;
        }
    }
}
