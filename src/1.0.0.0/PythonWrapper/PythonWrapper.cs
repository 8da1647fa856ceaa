using System;
using System.Text;
using System.Runtime.InteropServices;
using stlibs;

namespace Intel.SSR.Wrappers.PythonWrapper
{
    /// <summary>
    /// This class implements the Common Wrapper class
    /// </summary>
    public class PythonCommonWrapper
    {
        /// <summary>
        /// The native library is loaded by the platform loader on the first call into it, not when
        /// this class loads.
        /// </summary>
        public const string DLL_PATH = "PyWrapper.dll";

        /// <summary>
        /// Dll call, Init of the python wrapper 
        /// </summary>
        [DllImport(DLL_PATH, CharSet = CharSet.Auto, EntryPoint = "_Py_Init@0")]
        static extern void PyInit();

        /// <summary>
        /// Dll call, UnInit of the python wrapper      
        /// </summary>
        [DllImport(DLL_PATH, CharSet = CharSet.Auto, EntryPoint = "_Py_UnInit@0")]
        static extern void PyUnInit();


        /// <summary>
        /// Dll call, execute python script
        /// </summary>
        /// <param name="pathToPy"></param>
        /// <param name="voidPointerMsg"></param>
        /// <param name="voidPointerMsgLen"></param>
        /// <param name="voidPointerErrMsg"></param>
        /// <param name="voidPointerErrMsgLen"></param>
        [DllImport(DLL_PATH, CharSet = CharSet.Auto, EntryPoint = "_Py_ExecuteScript@20")]
        static extern bool PyExecuteScript([MarshalAs(UnmanagedType.LPStr)] StringBuilder pathToPy,
                                       IntPtr voidPointerMsg, out int voidPointerMsgLen, IntPtr voidPointerErrMsg, out int voidPointerErrMsgLen);

        /// <summary>
        /// Init of the python wrapper
        /// </summary>
        public void PythonInit()
        {
            PyInit();
        }


        /// <summary>
        /// UnInit of the python wrapper
        /// </summary>
        public void PythonUnInit()
        {
            PyUnInit();
        }

        /// <summary>
        /// execute python Script
        /// </summary>
        /// <param name="pathToPy">python script path</param>
        /// <param name="retMsg">returned string</param>
        /// <param name="retErrMsg">returned string from 2 stream</param>
        /// <returns></returns>
        public bool PythonExecuteScript(String pathToPy,ref string retMsg, ref string retErrMsg)
        {
            // The path is passed to native code as an ANSI (LPStr) string.
            StringBuilder pathBuffer = new StringBuilder(pathToPy);
            byte[] msgBytes = null;
            byte[] errMsgBytes = null;
            IntPtr BufferMsg = IntPtr.Zero;
            IntPtr BufferErrMsg = IntPtr.Zero;
            int MsgLen = 0;
            int ErrMsgLen = 0;
            try
            {
                // Each buffer is 100 bytes of unmanaged memory. The native call writes text there
                // and reports its length through the out parameter.
                BufferMsg = Marshal.AllocHGlobal(100);
                BufferErrMsg = Marshal.AllocHGlobal(100);
                // The bool result is not examined. PythonExecuteScript returns true whenever no
                // exception occurs.
                PyExecuteScript(pathBuffer, BufferMsg, out MsgLen, BufferErrMsg, out ErrMsgLen);

                // A reported length of 0 gives an empty array and so an empty string.
                msgBytes = new Byte[MsgLen];
                errMsgBytes = new Byte[ErrMsgLen];

                Marshal.Copy(BufferMsg, msgBytes, 0, msgBytes.Length);
                Marshal.Copy(BufferErrMsg, errMsgBytes, 0, errMsgBytes.Length);
                // The bytes are read as UTF-8 and surrounding whitespace is trimmed.
                retMsg = Encoding.UTF8.GetString(msgBytes).Trim();
                retErrMsg = Encoding.UTF8.GetString(errMsgBytes).Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // FreeHGlobal ignores IntPtr.Zero, so both frees run even if an allocation failed
                // before its buffer was assigned.
                Marshal.FreeHGlobal(BufferMsg);
                Marshal.FreeHGlobal(BufferErrMsg);
            }
        }
    }
}
