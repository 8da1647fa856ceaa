/*
 * Runs real scripts through the /usr/bin/python3 interpreter and checks the order of their output,
 * how arguments are passed, how a missing file is reported, the timeout and a bad interpreter
 * path. RunningPyProcess hands each started Process to the test, which uses it to count starts or
 * to stop a script.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Intel.SSR.Wrappers.PythonWrapper.Tests
{
    public class PythonProcessTests : ScriptFolder
    {
        [Fact]
        public void ScriptsRunInTurnWithTheirArguments()
        {
            string first = Script("first.py", "import sys\nprint('first', sys.argv[1:])\nprint('first err', file=sys.stderr)");
            string second = Script("second script.py", "import sys\nprint('second', sys.argv[1:])\nprint('second done')");
            List<Process> started = new List<Process>();
            // The third argument is expected to be split on spaces and passed after each script
            // path, so sys.argv[1:] prints as ['-config', 'test.xml']. The space in "second
            // script.py" must not split that path.
            PythonProcess process = new PythonProcess(m, Python, "-config test.xml");
            process.RunningPyProcess += started.Add;

            process.PyAcriptsExecute(first, second);

            Assert.Equal(new[] { "first ['-config', 'test.xml']", "second ['-config', 'test.xml']", "second done" }, InfoLines);
            Assert.Equal(new[] { "first err" }, ErrorLines);
            Assert.Equal(2, started.Count);
        }

        [Fact]
        public void AMissingScriptIsReportedAndTheNextRuns()
        {
            string missing = Path.Combine(Directory.GetCurrentDirectory(), "missing.py");
            string next = Script("next.py", "print('next')");

            new PythonProcess(m, Python).PyAcriptsExecute(missing, next);

            // A missing path goes to wterror, and the next script still runs.
            Assert.Equal(new[] { missing + " path cannot be found!" }, ErrorLines);
            Assert.Equal(new[] { "next" }, InfoLines);
        }

        [Fact]
        public void AScriptOverTheTimeoutThrows()
        {
            string slow = Script("slow.py", "import time\ntime.sleep(10)");
            Process running = null;
            PythonProcess process = new PythonProcess(m, Python);
            // 200 ms against a ten-second sleep forces the timeout. The test then kills the script
            // itself through the Process that RunningPyProcess handed over.
            process.TimeoutMs = 200;
            process.RunningPyProcess += started => running = started;

            Exception error = Assert.Throws<Exception>(() => process.PyAcriptsExecute(slow));

            running.Kill();
            Assert.Equal("Timeout: Python script " + slow + "!", error.Message);
        }

        [Fact]
        public void AnInterpreterThatDoesNotExistThrows()
        {
            Exception error = Assert.Throws<Exception>(() => new PythonProcess(m, "/no/such/python"));

            Assert.StartsWith("/no/such/python python version is not installed", error.Message);
        }
    }
}
