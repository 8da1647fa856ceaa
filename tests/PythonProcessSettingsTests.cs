/*
 * Tests how PythonProcess finds its interpreter when none is given. It is expected to read the
 * software key of the PYCONFIG section from pyconfig.ini, which each test writes into its fresh
 * current folder.
 */
using System;
using Xunit;

namespace Intel.SSR.Wrappers.PythonWrapper.Tests
{
    public class PythonProcessSettingsTests : ScriptFolder
    {
        [Fact]
        public void TheInterpreterFromPyconfigRunsTheScript()
        {
            Script("pyconfig.ini", "[PYCONFIG]\nsoftware=" + Python + "\n");
            string script = Script("script.py", "print('from settings')");

            new PythonProcess(m).PyAcriptsExecute(script);

            Assert.Equal(new[] { "from settings" }, InfoLines);
        }

        [Fact]
        public void SectionAndKeyAreReadWithoutRegardToCase()
        {
            // The software entry in the other section must be skipped, and the spaces around
            // SOFTWARE and its value trimmed, for PySoftVersion to equal Python exactly.
            Script("pyconfig.ini", "[other]\nsoftware=/no/such/python\n[PyConfig]\n  SOFTWARE = " + Python + " \n");

            Assert.Equal(Python, new PythonProcess(m).PySoftVersion);
        }

        [Theory]
        [InlineData("[OTHER]\nsoftware=" + Python + "\n[PYCONFIG]\nversion=3\n", "Can not detect installed python version")]
        [InlineData("[PYCONFIG]\nsoftware=/no/such/python\n", "/no/such/python python version is not installed on this machine! Go to python settings")]
        public void WithoutAUsableSoftwareTheConstructorThrows(string ini, string message)
        {
            Script("pyconfig.ini", ini);

            Exception error = Assert.Throws<Exception>(() => new PythonProcess(m));

            Assert.StartsWith(message, error.Message);
        }
    }
}
