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
            StringBuilder tempStirng = new StringBuilder(pathToPy);
            Encoding encoding = Encoding.UTF8;
            byte[] firstArr = null;
            byte[] secondArr = null;
            IntPtr BufferMsg = IntPtr.Zero;
            IntPtr BufferErrMsg = IntPtr.Zero;
            int MsgLen = 0;
            int ErrMsgLen = 0;
            try
            {
                BufferMsg = Marshal.AllocHGlobal(100);
                BufferErrMsg = Marshal.AllocHGlobal(100);
                PyExecuteScript(tempStirng, BufferMsg, out MsgLen, BufferErrMsg, out ErrMsgLen);

                firstArr = new Byte[MsgLen];
                secondArr = new Byte[ErrMsgLen];

                Marshal.Copy(BufferMsg, firstArr, 0, firstArr.Length);
                Marshal.Copy(BufferErrMsg, secondArr, 0, secondArr.Length);
                retMsg = encoding.GetString(firstArr).Trim();;
                retErrMsg = encoding.GetString(secondArr).Trim();;
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Marshal.FreeHGlobal(BufferMsg);
                Marshal.FreeHGlobal(BufferErrMsg);
            }
        }
    }
}
