using System.IO;

namespace Intel.SSR.Common.Paths
{
    /// <summary>
    /// This class gives the paths that the SSR libraries work from
    /// </summary>
    public static class Paths
    {
        /// <summary>
        /// The current directory of the process
        /// </summary>
        public static string CurrentDirectory
        {
            get
            {
                // Read on every access, so a later change of the current directory shows here.
                return Directory.GetCurrentDirectory();
            }
        }
    }
}
