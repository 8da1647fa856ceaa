/*
 * Tests the in-process wrapper on scripts written into each test's own temporary current
 * directory. Each wrapper is built around the shared messages object m, so what it reports shows
 * up in InfoLines and ErrorLines.
 */
using System;
using Xunit;

namespace Intel.SSR.Wrappers.PythonWrapper.Tests
{
    public class PyWrapperTests : ScriptFolder
    {
        [Fact]
        public void RunReportsEachScriptAndKeepsTheLast()
        {
            string first = Script("first.py", "print('first out')");
            string second = Script("second.py", "import sys\nprint('second out')\nsys.stderr.write('second err')");
            PyWrapper wrapper = new PyWrapper(m);

            wrapper.Run(first, second);

            Assert.Equal(new[] { "first out", "second out" }, InfoLines);
            Assert.Equal(new[] { "second err" }, ErrorLines);
            // PyMsg and PyErrMsg are expected to hold only the second script's output, so each
            // script replaces the previous one's messages rather than adding to them.
            Assert.Equal("second out", wrapper.PyMsg);
            Assert.Equal("second err", wrapper.PyErrMsg);
        }

        [Fact]
        public void RunRejectsAFileThatIsNotAPythonScript()
        {
            string text = Script("script.txt", "print('never')");

            Exception error = Assert.Throws<Exception>(() => new PyWrapper(m).Run(text));

            Assert.Equal("Bad xml Path or exe Path", error.Message);
        }
    }
}
