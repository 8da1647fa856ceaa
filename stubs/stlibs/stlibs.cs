// Stand-in for the stlibs messages library, which cannot be had: only the members that the
// Python wrapper calls. wtinfo writes a line on standard output, wterror on standard error.
using System;

namespace stlibs
{
    /// <summary>
    /// Messages object: reports information and errors as lines on the console
    /// </summary>
    public class stlibs
    {
        /// <summary>
        /// Writes an information message on standard output
        /// </summary>
        public void wtinfo(string msg)
        {
            Console.Out.WriteLine(msg);
        }

        /// <summary>
        /// Writes an error message on standard error, as it is
        /// </summary>
        public void wterror(string msg)
        {
            Console.Error.WriteLine(msg);
        }

        /// <summary>
        /// Writes a formatted error message on standard error
        /// </summary>
        public void wterror(string format, params object[] args)
        {
            Console.Error.WriteLine(format, args);
        }
    }
}
