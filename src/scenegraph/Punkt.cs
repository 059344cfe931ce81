/*
 * Point in homogeneous coordinates; w defaults to 1, so Transformation applies translations to it
 * and divides by w whenever w ends up other than 1.
 */
namespace schwein.scenegraph
{
    public class Punkt
    {
        public double x, y, z, w;

        public Punkt()
        {
            x = y = z = 0.0;
            w = 1.0;
        }

        public Punkt(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = 1.0;
        }

        public Punkt(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Drops w without dividing by it, so it suits points whose w is 1.
        /// </summary>
        public float[] fa()
        {
            float[] r = new float[3];
            r[0] = (float)this.x;
            r[1] = (float)this.y;
            r[2] = (float)this.z;
            return r;
        }
    }
}
