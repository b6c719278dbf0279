/*
 * Starts the program by running MainForm as the main window on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace 非建筑物阴影剔除
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
