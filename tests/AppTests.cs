/*
 * Drives the main window through the FormTest helpers and its HTTP server on port 1192. The tests
 * check the start screen, settings round trips through settings.xml, and the response to a broken
 * settings file. They also start the built program as its own process and relay commands with no
 * gateway.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;
using DesktopStation;
using Xunit;

namespace DSwebapp_win.Tests
{
    public class AppTests : FormTest
    {
        [Fact]
        public void StartShowsTabsPortsAndServerAddresses()
        {
            Open();

            Assert.Equal(new[] { "Start", "Serial Logs", "http logs" },
                Field<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(SerialPort.GetPortNames(), Field<ComboBox>("cBox_SerialPort").Items.Cast<string>());
            // Before any power command, status mode 0 begins with "N,". RelayWithNoGateway shows
            // it turning to "Y," after PW(1).
            Assert.StartsWith("N,", Get("/status?mode=0"));
            // The server URL must use an IPv4 address, and the host link must use the machine
            // name.
            Assert.Matches(@"^http://\d+\.\d+\.\d+\.\d+:1192/$", Field<LinkLabel>("labelServerUrl").Text);
            Assert.Equal("http://" + Dns.GetHostName() + ":1192/", Field<LinkLabel>("labelServerHost").Text);
        }

        [Fact]
        public void SettingsAreSavedOnCloseAndUsedAtTheNextStart()
        {
            Open();
            Assert.Equal(115200, Field<SerialPort>("serialPort").BaudRate);
            ComboBox portBox = Field<ComboBox>("cBox_SerialPort");
            // A port name that is not on the machine is added, so the check does not depend on
            // real hardware.
            portBox.Items.Add("/dev/ttyUSB90");
            portBox.SelectedItem = "/dev/ttyUSB90";
            Field<CheckBox>("cBox_AutoStart").Checked = true;
            // Closing the form is what writes settings.xml, which the next lines read back.
            Form.Close();

            string path = Path.Combine(ConfigDir, "settings.xml");
            AppSetting saved;
            using (FileStream fs = File.OpenRead(path))
            {
                saved = (AppSetting)new XmlSerializer(typeof(AppSetting)).Deserialize(fs);
            }
            Assert.Equal("/dev/ttyUSB90", saved.mPortName);
            Assert.True(saved.mAutoOpenSerialport);
            Assert.Equal(115200, saved.mBaudrate);

            // No gateway, so the auto start can be seen in the pings it sends.
            saved.mSendMode = 2;
            // Saving again keeps the port and the auto start while switching to no gateway.
            saved.SaveToFile(path);
            Open();
            Assert.Equal("/dev/ttyUSB90", Field<SerialPort>("serialPort").PortName);
            // WaitFor pumps the message loop, so pings sent by the restarted form can show up in
            // the serial log.
            Assert.True(WaitFor(() => Log("listBox_Serial").Contains("[SEND] setPing()")));
        }

        [Fact]
        public void BrokenSettingsShowTheMessageAndTheWindowStillOpens()
        {
            Directory.CreateDirectory(ConfigDir);
            File.WriteAllText(Path.Combine(ConfigDir, "settings.xml"), "<broken");
            string caption = null;
            // This is a Windows Forms timer, so it ticks on the UI thread inside the message box's
            // modal loop. Open does not return until that box is closed.
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Event File Open Error");
                if (box != null)
                {
                    caption = box.Text;
                    box.Close();
                }
            };
            closer.Start();
            Open();
            closer.Stop();

            Assert.Equal("Event File Open Error", caption);
            Assert.True(Form.Visible);
            // After the broken file, the port falls back to the default name of a fresh
            // AppSetting.
            Assert.Equal(new AppSetting().mPortName, Field<SerialPort>("serialPort").PortName);
        }

        [Fact]
        public void TheBuiltProgramServesItsPage()
        {
            // The program as a process of its own, from its build output, so the page comes from web/ beside the exe.
            ProcessStartInfo start = new ProcessStartInfo("mono", "DSwebapp_win.exe");
            // The build output folder holds DSwebapp_win.exe and its web folder.
            start.WorkingDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            using (Process program = Process.Start(start))
            {
                try
                {
                    string page = null;
                    // Get throws WebException until the process listens. The exception is
                    // swallowed so that WaitFor keeps retrying for up to 5 s.
                    Assert.True(WaitFor(() =>
                    {
                        try
                        {
                            page = Get("/");
                        }
                        catch (WebException)
                        {
                        }
                        return page != null;
                    }));
                    Assert.Contains("/command?cmd=", page);
                    Assert.Contains("/status?mode=0", page);
                    // WebClient throws on a 404, so the missing file shows up as an exception
                    // carrying the response.
                    WebException missing = Assert.Throws<WebException>(() => Get("/missing.html"));
                    Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
                }
                finally
                {
                    // The process is killed in finally, so it does not outlive a failed assertion
                    // and hold port 1192.
                    program.Kill();
                    program.WaitForExit();
                }
            }
        }

        [Fact]
        public void RelayWithNoGateway()
        {
            WriteSettings(s => s.mSendMode = 2);
            Open();
            Click("btnStartCom");

            Assert.Equal("SUCCESS", Get("/command?cmd=PW(1)"));
            Assert.StartsWith("Y,", Get("/status?mode=0"));
            Get("/command?cmd=SP(3,100)");
            Assert.True(WaitFor(() => Log("listBox_Serial").Contains("[SEND] setLocoSpeed(3,100)")));
            string[] serial = Log("listBox_Serial");
            // The reply must be logged directly after its send, with no other line in between.
            Assert.Equal("[RECV]200 Ok", serial[System.Array.IndexOf(serial, "[SEND] setLocoSpeed(3,100)") + 1]);
            Assert.Contains("[Recv] SP(3,100)", Log("listBox_Http"));
            // At least two pings show that the ping repeats, not that it was sent once.
            Assert.True(WaitFor(() => Log("listBox_Serial").Count(l => l == "[SEND] setPing()") >= 2));

            Get("/command?cmd=PW(0)");
            Assert.StartsWith("N,", Get("/status?mode=0"));
        }
    }
}
