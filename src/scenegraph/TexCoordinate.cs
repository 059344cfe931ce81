/*
 * Texture coordinate with an optional third component, which the two-argument constructor sets to
 * 0.
 */
namespace schwein.scenegraph
{
    public class TexCoordinate
    {
        public double s, t, v;

        public TexCoordinate() { s = t = v = 0; }
        public TexCoordinate(double s, double t, double v) { this.s = s; this.v = v; this.t = t; }
        public TexCoordinate(double s, double t) { this.s = s; this.t = t; this.v = 0; }
    }
}
