/*
 * The entry point allows one running instance: it holds a mutex named after the product, and a
 * second launch brings the existing window forward and then exits. TWACMDll declares the native
 * conversion functions that the form calls.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TWConvertor
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        { 
            bool ret;
            // ret is true only when this call created the mutex and now owns it.
            Mutex mutex = new Mutex(true, Application.ProductName, out ret);
            if (ret)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Main());
                // The mutex is released only after the form closes, so the name stays held for as
                // long as the window is open.
                mutex.ReleaseMutex();
            }
            else
            {
                //得到本进程信息
                Process current = Process.GetCurrentProcess();
                //枚举系统中正在运行的相同名称的进程
                foreach (Process process in Process.GetProcessesByName(current.ProcessName))
                {
                    //排除本进程
                    if (process.Id != current.Id)
                    {
                        // Every other process with the same name has its main window restored to
                        // normal size and brought to the foreground.
                        ShowWindowAsync(process.MainWindowHandle, SW_NORMAL);
                        SetForegroundWindow(process.MainWindowHandle);
                    }
                }
            }
        }

        #region user32.dll
        public const int SW_SHOW = 5;
        private const int SW_NORMAL = 1;
        private const int SW_RESTORE = 9;
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        #endregion
    }

    /// <summary>
    ///  此文件调用C语言编写的DLL。
    /// </summary>
    class TWACMDll
    {
        /// <summary>
        /// Both native functions take input and output paths as strings and return an int, and
        /// Tw2Wav also takes a type argument.
        /// </summary>
        [DllImport(@"twacm.dll")]
        public static extern int Tw2Wav(int type, string i, string o);
        [DllImport(@"twacm.dll")]
        public static extern int Wav2Tw(string i, string o);
    }
}
