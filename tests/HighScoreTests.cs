/*
 * Tests the high-score table that the static HighScoreSystem keeps in scores.txt: loading, the
 * rank a new score gets, trimming to ten entries and the fallback to a default table. Load writes
 * the given text to the file, empties the list in memory and loads again. That way each test
 * starts from exactly the text it supplies.
 */
using System.IO;
using System.Linq;
using ExplodingSlimePainter;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class HighScoreTests
    {
        /// <summary>
        /// The ten-entry table the tests expect whenever loading hits a line that is not a number,
        /// highest first.
        /// </summary>
        private static readonly int[] Defaults = { 3133700, 2000000, 1000000, 800000, 600000, 400000, 200000, 100000, 50000, 4200 };

        private static void Load(string text)
        {
            File.WriteAllText("scores.txt", text);
            // Emptied first so that the list holds only what this load produces.
            HighScoreSystem.HighScores.Clear();
            HighScoreSystem.LoadHighScores();
        }

        [Fact]
        public void TheTableIsReadFromAndWrittenToScoresTxt()
        {
            Load("500\n300\n");
            Assert.Equal(new[] { 500, 300 }, HighScoreSystem.HighScores);
            // 400 falls between 500 and 300, so it gets index 1, and the three lines are written
            // straight back to the file.
            Assert.Equal(1, HighScoreSystem.InsertScore(400));
            Assert.Equal(new[] { "500", "400", "300" }, File.ReadAllLines("scores.txt"));

            // The lines are read in full before the same file is written again.
            FileEx.WriteAllLines("scores.txt", FileEx.ReadAllLines("scores.txt").Select(s => s + "0"));
            Assert.Equal(new[] { "5000", "4000", "3000" }, File.ReadAllLines("scores.txt"));
        }

        [Fact]
        public void InsertRanksBelowTiesTrimsToTenAndRefusesTheLowest()
        {
            // Ten scores, from 100 down to 10 in steps of 10.
            Load(string.Join("\n", Enumerable.Range(1, 10).Select(i => (110 - i * 10).ToString())));
            // 55 lands at index 5, after 100 to 60; the list grows to eleven and is cut back to
            // ten, which drops 10 and leaves 20 last.
            Assert.Equal(5, HighScoreSystem.InsertScore(55));
            Assert.Equal(10, HighScoreSystem.HighScores.Count);
            Assert.Equal(20, HighScoreSystem.HighScores.Last());
            // The new 80 ranks below the 80 already there, so it gets index 3 and not 2.
            Assert.Equal(3, HighScoreSystem.InsertScore(80));
            Assert.Equal(new[] { 100, 90, 80, 80 }, HighScoreSystem.HighScores.Take(4));
            // With a full table whose lowest entry is 20, a score of 10 is refused with -1.
            Assert.Equal(-1, HighScoreSystem.InsertScore(10));
            // With an argument below the top entry it returns the top, 100; with 150 it returns
            // 150 itself.
            Assert.Equal(100, HighScoreSystem.GetHighScore(50));
            Assert.Equal(150, HighScoreSystem.GetHighScore(150));
        }

        [Fact]
        public void AnUnreadableFileGivesTheDefaultsAfterTheLinesReadBeforeIt()
        {
            Load("abc");
            Assert.Equal(Defaults, HighScoreSystem.HighScores);
            // 700 is read before xyz fails, so the table is 700 followed by all ten defaults,
            // eleven entries.
            Load("700\nxyz\n");
            Assert.Equal(new[] { 700 }.Concat(Defaults), HighScoreSystem.HighScores);
            // A missing file also yields the defaults.
            File.Delete("scores.txt");
            HighScoreSystem.HighScores.Clear();
            HighScoreSystem.LoadHighScores();
            Assert.Equal(Defaults, HighScoreSystem.HighScores);
        }
    }
}
