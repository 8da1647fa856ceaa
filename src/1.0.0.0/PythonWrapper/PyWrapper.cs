/*
 * Runs Python scripts inside this process through the native wrapper methods inherited from
 * PythonCommonWrapper. Run initializes the interpreter, then checks and executes each script in
 * turn, passing non-empty stdout and stderr text to the stlibs object's wtinfo and wterror.
 * Uninitialization sits in a finally block, so it runs whether the scripts succeed or throw.
 */
using System;
using System.IO;
using stlibs;

namespace Intel.SSR.Wrappers.PythonWrapper
{
    /// <summary>
    /// This class implements the python script execution command 
    /// </summary>
    public class PyWrapper : PythonCommonWrapper
    {

        /// <summary>
        /// Receives the logged script output; Run calls it without a null check.
        /// </summary>
        private stlibs.stlibs m;
        /// <summary>
        /// These keep only the most recent script's output, overwritten on each loop pass, and stay
        /// null until Run executes a script.
        /// </summary>
        private string retMsg;
        private string retErr;

        /// <summary>
        /// Construct a PyWrapper
        /// </summary>
        public PyWrapper(stlibs.stlibs m)
        {
            try
            {
                this.m = m;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// return python  msg result
        /// </summary>
        public string PyMsg
        {
            get
            {
                return retMsg;
            }
        }

        /// <summary>
        /// return python Err result
        /// </summary>
        public string PyErrMsg
        {
            get
            {
                return retErr;
            }
        }

        /// <summary>
        /// Running the given python scripts through the python wrapper dll
        /// </summary>
        /// <param name="scriptPaths">python script paths</param>
        public void Run(params string[] scriptPaths)
        {
            string pyErrMsg = string.Empty;
            string pyRetMsg = string.Empty;                  
            try
            {                
                PythonInit();

                for (int i = 0; i < scriptPaths.Length; i++)
                {
                    // A missing file or wrong extension throws and skips the remaining scripts,
                    // though earlier ones have already run; the extension test ignores case, so
                    // "RUN.PY" passes.
                    if (!File.Exists(scriptPaths[i]) || (!scriptPaths[i].ToLower().EndsWith(".py")))
                        throw new Exception("Bad xml Path or exe Path");

                    PythonExecuteScript(scriptPaths[i], ref pyRetMsg, ref pyErrMsg);
                    retMsg = pyRetMsg;
                    retErr = pyErrMsg;

                    // An empty result is not logged.
                    if (pyRetMsg.Length > 0)
                        m.wtinfo(pyRetMsg);

                    if (pyErrMsg.Length > 0)
                        m.wterror(pyErrMsg);
                }
            }
            catch (FileNotFoundException)
            {
                // Any FileNotFoundException raised in the block is replaced by this message.
                throw new Exception("FATAL ERROR: Please check that Python 2.5 is installed");
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // PythonInit runs at the start of every Run, so each Run pairs one init with one
                // uninit, even after a failure.
                PythonUnInit();
            }
        }
    }
}
