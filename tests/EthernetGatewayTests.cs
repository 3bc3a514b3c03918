/*
 * Starts the ethernet_gateway.py script on a free local port and points settings at it in mode 1.
 * It then checks that three browser commands reach the script translated and in order. Once the
 * script has stopped, the form must log an HTTP exception.
 */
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
            // Port 0 makes the OS pick a free port. The listener is stopped right away so the
            // script can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            using (StandIn gateway = new StandIn("ethernet_gateway.py", port.ToString()))
            {
                WriteSettings(s =>
                {
                    s.mSendMode = 1;
                    // Name is the script's first output line, used as the host[:port] gateway
                    // address.
                    s.mIPAddress = gateway.Name;
                });
                Open();
                Click("btnStartCom");
                Assert.NotEqual("Unable to locate gateway port.", Field<ToolStripStatusLabel>("StatusLabel").Text);

                Get("/command?cmd=PW(1)");
                Get("/command?cmd=SP(3,100)");
                Get("/command?cmd=DI(3,2)");
                // Pings arrive at their own times, so they are left out of both the count and the
                // order check.
                Assert.True(WaitFor(() => gateway.Lines.Count(c => c != "setPing()") == 3));
                Assert.Equal(new[] { "setPower(1)", "setLocoSpeed(3,100)", "setLocoDirection(3,2)" },
                    gateway.Lines.Where(c => c != "setPing()"));
            }
            // Disposing the StandIn has ended the script, so a later send to the gateway fails and
            // is logged.
            Assert.True(WaitFor(() => Log("listBox_Serial").Any(l => l.StartsWith("[ERR] Http exception : "))));
        }
    }
}
