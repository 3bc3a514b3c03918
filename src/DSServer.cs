using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DesktopStation
{
    /// <summary>
    /// HTTP server for the browser app, on all interfaces.
    /// GET /command?cmd=text hands the text to the receive handler and answers SUCCESS;
    /// GET /status?mode=n answers what the status handler returns for mode n;
    /// any other path answers the file of that name in web/ beside the exe (index.html for /).
    /// </summary>
    public class DSServer
    {
        public string ExePath;

        private Action<string> mReceive;
        private Func<int, string> mStatus;
        private int mPort;
        private HttpListener mListener;

        public DSServer(Action<string> inReceive, Func<int, string> inStatus, int inPort)
        {
            mReceive = inReceive;
            mStatus = inStatus;
            mPort = inPort;
        }

        public string UrlPath
        {
            get
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;

                return "http://" + address + ":" + mPort + "/";
            }
        }

        public string HostnamePath
        {
            get { return "http://" + Dns.GetHostName() + ":" + mPort + "/"; }
        }

        public void Start()
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add("http://*:" + mPort + "/");
            mListener.Start();

            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start(mListener);
        }

        public void Stop()
        {
            if (mListener != null)
            {
                mListener.Close();
            }
        }

        private void Listen(object inListener)
        {
            HttpListener listener = (HttpListener)inListener;

            // Requests are handled one at a time, so commands keep the order they came in.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                HttpListenerResponse response = context.Response;
                byte[] body;

                switch (context.Request.Url.AbsolutePath)
                {
                    case "/command":
                        mReceive(context.Request.QueryString["cmd"] ?? "");
                        body = Encoding.UTF8.GetBytes("SUCCESS");
                        break;
                    case "/status":
                        body = Encoding.UTF8.GetBytes(mStatus(DSCommon.ParseStrToInt(context.Request.QueryString["mode"])));
                        break;
                    default:
                        // Any other path is a file of the browser app in web/ beside the exe.
                        string localPath = context.Request.Url.LocalPath;
                        string fileName = Path.Combine(ExePath, "web", localPath == "/" ? "index.html" : localPath.TrimStart('/'));
                        if (File.Exists(fileName))
                        {
                            if (fileName.EndsWith(".html"))
                            {
                                response.ContentType = "text/html; charset=utf-8";
                            }
                            body = File.ReadAllBytes(fileName);
                        }
                        else
                        {
                            response.StatusCode = 404;
                            body = new byte[0];
                        }
                        break;
                }

                try
                {
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
