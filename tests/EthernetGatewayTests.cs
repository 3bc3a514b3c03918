using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace DSwebapp_win.Tests
{
    public class EthernetGatewayTests : FormTest
    {
        [Fact]
        public void RelayThroughTheEthernetGateway()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/ethernet_gateway.py");
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\" " + port);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            List<string> commands = new List<string>();
            using (Process gateway = Process.Start(start))
            {
                gateway.OutputDataReceived += (sender, e) =>
                {
                    lock (commands)
                    {
                        commands.Add(e.Data);
                    }
                };
                gateway.BeginOutputReadLine();
                Func<string[]> received = () =>
                {
                    lock (commands)
                    {
                        return commands.Skip(1).Where(c => c != "setPing()").ToArray();
                    }
                };
                Assert.True(WaitFor(() => commands.Count > 0));

                WriteSettings(s =>
                {
                    s.mSendMode = 1;
                    s.mIPAddress = "127.0.0.1:" + port;
                });
                Open();
                Click("btnStartCom");
                Assert.NotEqual("Unable to locate gateway port.", Field<ToolStripStatusLabel>("StatusLabel").Text);

                Get("/command?cmd=PW(1)");
                Get("/command?cmd=SP(3,100)");
                Get("/command?cmd=DI(3,2)");
                Assert.True(WaitFor(() => received().Length == 3));
                Assert.Equal(new[] { "setPower(1)", "setLocoSpeed(3,100)", "setLocoDirection(3,2)" }, received());

                gateway.Kill();
                gateway.WaitForExit();
            }
            Assert.True(WaitFor(() => Log("listBox_Serial").Any(l => l.StartsWith("[ERR] Http exception : "))));
        }
    }
}
