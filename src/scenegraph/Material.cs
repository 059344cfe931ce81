/*
 * Holds a surface's lighting colors as four-float RGBA arrays, its shininess, and an optional
 * texture and normal map. The default is a reddish material with white specular, no emission and
 * both texture fields null.
 */
namespace schwein.scenegraph
{
    public class Material
    {
        public string name;
        public float[] ambientColor;
        public float[] diffuseColor;
        public float[] specularColor;
        public float[] emissiveColor;
        public float shininess;
        public Texture texture;
        public Texture normalMap;

        public Material()
        {
            name = "default";
            ambientColor = new float[]{0.3f, 0.1f, 0.1f, 1};
            diffuseColor = new float[]{1, 0.5f, 0.5f, 1};
            specularColor = new float[]{1, 1, 1, 1};
            emissiveColor = new float[]{0, 0, 0, 1};
            shininess = 0;
            texture = null;
        }
    }
}
