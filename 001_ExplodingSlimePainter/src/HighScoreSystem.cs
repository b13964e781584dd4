/*
 * Keeps a static, descending list of up to MaxEntries scores. LoadHighScores reads them from
 * scores.txt, one integer per line, and InsertScore writes them back after each accepted insert.
 * If loading throws, a fixed default table is added instead. Errors while saving are swallowed.
 * InsertScore returns the new entry's index, or -1 when the score does not place.
 */
#region using statements

using System;
using System.Collections.Generic;

#endregion

namespace ExplodingSlimePainter
{
    public class HighScoreSystem
    {
        public static List<int> HighScores = new List<int>();
        private static int MaxEntries = 10;
        /// <summary>
        /// -1 means no row of the table should be flagged as new.
        /// </summary>
        public static int HighScoreJustScoredIndex = -1;

        public static void LoadHighScores()
        {
            try
            {
                IEnumerable<string> lines = FileEx.ReadAllLines( "scores.txt" );
                foreach( string s in lines )
                {
                    HighScores.Add( int.Parse( s ) );
                }
            }
            catch( Exception )
            {
                HighScores.Add( 3133700 );
                HighScores.Add( 2000000 );
                HighScores.Add( 1000000 );
                HighScores.Add( 800000 ); 
                HighScores.Add( 600000 ); 
                HighScores.Add( 400000 ); 
                HighScores.Add( 200000 ); 
                HighScores.Add( 100000 ); 
                HighScores.Add( 50000 ); 
                HighScores.Add( 4200 );
            }
        }

        public static void SaveHighScores()
        {
            try
            {
                string[] lines = new string[HighScores.Count];
                for( int i = 0; i < HighScores.Count; ++i )
                {
                    lines[i] = HighScores[i].ToString();
                }

                FileEx.WriteAllLines( "scores.txt", lines );
            }
            catch( Exception )
            {
            }
        }

        public static int GetHighScore( int CurrentScore )
        {
            // Expects a non-empty list sorted best first, so entry 0 is the top score; returns the
            // current score when it already beats that entry.
            return Math.Max( CurrentScore, HighScores[0] );
        }

        public static int InsertScore( int CurrentScore )
        {
            for( int i = 0; i < HighScores.Count; ++i )
            {
                // The comparison is strict, so a score that ties an existing entry lands below it;
                // a score no higher than every entry returns -1 and nothing is saved.
                if( CurrentScore > HighScores[i] )
                {
                    HighScores.Insert( i, CurrentScore );
                    // Trims back to MaxEntries: inserting into a full list of 10 makes 11, and the
                    // lowest entry is dropped.
                    while( HighScores.Count > MaxEntries )
                    {
                        HighScores.RemoveAt( HighScores.Count - 1 );
                    }
                    SaveHighScores();
                    return i;
                }
            }
            return -1;
        }
    }
}
