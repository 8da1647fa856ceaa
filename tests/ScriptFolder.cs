using System;
using System.IO;

namespace Intel.SSR.Wrappers.PythonWrapper.Tests
{
    /// <summary>
    /// A test's own current directory for its scripts, with the messages of stlibs captured
    /// </summary>
    public abstract class ScriptFolder : IDisposable
    {
        /// <summary>
        /// Interpreter for the tests; it must exist at this path on the machine.
        /// </summary>
        protected const string Python = "/usr/bin/python3";
        protected readonly stlibs.stlibs m = new stlibs.stlibs();
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the values from before
        /// the test changes them.
        /// </summary>
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly TextWriter previousOut = Console.Out;
        private readonly TextWriter previousError = Console.Error;
        private readonly StringWriter output = new StringWriter();
        private readonly StringWriter error = new StringWriter();

        protected ScriptFolder()
        {
            // A new folder per test, so pyconfig.ini or scripts from one test are not found by the
            // next.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // stlibs writes through Console.Out and Console.Error, so redirecting them captures
            // its messages.
            Console.SetOut(output);
            Console.SetError(error);
        }

        /// <summary>
        /// Writes a file in the folder and gives its full path
        /// </summary>
        protected string Script(string name, string text)
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The lines written through wtinfo and through wterror
        /// </summary>
        protected string[] InfoLines => Lines(output);
        protected string[] ErrorLines => Lines(error);

        private static string[] Lines(StringWriter writer)
        {
            // No output gives an empty array.
            return writer.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Dispose()
        {
            Console.SetOut(previousOut);
            Console.SetError(previousError);
            // Read before restoring: this is the test's own folder, left first and then deleted
            // with its files.
            string folder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(folder, true);
        }
    }
}
