/*
 * Group node of the scene graph: act combines its own matrix with the parent's and hands the
 * result to every child, and render draws the children in the order they were appended.
 */
using System.Collections.Generic;

namespace schwein.scenegraph
{
    public class Verzweigung : Knoten
    {
        private LinkedList<Knoten> children;

        public Verzweigung()
        {
            children = new LinkedList<Knoten>();
        }

        public override void act(double timePassed, Transformation parentTrans)
        {
            // Kombination mit Vaterknoten ausrechnen
            trans.mult(parentTrans);

            // trans holds the product afterwards, so every act call multiplies parentTrans in
            // again.
            foreach (Knoten k in children)
            {
                k.act(timePassed, trans);
            }
        }

        public override void render()
        {
            foreach (Knoten k in children)
            {
               k.render();
            }
        }

        public void append(Knoten k)
        {
            children.AddLast(k);
        }

        public void remove(Knoten k)
        {
            // Removes the first occurrence; a node not in the list is ignored.
            children.Remove(k);
        }
    }
}
