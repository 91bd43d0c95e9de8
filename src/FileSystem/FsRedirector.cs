/*
 * Lets a 32-bit process on 64-bit Windows (WOW64) reach the native file system by turning file
 * system redirection off and back on, and starts files through the shell under that setting. Each
 * method first asks IsWow64Process about the current process. When the process is not WOW64, or
 * the check fails, the redirection calls are skipped and true is returned. EnableNativeFileSystem
 * must be paired with DisableNativeFileSystem using the value it produced, on the same thread,
 * since the setting applies only to the calling thread.
 */
using System.Runtime.InteropServices;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.FileSystem
{
    public class FsRedirector
    {
        [DllImport("kernel32.dll")]
        private static extern bool IsWow64Process(System.IntPtr hProcess, out bool bWow64Process);

        [DllImport("kernel32.dll")]
        private static extern bool Wow64DisableWow64FsRedirection(out System.IntPtr oldValue);

        [DllImport("kernel32.dll")]
        private static extern bool Wow64RevertWow64FsRedirection(System.IntPtr oldValue);

        [DllImport("shell32.dll")]
        private static extern int ShellExecute(System.IntPtr hWnd,string lpOperation,string lpFile,string lpParam, 
            string lpDirectory,int cmd);

        /// <summary>
        /// On WOW64, oldValue receives the token needed to restore redirection; otherwise it is
        /// left as passed in.
        /// </summary>
        public static bool EnableNativeFileSystem(ref System.IntPtr oldValue)
        {
            bool ret = true;
            bool isWow64 = false;
            bool isWow64Process = false;

            if (IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, out isWow64Process))
            {
                isWow64 = isWow64Process;
            }

            if (isWow64)
            {
                ret = Wow64DisableWow64FsRedirection(out oldValue);
            }

            return ret;
        }

        public static bool DisableNativeFileSystem(System.IntPtr oldValue)
        {
            bool ret = true;
            bool isWow64 = false;
            bool isWow64Process = false;

            if (IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, out isWow64Process))
            {
                isWow64 = isWow64Process;
            }

            if (isWow64)
            {
                ret = Wow64RevertWow64FsRedirection(oldValue);
            }

            return ret;
        }

        /// <summary>
        /// Returns false when the file could not be started.
        /// </summary>
        public static bool StartProcess(string fileName)
        {
            bool bRet = true;

            bool isWow64 = false;
            bool isWow64Process = false;

            if (IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, out isWow64Process))
            {
                isWow64 = isWow64Process;
            }

            if (isWow64)
            {
                System.IntPtr oldValue = new System.IntPtr(0);
                EnableNativeFileSystem(ref oldValue);
                // ShellExecute returns a value greater than 32 on success, so anything up to 32
                // marks failure. Redirection is restored whether or not the start succeeded.
                int ret = ShellExecute(new System.IntPtr(0), "open", fileName, null, null, 1);//SW_SHOWNORMAL
                if (ret <= 32) //error
                {
                    bRet = false;
                }
                DisableNativeFileSystem(oldValue);
            }
            else
            {
                try
                {
                    // Without WOW64 there is no redirection to change, so Process.Start is used,
                    // and any exception is logged and reported as false.
                    System.Diagnostics.Process.Start(fileName);
                }
                catch (System.Exception err)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "FsRedirector.StartProcess", "Process Start Failed: {0}", err.Message);
                    bRet = false;
                }
            }

            return bRet;
        }
    }
}
