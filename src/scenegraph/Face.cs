/*
 * Groups triangles that share one material index under a name; the default constructor starts with
 * index -1 and an empty list.
 */
using System.Collections.Generic;

namespace schwein.scenegraph
{
    public class Face
    {
        public int materialIndex;
        public string name;
        public LinkedList<Triangle> triangles;

        public Face()
        {
            materialIndex = -1;
            triangles = new LinkedList<Triangle>();
        }

        public Face(int materialIndex, LinkedList<Triangle> triangles)
        {
            this.materialIndex = materialIndex;
            // The list is kept by reference, so addTriangle also appends to the caller's list.
            this.triangles = triangles;
        }

        public void addTriangle(Triangle t)
        {
            triangles.AddLast(t);
        }
    }
}
