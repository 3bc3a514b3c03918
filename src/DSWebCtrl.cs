using System;
using System.Net;

namespace DesktopStation
{
    /// <summary>
    /// Sends commands to an Ethernet gateway with the command request that DSServer answers.
    /// </summary>
    public class DSWebCtrl
    {
        private DownloadStringCompletedEventHandler mCompleted;

        public DSWebCtrl(DownloadStringCompletedEventHandler inCompleted)
        {
            mCompleted = inCompleted;
        }

        public void SendWithGET(string inAddress, string inCommand)
        {
            // A client for each send, so a send goes through while an earlier one is still under way.
            WebClient client = new WebClient();
            client.DownloadStringCompleted += mCompleted;
            client.DownloadStringCompleted += (sender, e) => client.Dispose();
            client.DownloadStringAsync(new Uri("http://" + inAddress + "/command?cmd=" + Uri.EscapeDataString(inCommand)));
        }
    }
}
