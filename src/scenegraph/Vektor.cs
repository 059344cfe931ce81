/*
 * Three-component direction vector with no w, which Transformation turns through its normal
 * matrix. mult and add return new vectors and leave this one unchanged, while multToThis and
 * addToThis change it in place; normalize also works in place.
 */
using System;

namespace schwein.scenegraph
{
    public class Vektor
    {
        public double x, y, z;

        public Vektor()
        {
            x = y = z = 0.0;
        }

        public Vektor(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void normalize()
        {
            double l = length();
            // A zero vector is left as it is instead of becoming NaN.
            if (l != 0.0)
            {
                x /= l;
                y /= l;
                z /= l;
            }
        }

        /// <summary>
        /// Single-precision copy for float-based APIs.
        /// </summary>
        public float[] fa()
        {
            float[] r = new float[3];
            r[0] = (float)this.x;
            r[1] = (float)this.y;
            r[2] = (float)this.z;
            return r;
        }

        public Vektor mult(double factor)
        {
            return new Vektor(this.x * factor, this.y * factor, this.z * factor);
        }

        public Vektor add(Vektor vektor)
        {
            return new Vektor(this.x + vektor.x, this.y + vektor.y, this.z + vektor.z);
        }

        public void multToThis(double factor)
        {
            this.x *= factor;
            this.y *= factor;
            this.z *= factor;
        }

        public void addToThis(Vektor vektor)
        {
            this.x += vektor.x;
            this.y += vektor.y;
            this.z += vektor.z;
        }

        public double length()
        {
            return Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z);
        }
    }
}
