/*
 * Shared base for the form tests. It opens MainForm_webapp in the test process, reaches its
 * private controls by field name through reflection, and pumps the message loop while waiting on
 * conditions. StandIn runs a Python script from stubs as a child process and collects the lines it
 * prints on another thread. Tests run one after another because they share the config folder and
 * port 1192.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DesktopStation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DSwebapp_win.Tests
{
    /// <summary>
    /// Runs the program's main window inside the test host; its config folder, beside the test
    /// host, is removed before and after each test.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        protected static readonly string ConfigDir = Path.Combine(Application.StartupPath, "config");
        protected MainForm_webapp Form;

        protected FormTest()
        {
            // Removing the folder before each test stops a settings file left by an earlier run
            // from changing this one.
            RemoveConfig();
        }

        public virtual void Dispose()
        {
            if (Form != null)
            {
                // Closing writes settings.xml, so the form must close before the config folder is
                // removed.
                Form.Close();
            }
            RemoveConfig();
        }

        private static void RemoveConfig()
        {
            if (Directory.Exists(ConfigDir))
            {
                Directory.Delete(ConfigDir, true);
            }
        }

        protected static void WriteSettings(Action<AppSetting> inEdit)
        {
            // Edits start from the defaults of a fresh AppSetting. Only what the lambda sets
            // differs.
            AppSetting setting = new AppSetting();
            inEdit(setting);
            // SaveToFile needs the folder to exist.
            Directory.CreateDirectory(ConfigDir);
            setting.SaveToFile(Path.Combine(ConfigDir, "settings.xml"));
        }

        protected void Open()
        {
            Form = new MainForm_webapp();
            Form.Show();
            Application.DoEvents();
        }

        protected T Field<T>(string inName)
        {
            // GetField returns null for an unknown name, so a wrong control name throws here
            // instead of returning a default.
            return (T)typeof(MainForm_webapp).GetField(inName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        protected string[] Log(string inListBox)
        {
            // Trailing newlines are trimmed so log entries compare equal to plain strings.
            return Field<ListBox>(inListBox).Items.Cast<string>().Select(s => s.TrimEnd('\n')).ToArray();
        }

        protected void Click(string inButton)
        {
            Field<ToolStripButton>(inButton).PerformClick();
        }

        /// <summary>
        /// Runs the message loop, so the timer ticks, until the condition holds or 5 s have passed.
        /// </summary>
        protected static bool WaitFor(Func<bool> inCondition)
        {
            // Example: a condition still false after 5 s makes the method return false, which the
            // caller's Assert.True reports.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!inCondition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                // The short sleep keeps the loop from spinning at full speed between checks.
                Thread.Sleep(10);
            }
            return true;
        }

        protected static string Get(string inPath)
        {
            using (WebClient client = new WebClient())
            {
                // The port is fixed at 1192, the same port shown in the form's server links.
                return client.DownloadString("http://localhost:1192" + inPath);
            }
        }
    }

    /// <summary>
    /// A stand-in of stubs/ as a process: its first output line is its name, the others are what it
    /// received; what is said to it goes to its input.
    /// </summary>
    public class StandIn : IDisposable
    {
        public string Name;
        private readonly Process mProcess;
        private readonly List<string> mLines = new List<string>();

        public StandIn(string inScript, string inArguments)
        {
            // The script is found four folders up from the test output folder.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs", inScript);
            // The script path is quoted so a folder with spaces stays one argument.
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\" " + inArguments);
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            mProcess = Process.Start(start);
            // This handler runs on a reader thread, so the first line, Name, and every later line
            // are set under the lock.
            mProcess.OutputDataReceived += (sender, e) =>
            {
                lock (mLines)
                {
                    if (Name == null)
                    {
                        Name = e.Data;
                    }
                    else
                    {
                        mLines.Add(e.Data);
                    }
                }
            };
            mProcess.BeginOutputReadLine();
            // The constructor blocks until the first line has arrived, so callers can use Name at
            // once.
            while (Name == null)
            {
                Thread.Sleep(10);
            }
        }

        public string[] Lines
        {
            get
            {
                lock (mLines)
                {
                    // A copy is returned under the lock, because the reader thread may add lines
                    // while the caller enumerates.
                    return mLines.ToArray();
                }
            }
        }

        public void Say(string inText)
        {
            mProcess.StandardInput.Write(inText);
            mProcess.StandardInput.Flush();
        }

        /// <summary>
        /// Stops it at the end of its input, or after a second.
        /// </summary>
        public void Dispose()
        {
            if (!mProcess.HasExited)
            {
                // Closing the input tells the script that its input has ended.
                mProcess.StandardInput.Close();
                if (!mProcess.WaitForExit(1000))
                {
                    mProcess.Kill();
                }
                // Waiting again after Kill ensures the process is gone before Dispose returns.
                mProcess.WaitForExit();
            }
        }
    }
}
