// Stand-in for Tao.DevIl, which no package registry serves: only the members that src/ calls,
// each handed on to the system's DevIL (Debian's libdevil1c2: libIL.so.1, libILU.so.1,
// libILUT.so.1).
using System.Runtime.InteropServices;

namespace Tao.DevIl
{
    public static class Il
    {
        [DllImport("libIL.so.1")]
        public static extern void ilInit();

        [DllImport("libIL.so.1")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ilLoadImage(string fileName);
    }

    public static class Ilu
    {
        [DllImport("libILU.so.1")]
        public static extern void iluInit();
    }

    public static class Ilut
    {
        [DllImport("libILUT.so.1")]
        public static extern void ilutInit();

        [DllImport("libILUT.so.1")]
        public static extern int ilutGLBindTexImage();

        [DllImport("libILUT.so.1")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ilutGLBuildMipmaps();
    }
}
