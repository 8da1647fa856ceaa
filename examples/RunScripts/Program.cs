using Intel.SSR.Wrappers.PythonWrapper;

namespace RunScripts
{
    /// <summary>
    /// Runs the scripts given on the command line through a python process, then in-process
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point: the arguments are the script paths
        /// </summary>
        public static void Main(string[] args)
        {
            // One messages object serves both runners, so both report on the same console.
            stlibs.stlibs m = new stlibs.stlibs();
            new PythonProcess(m).PyAcriptsExecute(args);
            new PyWrapper(m).Run(args);
        }
    }
}
