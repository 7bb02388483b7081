/*
 * Exercises State's host API: C# functions with parameter limits and a user value, calling a
 * script function from C#, pausing on a wait callback, and rewinding with a new outputter and user
 * value, plus Value and HPTimer. Each script is pumped with Step until it returns 0; here Step
 * gives 1 when more remains and 2 while a wait holds the script.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using HatTimer;
using RunScript;
using Xunit;

namespace BrasaTor.Tests
{
    public class HostTests
    {
        /// <summary>
        /// Pops the lparams arguments as numbers and pushes their sum times the user value, which
        /// is unboxed with a float cast, so it must be registered as a float such as 10f.
        /// </summary>
        private static int Sum(State s, int lparams, object user)
        {
            float sum = 0;
            for (int i = 0; i < lparams; i++)
                sum += s.Pop().GetNum();
            s.Push(new Value(sum * (float)user));
            return 1;
        }

        [Fact]
        public void HostFunctionsAreCalledWithTheirCountAndUserValue()
        {
            LineOutputter output = new LineOutputter();
            State s = new State();
            s.AddFunc("print", Program.Print, 0, PARAM_LIMIT.PARAMS_MIN, null);
            // At most 3 arguments and a user value of 10: sum(1, 2) gives 30 and Sum() gives 0,
            // and the lower-case call shows names match regardless of case.
            s.AddFunc("Sum", Sum, 3, PARAM_LIMIT.PARAMS_MAX, 10f);
            // Returning 0 is reported as a runtime error on that line and stops the run, so
            // "after" is never printed.
            s.AddFunc("fail", (st, n, u) => 0, 1, PARAM_LIMIT.PARAMS_EXACT, null);
            Assert.Equal(1, s.Create(new StringInputter("print(sum(1, 2), \" \", Sum());\nfail(1);\nprint(\"after\");"), output, null));
            while (s.Step(100) != 0)
            {
            }
            Assert.True(s.Done());
            Assert.Equal(new List<string> { "30 0", "Runtime Error, line 2: C function 'fail()' failed!" }, output.Lines);
        }

        [Theory]
        [InlineData(PARAM_LIMIT.PARAMS_EXACT, "f(1);", "1: f() doesn't take 1 parameters")]
        [InlineData(PARAM_LIMIT.PARAMS_MIN, "f(1);", "1: f() doesn't take 1 parameters")]
        [InlineData(PARAM_LIMIT.PARAMS_MAX, "f(1, 2, 3);", "1: f() doesn't take 3 parameters")]
        public void HostFunctionArgumentCountIsCheckedWhenCompiling(PARAM_LIMIT limit, string source, string error)
        {
            State s = new State();
            // With a count of 2, PARAMS_EXACT and PARAMS_MIN reject one argument and PARAMS_MAX
            // rejects three, so Create returns 0 and prints the error to the console.
            s.AddFunc("f", Sum, 2, limit, 1f);
            string printed = Script.Console(() =>
                Assert.Equal(0, s.Create(new StringInputter(source), new LineOutputter(), null)));
            Assert.Equal(error, printed.Trim());
        }

        [Fact]
        public void TheHostCallsAScriptFunction()
        {
            State s = Script.Compile("function Add(a, b) { var c = a . b; return c + 1; }", new LineOutputter());
            while (s.Step(100) != 0)
            {
            }
            // Arguments are pushed in order; CallFunc finds Add despite the case, returns 1, and
            // the call then runs in Steps: "1" . "2" is "12", plus 1 leaves 13. An unknown name
            // returns 0.
            s.Push(new Value("1"));
            s.Push(new Value("2"));
            Assert.Equal(1, s.CallFunc("ADD", 2));
            while (s.Step(100) != 0)
            {
            }
            Assert.Equal(13f, s.Pop().GetNum());
            Assert.Equal(0, s.CallFunc("nothing", 0));
        }

        private class Waiter
        {
            public bool Ready;
            public List<int> Calls = new List<int>();

            /// <summary>
            /// Records every reason code it is called with and answers 1 once Ready is set.
            /// </summary>
            public int Wait(State s, object user, int what)
            {
                Calls.Add(what);
                return Ready ? 1 : 0;
            }
        }

        [Fact]
        public void AWaitFunctionHoldsTheScriptUntilItAnswers()
        {
            Waiter waiter = new Waiter();
            LineOutputter output = new LineOutputter();
            State s = new State();
            s.AddFunc("print", Program.Print, 0, PARAM_LIMIT.PARAMS_MIN, null);
            s.AddFunc("wait", (st, n, u) =>
            {
                // A second SetWaitFunc while one is set is refused with 0.
                Assert.Equal(1, st.SetWaitFunc(waiter.Wait, null));
                Assert.Equal(0, st.SetWaitFunc(waiter.Wait, null));
                st.Push(new Value(""));
                return 1;
            }, 0, PARAM_LIMIT.PARAMS_EXACT, null);
            Assert.Equal(1, s.Create(new StringInputter("print(\"before\");\nwait();\nprint(\"after\");"), output, null));

            // While the wait answers 0, Step returns 2 and the second print is not reached.
            Assert.Equal(2, s.Step(100));
            Assert.Equal(2, s.Step(100));
            Assert.Equal(new List<string> { "before" }, output.Lines);
            waiter.Ready = true;
            Assert.Equal(0, s.Step(100));
            Assert.Equal(new List<string> { "before", "after" }, output.Lines);

            // a wait still pending when the script is rewound is terminated
            waiter.Ready = false;
            s.Rewind();
            Assert.Equal(2, s.Step(100));
            // Rewinding while the wait is pending calls it one last time with WAIT_TERM; the
            // rewound script then runs, so Step(1) returns 1.
            s.Rewind();
            Assert.Equal(State.WAIT_TERM, waiter.Calls[waiter.Calls.Count - 1]);
            Assert.Equal(1, s.Step(1));
        }

        [Fact]
        public void RewindRunsTheScriptAgainWithTheSwappedOutputterAndUserValue()
        {
            LineOutputter first = new LineOutputter();
            LineOutputter second = new LineOutputter();
            State s = new State();
            s.AddFunc("user", (st, n, u) => { st.Push(new Value((string)st.GetUserVal())); return 1; }, 0, PARAM_LIMIT.PARAMS_EXACT, null);
            s.AddFunc("print", Program.Print, 0, PARAM_LIMIT.PARAMS_MIN, null);
            Assert.Equal(1, s.Create(new StringInputter("var a = 1;\na += 1;\nprint(user(), a);"), first, "one"));
            Assert.False(s.Done());
            while (s.Step(100) != 0)
            {
            }
            Assert.True(s.Done());

            s.Rewind();
            Assert.False(s.Done());
            Assert.Equal(1, s.SetOutputter(second));
            // A null outputter is refused with 0 and second stays in place.
            Assert.Equal(0, s.SetOutputter(null));
            Assert.Same(second, s.GetOutputter());
            s.SetUserVal("two");
            while (s.Step(100) != 0)
            {
            }
            // Both runs print 2, so Rewind reset a to 1, and each line went to the outputter and
            // user value current during its run.
            Assert.Equal(new List<string> { "one2" }, first.Lines);
            Assert.Equal(new List<string> { "two2" }, second.Lines);
        }

        [Fact]
        public void ValuesHoldANumberAndItsText()
        {
            Assert.True(new Value("12.5").IsNumerical());
            Assert.False(new Value("1.2.3").IsNumerical());
            Assert.False(new Value("abc").IsNumerical());
            Assert.Equal(12.5f, new Value("12.5").GetNum());

            // Numeric values compare as numbers, so "1.0" equals 1 but not "1.5"; "abc" matches
            // only equal text.
            Assert.True(new Value("1.0").IsEqual(new Value(1f)));
            Assert.True(new Value("abc").IsEqual(new Value("abc")));
            Assert.False(new Value("abc").IsEqual(new Value("abd")));
            Assert.False(new Value("1.0").IsEqual(new Value("1.5")));

            Value v = new Value("x");
            v.SetNum(2.5f);
            Assert.Equal("2.5", v.GetStr());
            Assert.True(v.IsNumerical());
            v.SetStr("7");
            Assert.Equal(7f, v.GetNum());
            Assert.True(v.IsEqual(new Value(7f)));
            v.SetStr("abc");
            Assert.Equal(0f, v.GetNum());
            Assert.True(new Value().IsEqual(new Value()));

            // numbers read and write with a period whatever the culture
            CultureInfo saved = CultureInfo.CurrentCulture;
            // de-DE uses a decimal comma; finally restores the culture so later tests are
            // unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(12.5f, new Value("12.5").GetNum());
                Assert.Equal("2.5", new Value(2.5f).GetStr());
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void TheTimerMeasuresSeconds()
        {
            HPTimer timer = new HPTimer();
            double before = timer.CurrentTime;
            timer.Start();
            Thread.Sleep(50);
            timer.Stop();
            // After a first Stop the last frame time and the average both equal the elapsed time,
            // which the 50 ms sleep keeps at 0.05 s or more.
            Assert.InRange(timer.TimeElapsed, 0.05, 5);
            Assert.Equal(timer.TimeElapsed, timer.LastFrameTime);
            Assert.Equal(timer.LastFrameTime, timer.AverageFrameTime);
            Assert.True(timer.CurrentTime >= before + 0.05);

            // the average is sampled at most once a second
            double average = timer.AverageFrameTime;
            timer.Start();
            timer.Stop();
            Assert.Equal(average, timer.AverageFrameTime);
            Assert.NotEqual(average, timer.LastFrameTime);
        }
    }
}
