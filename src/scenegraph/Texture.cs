/*
 * Wraps an OpenGL texture id and caches loads by file name. Each name is loaded through DevIL,
 * bound as a GL texture and mipmapped only once, and later calls return the same object.
 */
using System.Collections.Generic;
using Tao.DevIl;

namespace schwein.scenegraph
{
    public class Texture
    {
        public int texIndex = -1;

        public Texture(int index)
        {
            texIndex = index;
        }

        /// <summary>
        /// Keyed by the exact string, so two spellings of one path load the file twice.
        /// </summary>
        private static SortedDictionary<string, Texture> filenamesLoaded = new SortedDictionary<string,Texture>();

        public static Texture load(string filename){
            Texture newTex;
            if (filenamesLoaded.ContainsKey(filename)) {
                filenamesLoaded.TryGetValue(filename, out newTex);
                return newTex;
            }
            Il.ilLoadImage(filename);
            int textureID = Tao.DevIl.Ilut.ilutGLBindTexImage();
            Tao.DevIl.Ilut.ilutGLBuildMipmaps();

            newTex = new Texture(textureID);
            filenamesLoaded[filename] = newTex;
            return newTex;
        }
    }
}
