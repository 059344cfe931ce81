/*
 * Runs Highscore against tables written into highscore.txt and puts the file's earlier text back
 * afterwards. The tests check which scores qualify, where new entries go and what is written back
 * to the file.
 */
using System.IO;
using System.Linq;
using Xunit;
using schwein.models;

namespace schwein.Tests
{
    [Collection("game")]
    public class HighscoreTests
    {
        private static string[] Table(params int[] points)
        {
            // Pairs each score with a letter name starting at A, so Table(30, 20) gives the lines
            // "30 A" and "20 B".
            return points.Select((p, i) => p + " " + (char)('A' + i)).ToArray();
        }

        private static void With(string[] file, System.Action<Highscore> test)
        {
            string saved = File.ReadAllText("highscore.txt");
            try
            {
                File.WriteAllLines("highscore.txt", file);
                // Highscore is constructed only after the file has been written, so it reads the
                // table the test wrote.
                test(new Highscore());
            }
            finally
            {
                // The file is put back even when an assertion fails, because other tests read
                // highscore.txt.
                File.WriteAllText("highscore.txt", saved);
            }
        }

        [Fact]
        public void NewScoresGoInOrderAndTheTableIsWrittenBack()
        {
            With(Table(100, 90, 80, 70, 60, 50, 40, 30, 20, 10), highscore =>
            {
                // A score equal to the tenth place, 10, does not enter the table, while 11 does.
                Assert.False(highscore.isHighscore(10));
                Assert.True(highscore.isHighscore(11));

                highscore.update(55, "X");
                // The tied 90 is placed below the 90 already there, and 5 is too low to enter.
                highscore.update(90, "Y");
                highscore.update(5, "Z");
                Assert.Equal(new[] { "100 A", "90 B", "90 Y", "80 C", "70 D", "60 E", "55 X", "50 F", "40 G", "30 H" },
                             File.ReadAllLines("highscore.txt"));
            });
        }

        [Fact]
        public void AShortFileLeavesEmptyPlaces()
        {
            With(Table(30, 20), highscore =>
            {
                // Places missing from the two-line file count as 0 points with an empty name, so
                // even a score of 1 enters, and they are written back as "0 " until the file has
                // ten lines.
                Assert.True(highscore.isHighscore(1));
                highscore.update(25, "X");
                string[] lines = File.ReadAllLines("highscore.txt");
                Assert.Equal(new[] { "30 A", "25 X", "20 B", "0 " }, lines.Take(4).ToArray());
                Assert.Equal(10, lines.Length);
            });
        }
    }
}
