/*
 * Runs the host's Main on a temporary OBJ file while capturing its console output. Each test then
 * checks the exit code, the printed mesh and the last line of Log.txt beside the test assembly.
 */
using System;
using System.IO;
using Xunit;

namespace BrivaNo.Tests
{
    // One class, so that the tests, which share named maps and events, never run in parallel.
    public class RepairTests
    {
        static int Run(string obj, StringWriter output)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, obj);
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                return MainExe.Program.Main(new[] { path });
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(path);
            }
        }

        static string Log()
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt")).TrimEnd();
        }

        [Fact]
        public void WeldsTheCopiedCornerAndDropsTheDegenerateTriangle()
        {
            var output = new StringWriter();
            // Vertex 5 sits at 0 0 0 like vertex 1, so face 5 3 4 becomes 1 3 4. Face 1 2 2
            // repeats a corner and is dropped. Vertex 5 and its normal 0 -1 0 are then unused and
            // disappear.
            int exitCode = Run("v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 0\nvn 0 0 1\nvn 0 1 0\nvn 1 0 0\nvn 0 0 -1\nvn 0 -1 0\nf 1 2 3\nf 5 3 4\nf 1 2 2\n", output);

            Assert.Equal(0, exitCode);
            Assert.Equal("v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvn 0 0 1\nvn 0 1 0\nvn 1 0 0\nvn 0 0 -1\nf 1 2 3\nf 1 3 4\n", output.ToString().Replace("\r", ""));
            Assert.EndsWith("Fix done.", Log());
        }

        [Fact]
        public void FailsWhenEveryTriangleRepeatsACorner()
        {
            // Both faces repeat a corner, so no triangle survives and Main returns 1.
            int exitCode = Run("v 0 0 0\nv 1 0 0\nf 1 1 2\nf 2 2 1\n", new StringWriter());

            Assert.Equal(1, exitCode);
            Assert.EndsWith("Repair failed.", Log());
        }
    }
}
