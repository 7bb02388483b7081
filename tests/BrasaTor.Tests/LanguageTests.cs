/*
 * Checks the script language end to end: source strings are compiled through Script and judged by
 * the lines print(...) produces, or by the "LINE: MESSAGE" a failed compile writes to the console.
 * Cases cover precedence and associativity, unary, increment and assignment operators, statements,
 * constants and comments, script functions and prototypes, and division by zero.
 */
using System.Collections.Generic;
using Xunit;

namespace BrasaTor.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void CreateReturnsOneForAValidScriptAndZeroWithLineAndMessageForAnError()
        {
            LineOutputter output = new LineOutputter();
            Assert.NotNull(Script.Compile("var a = 1;", output));

            State s = new State();
            // Create returns 0, the console gets the line and message, and the outputter gets a
            // single "Fatal error" line.
            string printed = Script.Console(() =>
                Assert.Equal(0, s.Create(new StringInputter("var a;\nvar a;"), output, null)));
            Assert.Equal("2: a already declared", printed.Trim());
            Assert.Contains("Fatal error", Assert.Single(output.Lines));
        }

        [Fact]
        public void EveryBinaryOperatorHasItsPrecedence()
        {
            // "n=" . 1 + 2 gives "n=3", so + binds tighter than the join, and 7 / 2 gives 3.5; in
            // the second call 1 | 2 ^ 3 & 1 is 1 | (2 ^ 1) = 3, and 5 >= 5 > 0 + 4 is 1 > 4 = 0.
            Assert.Equal(new List<string> { "14 20 n=3 3.5 1 16 2 7 5 1 0" }, Script.Run(
                "print(2 + 3 * 4, \" \", (2 + 3) * 4, \" \", \"n=\" . 1 + 2, \" \", 7 / 2, \" \", 7 % 3, \" \", 1 << 4, \" \"," +
                " 6 & 3, \" \", 6 | 3, \" \", 6 ^ 3, \" \", 1 < 2 && 2 <= 2, \" \", 3 > 4 || 0);"));
            // one level against the next, and left associativity within a level
            Assert.Equal(new List<string> { "1 3 0 a4 4 3 1 0 3 2 0" }, Script.Run(
                "print(1 || 0 && 0, \" \", 1 | 2 ^ 3 & 1, \" \", 2 == 1 < 2, \" \", \"a\" . 1 << 2, \" \", 1 << 1 + 1," +
                " \" \", 10 - 4 - 3, \" \", 3 & 5 == 5, \" \", 3 != 3, \" \", 8 / 2 / 2 + 1, \" \", 2 * 3 % 4, \" \", 5 >= 5 > 0 + 4);"));
        }

        [Fact]
        public void UnaryIncrementDecrementAndAssignmentOperators()
        {
            // Arguments evaluate left to right, so i++ shows 5 and ++i shows 7; x runs 10, 15, 12,
            // 24, 6, 2, 16, 8, 11, 2, 5 and then "5!", and a = b = 3 assigns right to left.
            Assert.Equal(new List<string> { "1 0 -2 -6 3", "5 6 7 7 5 5", "5! 3 3" }, Script.Run(
                "print(!0, \" \", !3, \" \", -2, \" \", ~5, \" \", +3);\n" +
                "var i = 5;\nprint(i++, \" \", i, \" \", ++i, \" \", i--, \" \", --i, \" \", i);\n" +
                "var x = 10, a, b;\nx += 5; x -= 3; x *= 2; x /= 4; x %= 4; x <<= 3; x >>= 1; x |= 3; x &= 6; x ^= 7; x .= \"!\";\n" +
                "a = b = 3;\nprint(x, \" \", a, \" \", b);"));
        }

        [Fact]
        public void StatementsRunAndStepTellsRunningFromFinished()
        {
            string source =
                "var n = 0, s = \"\";\n" +
                "if (n) s .= \"no\"; else s .= \"if \";\n" +
                "if (1) { var n2 = 2; s .= n2; }\n" +
                "while (n < 10) { n++; if (n == 2) continue; if (n == 4) break; s .= n; }\n" +
                "do { n--; } while (n > 1);\n" +
                "for (var k = 0; k < 3; k++) s .= k;\n" +
                "for (;;) { break; }\n" +
                "var n2 = 7;\n" +
                "print(s, \" \", n, \" \", n2);\n" +
                "exit;\n" +
                "print(\"after exit\");";
            // s gets "if ", the block's 2, then 1 and 3 from the while (2 is skipped, 4 breaks)
            // and 012 from the for; do-while leaves n at 1, the global n2 does not clash with the
            // block one, and exit skips the last print.
            Assert.Equal(new List<string> { "if 213012 1 7" }, Script.Run(source));
            // a negative number is true, as for if, && and ||
            Assert.Equal(new List<string> { "-2-10 0" }, Script.Run(
                "var i = 0 - 3, s = \"\";\ndo { i++; s .= i; } while (i);\nprint(s, \" \", !(0 - 1));"));

            // Step(1) returns 1 while instructions remain, and Step(100) returns 0 once the script
            // ends.
            State s = Script.Compile("var a = 1;", new LineOutputter());
            Assert.Equal(1, s.Step(1));
            Assert.Equal(0, s.Step(100));
            Assert.True(s.Done());
        }

        [Fact]
        public void ConstantsAndComments()
        {
            // 0x1F is 31 and a leading 0 means octal (017 is 15, 0777 is 511); single quotes take
            // escapes and may hold a double quote, and \x41 and \101 both give A.
            Assert.Equal(new List<string> { "31 15 511 0 2.5 0 0.5", "a\tb\"c'AA" }, Script.Run(
                "# hash comment\nprint(0x1F, \" \", 017, // slash comment\n \" \", 0777, \" \", 00, \" \", 2.5, \" \", 0, \" \", 0.5);\n" +
                "/* star\n comment */ print('a\\tb\"c', \"'\\x41\\101\");"));
        }

        [Fact]
        public void ScriptFunctionsWithLocalsRecursionAndPrototypes()
        {
            // The prototype lets twice be called before its definition, and none() prints as an
            // empty line.
            Assert.Equal(new List<string> { "13", "120", "7", "" }, Script.Run(
                "prototype twice(x);\n" +
                "function f(a, b) { var t = a + b; return t; }\n" +
                "function fact(n) { if (n <= 1) return 1; return n * fact(n - 1); }\n" +
                "function none() { }\n" +
                "print(10 + f(1, 2));\nprint(fact(5));\nprint(twice(3) + 1);\nprint(none());\n" +
                "function twice(x) { return x * 2; }"));
        }

        [Theory]
        [InlineData("function f(a) { return a; }\nf(1, 2);", "2: f() doesn't take 2 parameters")]
        [InlineData("prototype f(a);\nvar b;", "2: Function 'f()' prototyped but not defined")]
        [InlineData("prototype f(a);\nfunction f(a, b) { }", "2: Parameters for 'f()' definition don't match prototype")]
        [InlineData("return 1;", "1: Illegal return")]
        [InlineData("break;", "1: Illegal break")]
        [InlineData("if (1) continue;", "1: Illegal continue")]
        [InlineData("function f() { }\nvar f;", "2: f already declared")]
        [InlineData("{ function f() { } }", "1: Functions must have global scope")]
        [InlineData("{ var a; }\na = 1;", "2: Undeclared identifier: a")]
        [InlineData("var a;\na(1);", "2: a is not a function")]
        [InlineData("var a = 1 +;", "1: Expected identifier, constant or '('")]
        [InlineData("var a = 1\nvar b;", "2: Expected ',', got 'var'")]
        [InlineData("{ var a;", "1: Unexpected end of script")]
        [InlineData("var a = @;", "1: Illegal character: 64")]
        [InlineData("var a = \"x\ny\";", "1: Newline in constant")]
        [InlineData("/* open", "1: Reached end of script while parsing /* comment")]
        public void CompileErrorsGiveTheirLineAndMessage(string source, string error)
        {
            Assert.Equal(error, Script.CompileError(source));
        }

        [Theory]
        [InlineData("var a = 1;\nprint(a / 0);", "Runtime Error, line 2: Divide by zero")]
        [InlineData("print(5 % 0);", "Runtime Error, line 1: Modulus divide by zero")]
        public void DivisionByZeroEndsTheRun(string source, string error)
        {
            LineOutputter output = new LineOutputter();
            State s = Script.Compile(source + "\nprint(\"after\");", output);
            // The division fails within the first Step, which returns 0 and ends the run; later
            // Steps also return 0 and the appended print never runs.
            Assert.Equal(0, s.Step(1000));
            Assert.True(s.Done());
            Assert.Equal(0, s.Step(1000));
            Assert.Equal(new List<string> { error }, output.Lines);
        }
    }
}
