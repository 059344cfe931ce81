using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace schwein.Tests
{
    /// <summary>Jobs 1, 2 and 9: schwein.exe started as its users start it, in its own folder.</summary>
    public class ProgramTests
    {
        private sealed class Started : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();

            private static readonly Regex Windows = new Regex(@"(0x[0-9a-f]+) "".*"": \(.*\)\s+(\d+)x(\d+)\+(-?\d+)\+(-?\d+)");

            public Started(string arguments)
            {
                string before = Command("xwininfo", "-root -children");
                var info = new ProcessStartInfo("mono", ("schwein.exe " + arguments).Trim())
                {
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                process = Process.Start(info);
                process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // The world is loaded once the last model has been read; then it draws its frames.
                for (int i = 0; i < 600 && !Output.Contains("Loading Model: roomboxneu.obj ... finished"); i++) Thread.Sleep(50);
                Thread.Sleep(3000);
                foreach (Match window in Windows.Matches(Command("xwininfo", "-root -children")))
                    if (!Lists(before, window)) Window = window;
                Assert.True(Window != null, "no window\n" + Output);
            }

            /// <summary>Whether xwininfo's listing holds the window's whole id.</summary>
            private static bool Lists(string windows, Match window) { return windows.Contains(" " + window.Groups[1].Value + " "); }

            /// <summary>The game's top-level window: id, width, height, x and y on the screen.</summary>
            public readonly Match Window;

            public string Output { get { lock (output) return output.ToString(); } }

            public bool Exited(int millis) { return process.WaitForExit(millis); }

            public int ExitCode { get { return process.ExitCode; } }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
                // The X server hands the next game the same window id: wait until this window has left.
                for (int i = 0; i < 100 && Lists(Command("xwininfo", "-root -children"), Window); i++)
                    Thread.Sleep(50);
            }
        }

        internal static string Command(string file, string arguments)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }

        /// <summary>
        /// Reads the screen and checks that the models were loaded and the world, its health bar
        /// and its menu with lettering are drawn.
        /// </summary>
        private static void AssertWorldShown(Started game)
        {
            string output = game.Output;
            foreach (string model in new[] { "machine", "box", "klappe", "lift", "schwein", "hammer", "roomboxneu" })
                Assert.Contains("Loading Model: " + model + ".obj ... finished", output);
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("not found", output);

            string shot = Path.GetTempFileName();
            Command("import", "-window root -depth 8 ppm:" + shot);
            byte[] ppm = File.ReadAllBytes(shot);
            File.Delete(shot);
            string[] header = Encoding.ASCII.GetString(ppm, 0, 20).Split(new[] { '\n', ' ' }, 5);
            int width = int.Parse(header[1]), height = int.Parse(header[2]);
            int data = ppm.Length - width * height * 3;
            // x and y are fractions of the game's window, y from the bottom as in its overlay.
            Func<int, int> window = i => int.Parse(game.Window.Groups[i].Value);
            Func<double, double, int[]> pixel = (x, y) =>
            {
                int at = data + ((window(5) + (int)((1 - y) * window(3))) * width + window(4) + (int)(x * window(2))) * 3;
                return new int[] { ppm[at], ppm[at + 1], ppm[at + 2] };
            };

            // The health bar, full and red, across the bottom.
            foreach (double x in new[] { 0.25, 0.5, 0.75 })
            {
                int[] p = pixel(x, 0.0625);
                Assert.True(p[0] > 60 && p[0] > 2 * p[1], "health bar colour " + string.Join(",", p));
            }
            // The highlighted menu entry carries white lettering.
            int white = 0;
            for (double x = 0.4; x < 0.6; x += 0.002)
                for (double y = 0.6; y < 0.65; y += 0.002)
                    if (Array.TrueForAll(pixel(x, y), c => c > 180)) white++;
            Assert.True(white > 20, "white pixels in the menu: " + white);
        }

        [Fact]
        public void Job1_StartsWindowedAndShowsTheWorld()
        {
            using (var game = new Started(""))
                AssertWorldShown(game);
        }

        [Fact]
        public void Job2_StartsInGameModeAndShowsTheWorld()
        {
            using (var game = new Started("fullscreen"))
                AssertWorldShown(game);
        }

        [Fact]
        public void Job9_SpielBeendenLeavesTheMainLoop()
        {
            using (var game = new Started(""))
            {
                Command("xdotool", "windowfocus " + game.Window.Groups[1].Value);
                Command("xdotool", "key Up Return");
                Assert.True(game.Exited(15000), game.Output);
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}
