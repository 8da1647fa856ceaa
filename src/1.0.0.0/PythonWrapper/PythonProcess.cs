/*
 * Runs Python scripts as separate python.exe child processes and streams each output line to the
 * stlibs object, stdout to wtinfo and stderr to wterror. The constructors choose the interpreter:
 * either an explicit path, or the "software" value under "PYCONFIG" in pyconfig.ini. If that value
 * is empty, a probe of fixed install folders is used. PyAcriptsExecute runs the scripts one after
 * another on a single Process object. It passes -u plus the optional ScriptArguments, raises
 * RunningPyProcess after each start, and waits for each exit before starting the next, limited by
 * TimeoutMs when that is set.
 */
using System;
using System.Diagnostics;
using stlibs;
using System.IO;
using Intel.SSR.Common.Paths;
using Intel.SSR.Formats.Ini;

namespace Intel.SSR.Wrappers.PythonWrapper
{
    /// <summary>
    /// Handlers get the just-started Process while the script is still running.
    /// </summary>
    public delegate void RunningPythonProcess(Process pyProcess);
    public class PythonProcess
    {
        private Process pyProcess;
        private stlibs.stlibs m;
        /// <summary>
        /// Zero means no time limit; only a positive value enables the timed wait.
        /// </summary>
        private int timeout = 0;
        public event RunningPythonProcess RunningPyProcess;
        /// <summary>
        /// This constructor sets neither m nor PySoftVersion; PySoftVersion must be assigned before
        /// PyAcriptsExecute, which dereferences it.
        /// </summary>
        public PythonProcess()
        {

        }
        /// <summary>
        /// execute python script
        /// </summary>
        /// <param name="m">messages object</param>
        /// <param name="fullPathToPythonExeFile">py.exe path to python (e.g. C:\Phyton27\</param>
        public PythonProcess(stlibs.stlibs m, string fullPathToPythonExeFile)
        {
            this.m = m;
            PySoftVersion = fullPathToPythonExeFile;
            // The path is checked here, so a wrong path fails at construction rather than at
            // execution.
            if (!File.Exists(PySoftVersion))
                throw new Exception(string.Format("{0} python version is not installed on this machine! specify correct path to installed python version. Example: 'C:\\Python27\\python.exe'",PySoftVersion));
        }

        /// <summary>
        /// execute python script
        /// </summary>
        /// <param name="m">messages object</param>
        public PythonProcess(stlibs.stlibs m)
        {
            this.m = m;
            // Field initializers run before the constructor body, so pathToIniFile is already set
            // here.
            PySoftVersion = Intel.SSR.Formats.Ini.IniControl.IniReadValue(pathToIniFile, "PYCONFIG", "software");
            try
            {
                // The return skips the File.Exists check below, because detection only returns
                // paths it found on disk.
                if (PySoftVersion == string.Empty) //detect installed python
                {                    
                    PySoftVersion = DetectPythonInstallation();
                    return;
                }
            }
            catch(Exception exp)
            {
                throw exp;
            }
            // A non-empty configured path that does not exist throws here.
            if (!File.Exists(PySoftVersion))
                throw new Exception(string.Format("{0} python version is not installed on this machine! Go to python settings and select python version. Example: 'C:\\Python27\\python.exe'",PySoftVersion));
        }

        /// <summary>
        /// execute python script
        /// </summary>
        /// <param name="scriptArguments">arguments of the script. Example: "Test.py -config Test.xml -verbose yes"</param>
        /// <param name="m">messages object</param>
        public PythonProcess(string scriptArguments, stlibs.stlibs m)
            : this(m)
        {
            // The (m) constructor has already resolved the interpreter before the arguments are
            // stored.
            ScriptArguments = scriptArguments;
        }

        /// <summary>
        /// execute python script
        /// </summary>
        /// <param name="m">messages object</param>
        /// <param name="fullPathToPythonExeFile">py.exe path to python (e.g. C:\Phyton27\python.exe</param>
        /// <param name="scriptArguments">arguments of the script. Example: "Test.py -config Test.xml -verbose yes"</param>
        public PythonProcess(stlibs.stlibs m, string fullPathToPythonExeFile, string scriptArguments)
            : this(m, fullPathToPythonExeFile)
        {
            ScriptArguments = scriptArguments;
        }
        public string PySoftVersion { get; set;} //  default py.exe path
        /// <summary>
        /// Resolves to pyconfig.ini inside Paths.CurrentDirectory.
        /// </summary>
        private string pathToIniFile = Path.Combine(Paths.CurrentDirectory, "pyconfig.ini");
        public string ScriptArguments { get; set; }

        /// <summary>
        /// In miliseconds, infinite = 0
        /// </summary>
        public int TimeoutMs
        {
            set
            {
                timeout = value;
            }
        }

        /// <summary>
        /// Folders are probed in a fixed order: 2.6, 2.7, 2.5, 3.3, then 3.6. If both Python27 and
        /// Python36 exist, Python27 wins.
        /// </summary>
        private string DetectPythonInstallation()
        {            
            if (File.Exists(@"C:\Python26\python.exe"))
                return @"C:\Python26\python.exe";
            if (File.Exists(@"C:\Python27\python.exe"))
                return @"C:\Python27\python.exe";
            if (File.Exists(@"C:\Python25\python.exe"))
                return @"C:\Python25\python.exe";
            if (File.Exists(@"C:\Python33\python.exe"))
                return @"C:\Python33\python.exe";
            if (File.Exists(@"C:\Python36\python.exe"))
                return @"C:\Python36\python.exe";
            throw new Exception("Can not detect installed python version");
        }

        /// <summary>
        /// Execute list of python scripts with arguments.
        /// </summary>
        /// <param name="pyscripts">Python Scripts (with paths) for processing. 
        /// Example 1 " PythonProcess.Proc("c:\Python35\Program Files\Python36\python.exe", "script1.py", "script2.py")"
        /// Example 2 " PythonProcess.Proc("C:\Python35\Program Files\Python36\python.exe", "script_name.py verbose yes -config C:\xxxxx\xxxx\xxxxx\config.xml")
        /// "</param>
        public void PyAcriptsExecute(params string[] pyscripts)
        {
            try
            {
                // One Process object and one pair of handlers serve every script in the loop.
                pyProcess = new Process();
                pyProcess.OutputDataReceived += OnOutputDataReceivedMsg;
                pyProcess.ErrorDataReceived += OnErrorDataReceivedMsg;
                // Stream redirection needs UseShellExecute off.
                pyProcess.StartInfo.UseShellExecute = false;
                pyProcess.StartInfo.RedirectStandardOutput = true;
                pyProcess.StartInfo.RedirectStandardError = true;
                pyProcess.StartInfo.CreateNoWindow = true;

                //default python 
                pyProcess.StartInfo.FileName = PySoftVersion.ToString();   

                // -u option enable python global flags unbuffer(-u)
                for (int i = 0; i < pyscripts.Length; i++)
                {
                    // Unlike other failures, a missing script is only logged; the loop continues
                    // with the next one.
                    if (!File.Exists(pyscripts[i]))
                    {
                        m.wterror("{0} path cannot be found!", pyscripts[i]);
                        continue;
                    }
                    // For script C:\t\a.py and arguments "-v yes", this gives -u "C:\t\a.py" -v
                    // yes. The -u flag turns off Python's output buffering, so lines arrive while
                    // the script runs.
                    if (string.IsNullOrEmpty(ScriptArguments))
                        pyProcess.StartInfo.Arguments = string.Format("{0} \"{1}\" ", "-u", pyscripts[i]);
                    else
                        pyProcess.StartInfo.Arguments = string.Format("{0} \"{1}\" {2}", "-u", pyscripts[i], ScriptArguments);                    

                    pyProcess.Start();
                    // Asynchronous reading can begin only after Start; each line is then delivered
                    // to the handlers below on a separate thread.
                    pyProcess.BeginOutputReadLine();
                    pyProcess.BeginErrorReadLine();
                    //call event
                    if (RunningPyProcess != null)
                        RunningPyProcess(pyProcess);

                    // When the timed wait expires, this throws and the remaining scripts are not
                    // started.
                    if ((timeout > 0) && (!pyProcess.WaitForExit(timeout)))
                        throw new Exception(string.Format("Timeout: Python script {0}!", pyscripts[i]));
                    // After the timed wait, this untimed wait also lets the asynchronous readers
                    // deliver the last lines before the reads are cancelled.
                    pyProcess.WaitForExit();                    
                    // Both reads are stopped so the next iteration can begin them again on the
                    // same Process.
                    pyProcess.CancelOutputRead();
                    pyProcess.CancelErrorRead();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Redirect stdstream handled here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnOutputDataReceivedMsg(object sender, DataReceivedEventArgs e)
        {
            try
            {
                // A null Data marks the end of the stream and is not logged; logging exceptions
                // are swallowed so they do not escape the reader thread.
                if (((e != null) && (e.Data != null)))
                    if (m != null)
                        m.wtinfo(e.Data);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This mirrors the stdout handler but sends stderr lines to wterror.
        /// </summary>
        void OnErrorDataReceivedMsg(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (((e != null) && (e.Data != null)))
                    if (m != null)
                        m.wterror(e.Data);
            }
            catch (Exception) { }
        }
    }
}
