using System;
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
            RemoveConfig();
        }

        public virtual void Dispose()
        {
            if (Form != null)
            {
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
            AppSetting setting = new AppSetting();
            inEdit(setting);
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
            return (T)typeof(MainForm_webapp).GetField(inName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        protected string[] Log(string inListBox)
        {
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
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!inCondition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        protected static string Get(string inPath)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString("http://localhost:1192" + inPath);
            }
        }
    }
}
