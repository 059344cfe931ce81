/*
 * One triangle as three corners, each with separate indices into vertex, normal and
 * texture-coordinate lists; all start at 0.
 */
namespace schwein.scenegraph
{
    public class Triangle
    {
        public int[] vertexIndizes;
        public int[] normalIndizes;
        public int[] texCoordIndizes;

        public Triangle()
        {
            vertexIndizes = new int[3];
            normalIndizes = new int[3];
            texCoordIndizes = new int[3];
        }
    }
}
