/*
 * Runs the web app's main window on the message loop.
 */
using System;
using System.Windows.Forms;

namespace DSwebapp_win
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm_webapp());
        }
    }
}
