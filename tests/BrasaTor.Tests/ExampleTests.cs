/*
 * Runs the RunScript example's Main on scripts saved to temporary files and captures its console
 * text. It checks the printed lines, the closing timing line and the exit code of a script that
 * does not compile.
 */
using System.IO;
using RunScript;
using Xunit;

namespace BrasaTor.Tests
{
    public class ExampleTests
    {
        private static int RunFile(string source, out string printed)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, source);
            int exit = 0;
            printed = Script.Console(() => exit = Program.Main(new[] { path }));
            File.Delete(path);
            return exit;
        }

        [Fact]
        public void TheExampleRunsAScriptFileAndReportsItsTime()
        {
            string printed;
            Assert.Equal(0, RunFile(
                "var i = 0;\nfunction sq(x) { return x * x; }\nwhile (i < 3) { print(\"sq \", i, \" = \", sq(i)); i++; }", out printed));
            string[] lines = printed.Split('\n');
            Assert.Equal(new[] { "sq 0 = 0", "sq 1 = 1", "sq 2 = 4" }, lines[..3]);
            Assert.StartsWith("Ran in ", lines[3]);

            Assert.Equal(1, RunFile("var a;\nprint(a;", out printed));
            Assert.StartsWith("2: Expected ',', got ';'", printed);
        }
    }
}
