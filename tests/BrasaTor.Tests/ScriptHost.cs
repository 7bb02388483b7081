/*
 * Provides the test helpers: an Inputter over a string, an Outputter that collects lines, and
 * Script. Script compiles with the example's print(...) registered, runs scripts to completion and
 * captures console text. Compile errors reach the console rather than the outputter, which is why
 * Console swaps System.Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrasaTor;
using RunScript;
using Xunit;

// State.Error and the example write to the console, which the tests capture
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaTor.Tests
{
    public class StringInputter : Inputter
    {
        private readonly string text;
        private int pos;

        public StringInputter(string text)
        {
            this.text = text;
        }

        public override int ReadChar()
        {
            // After the last character, every call keeps returning ENDOFSCRIPT.
            return pos < text.Length ? text[pos++] : Globals.ENDOFSCRIPT;
        }
    }

    public class LineOutputter : Outputter
    {
        public readonly List<string> Lines = new List<string>();

        public override int Write(string line)
        {
            Lines.Add(line);
            return 1;
        }
    }

    // compiles and runs scripts the way the example does, with its print(...)
    public static class Script
    {
        public static State Compile(string source, Outputter output)
        {
            State s = new State();
            s.AddFunc("print", Program.Print, 0, PARAM_LIMIT.PARAMS_MIN, null);
            // Returns null when Create fails, so callers detect a compile error by checking for
            // null.
            return s.Create(new StringInputter(source), output, null) == 1 ? s : null;
        }

        public static List<string> Run(string source)
        {
            LineOutputter output = new LineOutputter();
            State s = Compile(source, output);
            Assert.NotNull(s);
            // Steps in slices of 100 until Step returns 0, when the script has finished or stopped
            // on an error.
            while (s.Step(100) != 0)
            {
            }
            return output.Lines;
        }

        public static string Console(Action action)
        {
            TextWriter saved = System.Console.Out;
            StringWriter captured = new StringWriter();
            System.Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a throwing action, such as a failed assertion, still puts
                // back the real console.
                System.Console.SetOut(saved);
            }
            return captured.ToString();
        }

        // the "LINE: MESSAGE" that State.Error prints for a script that does not compile
        public static string CompileError(string source)
        {
            State s = null;
            string printed = Console(() => s = Compile(source, new LineOutputter()));
            Assert.Null(s);
            return printed.Trim();
        }
    }
}
