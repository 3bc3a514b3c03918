/*
 * Tests run the main form against a serial gateway script started once for the test class. Each
 * test writes settings holding the gateway's port name, opens the form, clicks its buttons and
 * reads its private fields by name, and uses HTTP requests to the form's server to queue commands
 * or read status. The gateway records every line it receives in Lines, which tests poll with
 * WaitFor, and Say makes it send text back. Reply waits for that text and then calls the form's
 * receive handler directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DSwebapp_win.Tests
{
    /// <summary>
    /// The serial gateway stand-in, running for a test class. Needs the test host started with
    /// LD_PRELOAD=stubs/modemctl.so, as the README's test command does.
    /// </summary>
    public class SerialGateway : StandIn
    {
        public SerialGateway()
            : base("serial_gateway.py", "")
        {
        }
    }

    /// <summary>
    /// xUnit builds one SerialGateway for the whole class and a new instance of this class for each
    /// test, so all tests share one gateway and its Lines.
    /// </summary>
    public class SerialGatewayTests : FormTest, IClassFixture<SerialGateway>
    {
        private readonly SerialGateway mGateway;

        public SerialGatewayTests(SerialGateway inGateway)
        {
            mGateway = inGateway;
            // This runs before every test. PortThatIsMissingOrCannotOpen overwrites the port name
            // before it opens the form.
            WriteSettings(s => s.mPortName = inGateway.Name);
        }

        [Fact]
        public void RelayThroughTheSerialGateway()
        {
            Open();
            Assert.Contains(mGateway.Name, Field<ComboBox>("cBox_SerialPort").Items.Cast<string>());
            Click("btnStartCom");
            Assert.Equal("Stop Communication", Field<ToolStripButton>("btnStartCom").Text);
            // A ping line reaching the gateway shows that the port opened and the form is sending.
            Assert.True(WaitFor(() => mGateway.Lines.Contains("setPing()")));
            // A port picked while this one is open is used from the next start.
            ComboBox portBox = Field<ComboBox>("cBox_SerialPort");
            portBox.Items.Add("/dev/ttyUSB90");
            portBox.SelectedItem = "/dev/ttyUSB90";

            // Queued together before the next tick, so they must leave oldest first.
            Get("/command?cmd=PW(1)");
            Get("/command?cmd=SP(3,100)");
            Get("/command?cmd=FN(3,0,1)");
            Get("/command?cmd=" + Uri.EscapeDataString("note##"));
            Get("/command?cmd=gS8");
            Assert.True(WaitFor(() => mGateway.Lines.Contains("getS88(1)") && mGateway.Lines.Contains("setLocoFunction(3,0,1)")));
            // The periodic ping and S88 poll lines are filtered out, leaving the three translated
            // commands in queue order. note## produces no gateway line and shows up only in the
            // HTTP log.
            Assert.Equal(new[] { "setPower(1)", "setLocoSpeed(3,100)", "setLocoFunction(3,0,1)" },
                mGateway.Lines.Where(l => l != "setPing()" && l != "getS88(1)").ToArray());
            Assert.True(WaitFor(() => Log("listBox_Http").Contains("note")));

            Click("btnStartCom");
            Assert.False(Field<SerialPort>("serialPort").IsOpen);
            Assert.Equal("Start Communication", Field<ToolStripButton>("btnStartCom").Text);
            // setPower(0) must be the last line the gateway saw after stopping.
            Assert.True(WaitFor(() => mGateway.Lines.Last() == "setPower(0)"));
            Assert.Equal("/dev/ttyUSB90", Field<SerialPort>("serialPort").PortName);
        }

        [Fact]
        public void ReplyRules()
        {
            Open();
            // With the timer stopped no command goes out, so the gateway sends only what the test
            // makes it say.
            Click("btnStartCom");
            Field<System.Windows.Forms.Timer>("timerMain").Enabled = false;

            // Each numeric reply sets the command status label: 300 gives Error, 100 gives Reset
            // and 200 gives Received.
            Reply("300 Command error\n");
            Assert.Equal("Error", Field<ToolStripStatusLabel>("CommandStatusLabel").Text);
            Reply("100 Ready\n");
            Assert.Equal("Reset", Field<ToolStripStatusLabel>("CommandStatusLabel").Text);
            Reply("200 Ok\n");
            Assert.Equal("Received", Field<ToolStripStatusLabel>("CommandStatusLabel").Text);

            Reply("@PWR,1\n");
            // The first field of status mode 0 follows the last @PWR value: Y for 1, N for 0.
            Assert.StartsWith("Y,", Get("/status?mode=0"));
            Reply("@PWR,0\n");
            Assert.StartsWith("N,", Get("/status?mode=0"));

            // A partial line leaves the S88 field empty until the newline in "02\n" completes
            // "@S88,0102".
            Reply("@S88,01");
            Assert.Equal("", S88Field());
            Reply("02\n");
            Assert.Equal("10201000000", S88Field());
        }

        [Fact]
        public void PortThatIsMissingOrCannotOpen()
        {
            WriteSettings(s => s.mPortName = "/dev/ttyNone");
            Open();
            Click("btnStartCom");

            Assert.Equal("/dev/ttyNone is not available.", Field<ToolStripStatusLabel>("StatusLabel").Text);
            Assert.False(Field<SerialPort>("serialPort").IsOpen);

            // Listed, but its device has gone.
            string gone = "/dev/ttyUSB" + Process.GetCurrentProcess().Id;
            // This creates a dangling symlink named after this process id, so concurrent runs get
            // different names. The finally block deletes it even when an assertion fails.
            Process.Start("ln", "-s /nonexistent " + gone).WaitForExit();
            try
            {
                ComboBox portBox = Field<ComboBox>("cBox_SerialPort");
                portBox.Items.Add(gone);
                portBox.SelectedItem = gone;
                Click("btnStartCom");
                Assert.Equal("No such file or directory", Field<ToolStripStatusLabel>("StatusLabel").Text);
                Assert.Equal("Start Communication", Field<ToolStripButton>("btnStartCom").Text);
            }
            finally
            {
                File.Delete(gone);
            }
        }

        /// <summary>
        /// The gateway says the text; once it has reached the port, the form's DataReceived handler
        /// is called, as Mono never raises that event itself.
        /// </summary>
        private void Reply(string inText)
        {
            SerialPort port = Field<SerialPort>("serialPort");
            // Each \n arrives as \r\n, so "200 Ok\n" waits for 8 bytes.
            int expected = inText.Replace("\n", "\r\n").Length;
            mGateway.Say(inText);
            DateTime end = DateTime.Now.AddSeconds(5);
            // This waits at most 5 seconds; the handler is still called if the bytes never arrive.
            while (port.BytesToRead < expected && DateTime.Now < end)
            {
                Thread.Sleep(10);
            }
            // The private handler is invoked by reflection with null event arguments.
            typeof(MainForm_webapp).GetMethod("serialPort_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { port, null });
            // This runs pending work on the form's message loop before the test reads any label.
            Application.DoEvents();
        }

        private string S88Field()
        {
            // The S88 value is the ninth comma field of the first semicolon section of status mode
            // 0.
            return Get("/status?mode=0").Split(';')[0].Split(',')[8];
        }
    }
}
