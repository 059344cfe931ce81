using System;

namespace schwein.scenegraph
{
    public class Transformation
    {
        // 4x4-Matrix gemaess der OpenGL-Vorgaben
        private double[][] m;

        // 3x3-Matrix, die sich aus der 4x4-Matrix ergibt
        // (archiviert fuer die Transformation von Normalen)
        private double[][] n;

        /// <summary>
        /// Both jagged arrays are allocated before setIdentity fills them.
        /// </summary>
        public Transformation()
        {
            m = new double[4][];
            for (int i = 0; i < 4; i++)
            {
                m[i] = new double[4];
            }

            n = new double[3][];
            for (int i = 0; i < 3; i++)
            {
                n[i] = new double[3];
            }

            setIdentity();
        }

        /// <summary>
        /// Deep copy: later changes to either matrix leave the other untouched.
        /// </summary>
        public Transformation clone()
        {
            Transformation newT = new Transformation();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    newT.m[i][j] = m[i][j];

                    if (i < 3 && j < 3)
                    {
                        newT.n[i][j] = n[i][j];
                    }
                }
            }

            return newT;
        }

        public void setIdentity()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (i == j)
                    {
                        m[i][j] = 1.0;
                    }
                    else
                    {
                        m[i][j] = 0.0;
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (i == j)
                    {
                        n[i][j] = 1.0;
                    }
                    else
                    {
                        n[i][j] = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// Angle in radians; at pi/2 the point (0,1,0) maps to (0,0,1).
        /// </summary>
        public void setRotateX(double angle)
        {
            double sinA = Math.Sin(angle);
            double cosA = Math.Cos(angle);

            setIdentity();
            m[1][1] = cosA; m[1][2] = -sinA;
            m[2][1] = sinA; m[2][2] = cosA;

            n[1][1] = cosA; n[1][2] = -sinA;
            n[2][1] = sinA; n[2][2] = cosA;
        }

        /// <summary>
        /// At pi/2 the point (1,0,0) maps to (0,0,1).
        /// </summary>
        public void setRotateY(double angle)
        {
            double sinA = Math.Sin(angle);
            double cosA = Math.Cos(angle);

            setIdentity();
            m[0][0] = cosA; m[0][2] = -sinA;
            m[2][0] = sinA; m[2][2] = cosA;

            n[0][0] = cosA; n[0][2] = -sinA;
            n[2][0] = sinA; n[2][2] = cosA;
        }

        /// <summary>
        /// At pi/2 the point (1,0,0) maps to (0,1,0).
        /// </summary>
        public void setRotateZ(double angle)
        {
            double sinA = Math.Sin(angle);
            double cosA = Math.Cos(angle);

            setIdentity();
            m[0][0] = cosA; m[0][1] = -sinA;
            m[1][0] = sinA; m[1][1] = cosA;

            n[0][0] = cosA; n[0][1] = -sinA;
            n[1][0] = sinA; n[1][1] = cosA;
        }

        /// <summary>
        /// Discards any earlier content; n stays identity because a shift does not change
        /// directions.
        /// </summary>
        public void setTranslate(Vektor v)
        {
            setIdentity();
            m[0][3] = v.x;
            m[1][3] = v.y;
            m[2][3] = v.z;
        }

        public void setScale(double sx, double sy, double sz)
        {
            setIdentity();
            // n takes the same factors as m.
            m[0][0] = sx; n[0][0] = sx;
            m[1][1] = sy; n[1][1] = sy;
            m[2][2] = sz; n[2][2] = sz;
        }

        public void setScale(double s)
        {
            setScale(s, s, s);
        }

        /// <summary>
        /// Computes trans times this. Example: with this a translation by (0,2,0) and trans a scale
        /// by 2, the origin goes to (0,2,0) and then to (0,4,0).
        /// </summary>
        public void mult(Transformation trans)
        {
            // A separate product is needed because every entry reads a whole row and column of the
            // old matrix; writing in place would mix old and new values.
            Transformation product = new Transformation();

            // 4x4-Matrix
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    product.m[i][j] =
                        trans.m[i][0] * m[0][j] + trans.m[i][1] * m[1][j] +
                        trans.m[i][2] * m[2][j] + trans.m[i][3] * m[3][j];
                }
            }

            // 3x3-Matrix
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    product.n[i][j] =
                        trans.n[i][0] * n[0][j] + trans.n[i][1] * n[1][j] +
                        trans.n[i][2] * n[2][j];
                }
            }

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    m[i][j] = product.m[i][j];
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    n[i][j] = product.n[i][j];
                }
            }
        }

        /// <summary>
        /// dest must match source in length; each entry is replaced by a new Punkt.
        /// </summary>
        public void transformPoints(Punkt[] source, Punkt[] dest)
        {
            if (source.Length != dest.Length)
            {
                throw new ArgumentException("Ungueltige Array-Laengen");
            }
            int count = source.Length;
            for (int k = 0; k < count; k++)
            {
                dest[k] = new Punkt(
                    source[k].x * m[0][0] + source[k].y * m[0][1] + source[k].z * m[0][2] + source[k].w * m[0][3],
                    source[k].x * m[1][0] + source[k].y * m[1][1] + source[k].z * m[1][2] + source[k].w * m[1][3],
                    source[k].x * m[2][0] + source[k].y * m[2][1] + source[k].z * m[2][2] + source[k].w * m[2][3],
                    source[k].x * m[3][0] + source[k].y * m[3][1] + source[k].z * m[3][2] + source[k].w * m[3][3]);

                // homogene Koordinate normalisieren
                if (dest[k].w != 1.0)
                {
                    // A w of 0 gives infinite or NaN coordinates, since double division does not
                    // throw.
                    dest[k].x /= dest[k].w;
                    dest[k].y /= dest[k].w;
                    dest[k].z /= dest[k].w;
                    dest[k].w = 1.0;
                }
            }
        }

        public Punkt transformPoint(Punkt q)
        {
            Punkt point = new Punkt(
                   q.x * m[0][0] + q.y * m[0][1] + q.z * m[0][2] + q.w * m[0][3],
                   q.x * m[1][0] + q.y * m[1][1] + q.z * m[1][2] + q.w * m[1][3],
                   q.x * m[2][0] + q.y * m[2][1] + q.z * m[2][2] + q.w * m[2][3],
                   q.x * m[3][0] + q.y * m[3][1] + q.z * m[3][2] + q.w * m[3][3]);

            // homogene Koordinate normalisieren
            if (point.w != 1.0)
            {
                point.x /= point.w;
                point.y /= point.w;
                point.z /= point.w;
                point.w = 1.0;
            }
            return point;
        }

        /// <summary>
        /// The result is not renormalized, so scaling changes the normals' length.
        /// </summary>
        public void transformNormals(Vektor[] source, Vektor[] dest)
        {
            if (source.Length != dest.Length)
            {
                throw new ArgumentException("Ungueltige Array-Laengen");
            }
            int count = source.Length;
            for (int k = 0; k < count; k++)
            {
                dest[k] = new Vektor(
                    source[k].x * n[0][0] + source[k].y * n[0][1] + source[k].z * n[0][2],
                    source[k].x * n[1][0] + source[k].y * n[1][1] + source[k].z * n[1][2],
                    source[k].x * n[2][0] + source[k].y * n[2][1] + source[k].z * n[2][2]);
            }
        }

        /// <summary>
        /// Column-major order, the layout OpenGL matrix calls expect.
        /// </summary>
        public double[] toDoubleArray()
        {
            double[] matrix =
            {
                m[0][0], m[1][0], m[2][0], m[3][0],
                m[0][1], m[1][1], m[2][1], m[3][1],
                m[0][2], m[1][2], m[2][2], m[3][2],
                m[0][3], m[1][3], m[2][3], m[3][3],
            };
            return matrix;
        }

        /// <summary>
        /// Element-wise blend: f = 1 gives trans1, f = 0 gives trans2, and f = 0.25 gives a quarter
        /// of trans1 plus three quarters of trans2.
        /// </summary>
        public void interpolate(Transformation trans1, Transformation trans2, double f)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    m[i][j] =  trans1.m[i][j] * f + trans2.m[i][j] * (1 - f);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    n[i][j] = trans1.n[i][j] * f + trans2.n[i][j] * (1 - f);
                }
            }
        }
    }
}
