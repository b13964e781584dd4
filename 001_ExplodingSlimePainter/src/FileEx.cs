using System.Collections.Generic;
using System.IO;

namespace ExplodingSlimePainter
{
    class FileEx
    {
        /// <summary>
        /// Reads every line at once and closes the file, so the same file can be written next.
        /// </summary>
        public static IEnumerable<string> ReadAllLines( string Filename )
        {
            return File.ReadAllLines( Filename );
        }

        public static void WriteAllLines( string Filename, IEnumerable<string> Lines )
        {
            File.WriteAllLines( Filename, Lines );
        }
    }
}
