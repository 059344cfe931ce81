using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace schwein.scenegraph
{
    public class Util
    {
        /// <summary>
        /// 3601 entries, one per tenth of a degree from 0 to 360 inclusive; init() must run before
        /// sin() is used.
        /// </summary>
        private static double[] sinus = new double[3601];

        public static void init()
        {
            for(int a=0; a<=3600; a++)
            {
                sinus[a] = Math.Sin(2*Math.PI * a/3600.0);
            }
        }

        /**
         * Liefert ein Array von Elementen, die in der Liste enthalten sind
         */
        public static T[] getArrayFromLinkedList<T>(LinkedList<T> list)
        {
            int size = list.Count;
            T[] res = new T[size];
            list.CopyTo(res, 0);
            return res;
        }

        /**
         * NumberFormatInfo, bei der - unabhaengig von der aktuell gesetzten Spracheinstellung -
         * der Dezimalpunkt auf '.' gesetzt ist.
         */
        public static NumberFormatInfo ni()
        {
            CultureInfo ci = CultureInfo.InstalledUICulture;
            // Cloned because the culture's own NumberFormat may be read-only.
            NumberFormatInfo ni = (NumberFormatInfo)ci.NumberFormat.Clone();
            ni.NumberDecimalSeparator = ".";
            return ni;
        }
        
        public static double sin(double angle)
        {
            // eventuelle Vielfache von 2*PI abziehen
            while(angle < 0)  { angle += 2*Math.PI; }
            // Afterwards angle is in 0..2π, and 2π gives index 3600, the last valid entry.
            while(angle > 2*Math.PI)  { angle -= 2*Math.PI; }
            
            
            int arrayIndex = (int) (((angle)/(2*Math.PI)) * 3600);
            
            return sinus[arrayIndex];
        }


        public static string[] readShaderSource(string filename)
        {
            // The whole file becomes one source string.
            using (TextReader reader = new StreamReader(filename))
                return new string[] {reader.ReadToEnd()};
        }
    }
}
