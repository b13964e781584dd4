using System.Collections.Generic;
using System.IO;

namespace ExplodingSlimePainter
{
    class FileEx
    {
        /// <summary>
        /// File.ReadLines is lazy: the file is opened when enumeration starts, so errors surface
        /// during enumeration.
        /// </summary>
        public static IEnumerable<string> ReadAllLines( string Filename )
        {
            return File.ReadLines( Filename );
        }

        public static void WriteAllLines( string Filename, IEnumerable<string> Lines )
        {
            File.WriteAllLines( Filename, Lines );
        }
    }
}
