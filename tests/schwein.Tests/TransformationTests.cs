/*
 * Checks Transformation's composition order, deep clone, rotation sign, normal and point
 * transforms, and its column-major export.
 */
using System;
using Xunit;
using schwein.scenegraph;

namespace schwein.Tests
{
    public class TransformationTests
    {
        private static void Near(double x, double y, double z, Punkt p)
        {
            Assert.Equal(x, p.x, 9);
            Assert.Equal(y, p.y, 9);
            Assert.Equal(z, p.z, 9);
        }

        [Fact]
        public void MultAppliesTheArgumentAfterThis()
        {
            Transformation t = new Transformation(), r = new Transformation();
            t.setTranslate(new Vektor(1, 0, 0));
            r.setRotateZ(Math.PI / 2);
            Transformation translateFirst = t.clone();
            translateFirst.mult(r);
            // Translating the origin to (1,0,0) and then rotating it by 90° about z gives (0,1,0),
            // so mult applies its argument second.
            Near(0, 1, 0, translateFirst.transformPoint(new Punkt()));
            r.mult(t);
            Near(1, 0, 0, r.transformPoint(new Punkt()));
            // clone is deep: the products above left t as it was.
            Near(1, 0, 0, t.transformPoint(new Punkt()));

            Transformation y = new Transformation();
            y.setRotateY(Math.PI / 2);
            // This rotation about y takes +x to +z.
            Near(0, 0, 1, y.transformPoint(new Punkt(1, 0, 0)));
        }

        [Fact]
        public void NormalsIgnoreTranslationAndPointsDivideByW()
        {
            Transformation t = new Transformation(), s = new Transformation();
            t.setTranslate(new Vektor(5, 6, 7));
            s.setScale(2, 3, 4);
            t.mult(s);
            Vektor[] normals = { null };
            t.transformNormals(new[] { new Vektor(1, 1, 1) }, normals);
            // Normals take only the scale: (1,1,1) becomes (2,3,4), with no translation and no
            // normalising.
            Assert.Equal(new[] { 2.0, 3, 4 }, new[] { normals[0].x, normals[0].y, normals[0].z });

            Punkt[] points = { null };
            t.transformPoints(new[] { new Punkt(1, 1, 1, 2) }, points);
            // (1,1,1,2) translates with w to (11,13,15,2), scales to (22,39,60,2), and dividing by
            // w gives (11,19.5,30).
            Near(11, 19.5, 30, points[0]);
            // Input and output arrays of unequal length are rejected.
            Assert.Throws<ArgumentException>(() => t.transformPoints(new Punkt[1], new Punkt[2]));

            double[] gl = t.toDoubleArray();
            Assert.Equal(new[] { 2.0, 0, 0, 0 }, new[] { gl[0], gl[1], gl[2], gl[3] });
            // Column-major as OpenGL expects: the scale sits at gl[0], and the translation, scaled
            // by the later scale, becomes 5·2, 6·3, 7·4.
            Assert.Equal(new[] { 10.0, 18, 28, 1 }, new[] { gl[12], gl[13], gl[14], gl[15] });
        }
    }
}
