/*
 * Starts the program: it turns on visual styles and DevExpress skins, then looks for another
 * running process with the same name. If none is found it runs the WorkCard form. Otherwise it
 * posts a custom thread message to that process and exits without opening a form.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;

using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace WorkCard
{
    static class Program
    {
        /// <summary>
        /// Win32 PostThreadMessage from user32. It queues a message to a thread and returns at
        /// once, returning false if the message could not be posted.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostThreadMessage")]
        public static extern bool PostThreadMessage(int threadId, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Skin registration and the default style are set before any form is created, so the
            // first form is already drawn with the skin.
            BonusSkins.Register(); //加载Skins样式.
            SkinManager.EnableFormSkins();  //启用窗体皮肤.
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style"); //设置默认的皮肤样式.

            Process instance = RunningInstance();
            if (instance == null)
            {
                Application.Run(new WorkCard());
            }
            else
            {
                HandleRunningInstance(instance);
            }
        }

        private static Process RunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            // Candidates are matched by process name only, so any executable sharing this name is
            // listed too.
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);

            foreach (Process process in processes)
            {
                // The path test compares this assembly's location (slashes turned into
                // backslashes) with the current process's own main module file. Other processes
                // are told apart only by Id.
                if (process.Id != currentProcess.Id &&
                    Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == currentProcess.MainModule.FileName)
                {
                    return process;
                }
            }

            return null;
        }

        private static void HandleRunningInstance(Process instance)
        {
            int threadId;
            Process[] processs;

            processs = Process.GetProcessesByName(instance.ProcessName);
            Process currentProcess = Process.GetCurrentProcess();

            if (processs.Length > 0)
            {
                if (processs[0].Id == currentProcess.Id)
                {
                    // When the current process is listed first, the other instance is read from
                    // index 1, which needs at least two entries in the list.
                    threadId = Process.GetProcessById(processs[1].Id).Threads[0].Id;
                }
                else
                {
                    threadId = Process.GetProcessById(processs[0].Id).Threads[0].Id;
                }

                // Message 0xABCD goes to the first listed thread of the other process, with both
                // parameters zero.
                PostThreadMessage(threadId, 0xABCD, IntPtr.Zero, IntPtr.Zero);
            }

            return;
        }
    }
}
