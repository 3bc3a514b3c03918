/*
 * Bridges a local HTTP command server to a model-railway command station reached by serial port or
 * Ethernet, and reports the station's state back to web clients. Web commands reach
 * GetWebReceivedSerialCommand through the DSServer callback; short codes are expanded, power state
 * is noted, and the text is queued in SendingList on the UI thread. timerMain_Tick, which the
 * designer sets to 50 ms, adds periodic ping and S88 requests and sends at most one queued command
 * per tick through SendToGateway. Serial replies arrive on a SerialPort worker thread in
 * serialPort_DataReceived, are split into lines, and are parsed into gControlMode, BufferS88 and
 * the status label. GetWebStatus reads those fields back for the web. Load must run before
 * StartComm and the send helpers, because it starts the server and fills gAppSettings from
 * settings.xml; FormClosing writes the settings back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

using DesktopStation;

namespace DSwebapp_win
{
    public partial class MainForm_webapp : Form
    {
        /// <summary>
        /// Holds received serial text across DataReceived calls. Only text up to the last '\n' is
        /// consumed, so a partial line waits here for the rest.
        /// </summary>
        private string SerialBuftext = "";
        /// <summary>
        /// SetRecvConnectCheck sets this to 0 after "200 Ok", 1 after a 3xx error and 2 after a
        /// Ready line. The start value of 2 matches the Ready state.
        /// </summary>
        private int CheckRailuinoResponse = 2;

        // GLOBAL OBJECTS
        private AppSetting gAppSettings;  // Use as a global property data.
        /// <summary>
        /// Serves the web API: it calls back into GetWebReceivedSerialCommand for commands and
        /// GetWebStatus for status polls.
        /// </summary>
        private DSServer AppServer;
        /// <summary>
        /// Carries commands over HTTP GET when mSendMode is 1; HttpUploadCompleted receives the
        /// results.
        /// </summary>
        public DSWebCtrl WebControl;

        /// <summary>
        /// Web commands are inserted at index 0, and timerMain_Tick sends the last element, so they
        /// leave in arrival order. Ping and getS88 entries are appended at the end, so they go out
        /// on the next tick, ahead of any waiting web commands.
        /// </summary>
        private List<string> SendingList;   // [0]:latest-command-data [1]- : Queue command data
        private List<string> CheckingList;  // Reserve to cutend unexpected error code value

        /// <summary>
        /// HttpUploadCompleted counts this down by one per non-"SUCCESS" reply while it is above
        /// zero.
        /// </summary>
        private int DelayReceiveHTTP;
        /// <summary>
        /// Incremented by serial read errors and by failed sends while power is on, and reset by
        /// each successful send. This limits the Err 102 message to six lines per run of failures.
        /// </summary>
        private int Counter_ComErr;
        private int Counter_Timeout;
        /// <summary>
        /// Counts 3xx replies from the gateway, capped at 255.
        /// </summary>
        private int Counter_GatewayError;
        /// <summary>
        /// Sequence number in each getStatus reply, cycling 0 to 99.
        /// </summary>
        private int Counter_Sendseq;

        /// <summary>
        /// Matches CmdDefaultAPIs by index; for example "PW" becomes "setPower" and "GV" becomes
        /// "getLocoConfig". The two arrays must keep the same length and order.
        /// </summary>
        private string[] CmdShortAPIs = { "SP", "FN", "DI", "TO", "CO", "PG", "PW", "RS", "GV", "SV" };
        private string[] CmdDefaultAPIs = { "setLocoSpeed", "setLocoFunction", "setLocoDirection", "setTurnout", "cutout", "setPing", "setPower", "reset", "getLocoConfig", "setLocoConfig" };

        private string BufferS88;
        /// <summary>
        /// Becomes 1 when a web command contains "gS8", which turns on periodic getS88(1) polling
        /// in timerMain_Tick.
        /// </summary>
        private int FlagS88Comm;
        /// <summary>
        /// Cycles 0 to 8, and getS88(1) is queued only at 0, so S88 is polled every 9 ticks (450 ms
        /// at 50 ms).
        /// </summary>
        private int FlagS88Counter;
        /// <summary>
        /// Cycles 0 to 12, and a ping is queued only at 0, so one goes out every 13 ticks (650 ms
        /// at 50 ms).
        /// </summary>
        private int FlagPingCounter;
        private int gControlMode;

        public MainForm_webapp()
        {
            // Must run first, so serialPort, the timer and the list boxes exist before the
            // callbacks below can reach them.
            InitializeComponent();
            // HttpUploadCompleted is handed over as the completion callback for Ethernet-mode
            // requests.
            WebControl = new DSWebCtrl(HttpUploadCompleted);

            // Listens on port 1192 but does not start until Load calls AppServer.Start.
            AppServer = new DSServer(GetWebReceivedSerialCommand, GetWebStatus, 1192);
            // Set to the executable's folder.
            AppServer.ExePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

            // Starts empty, so GetWebStatus sends an empty S88 field until an @S88 line arrives.
            BufferS88 = "";

            // Both lists exist before any web callback or timer tick can touch them.
            SendingList = new List<string>();
            CheckingList = new List<string>();
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Close raises FormClosing, which saves settings and shuts down the port and server.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Saves the port settings to config\settings.xml and then stops communication. The config
        /// folder is created here, so after the first close Load always finds it.
        /// </summary>
        private void MainForm_webapp_FormClosing(object sender, FormClosingEventArgs e)
        {
            string tmpDir = Application.StartupPath + "\\config";
            if (!Directory.Exists(tmpDir))
            {
                Directory.CreateDirectory(tmpDir);
            }
            String FilePath = tmpDir + "\\settings.xml";

            // gAppSettings is still null if the form closes before Load has read the settings.
            if (gAppSettings == null)
            {
                gAppSettings = new AppSetting();
            }
            gAppSettings.mBaudrate = this.serialPort.BaudRate;
            gAppSettings.mPortName = this.serialPort.PortName;
            gAppSettings.mDtrEnable = this.serialPort.DtrEnable;
            // The file keeps only an even-parity flag; any other parity is stored as false.
            gAppSettings.mEParityEnable = (serialPort.Parity == Parity.Even) ? true : false;
            gAppSettings.SaveToFile(FilePath);

            try
            {
                // Power is switched off only while gControlMode is 1 and the serial port is open;
                // any failure here is swallowed so the form still closes.
                if (this.serialPort.IsOpen && gControlMode == 1)
                {
                    this.serialPort.WriteLine("setPower(0)");
                }
                // The server is stopped before the port is closed.
                AppServer.Stop();
                this.serialPort.Close();
            }
            catch (Exception)
            {
            }
        }
        #region DSWebCtrl class EVENT
        /// <summary>
        /// Response for the web-command-kicked getStatus request
        /// </summary>
        /// <param name="inMode"></param>
        /// <returns></returns>
        private string GetWebStatus(int inMode)
        {
            // Any inMode other than 0 gets an empty string.
            string retStr = "";

            // With power on, a send sequence of 5 and no S88 data yet, the reply is
            // "Y,0,0,0,0,0,0,5,;" followed by 15 spaces and ";", 64 spaces and ";", then
            // "0000,00,0,00000000," eight times.
            if (inMode == 0)
            {// Basker style response
                string resStr = "";

                // Output "Power status"
                resStr += ((gControlMode == 1) ? "Y" : "N") + ",";
                resStr += "0,"; // ProgMode     : Direct indicator for Programing track control
                resStr += "0,"; // TrackPower   : NeverUsed
                resStr += "0,"; // DCCMode      : mDCCMode
                resStr += "0,";  // SpeedSteps   : Reserved
                resStr += "0,";  // MeasurementA : Reserved
                resStr += "0,";  // MeasurementB : Reserved
                // The counter moves on with each status call; after 99 it wraps to 0.
                resStr += Counter_Sendseq.ToString() + ",";
                Counter_Sendseq++;
                if (Counter_Sendseq > 99) Counter_Sendseq = 0;

                // BufferS88 ends the first section; for example "13412ff0000;".
                resStr += BufferS88 + ";";

                for (int i = 0; i < 15; i++) resStr += " ";
                resStr += ";";

                // Writes 32 two-space pairs, that is 64 spaces.
                for (int i = 0; i < 32; i++) resStr += "  ";
                resStr += ";";

                // Writes eight fixed groups of all-zero fields.
                for (int j = 0; j < 8; j++)
                {
                    resStr += "0000" + ",";

                    resStr += "00" + ",";

                    resStr += "0" + ",";

                    resStr += "00000000,";
                }

                retStr = resStr;
            }

            return retStr;
        }
        #region Setting-zone

        /// <summary>
        /// Handles each command text from DSServer. It changes the UI and SendingList only through
        /// BeginInvoke, so it can be called from any thread. Text containing "##" is only logged to
        /// the HTTP list with the marker removed and is never queued.
        /// </summary>
        private void GetWebReceivedSerialCommand(string inCommandText)
        {
            string mSendString = inCommandText;

            // The delegate is created before the empty-input check; empty text returns without
            // logging.
            SetRecvTextHttp_delegate HandleSetRecvText = new SetRecvTextHttp_delegate(SetRecvTextHTTP);
            if (inCommandText.Length == 0) return;

            if (inCommandText.IndexOf("##") < 0)
            {
                listBox_Http.BeginInvoke(HandleSetRecvText, "[Recv] " + inCommandText);

                // Keep command-string to send, to make Queue. Because of late CommandStringbuilding have a lot of speed load.
                // And RailDriver keeps queue and send to command-station serially with command(Mart)station speed up.
                for (int i = 0; i < CmdShortAPIs.Length; i++)
                {
                    // The first short code found anywhere in the text wins, and Replace changes
                    // every copy of it; for example "PW(1)" becomes "setPower(1)".
                    if (inCommandText.IndexOf(CmdShortAPIs[i]) >= 0)
                    {
                        mSendString = inCommandText.Replace(CmdShortAPIs[i], CmdDefaultAPIs[i]);
                        break;
                    }
                }

                // Power state follows the outgoing command at once, before the gateway confirms
                // it.
                if (mSendString.IndexOf("setPower(1)") >= 0) gControlMode = 1;
                else if (mSendString.IndexOf("setPower(0)") >= 0) gControlMode = 0;
                else if (mSendString.IndexOf("gS8") >= 0)
                {
                    mSendString = "";
                    FlagS88Comm = 1;
                }

                // 送信文字が設定されている場合だけ、キューに登録する.
                if (mSendString != "")
                {
                    // 先頭から(左に　リストの０番から) 追加する
                    // On the UI thread, where timerMain_Tick sends from the list and removes from it.
                    this.BeginInvoke(new Action(() => SendingList.Insert(0, mSendString)));
                }
            }
            else
            {
                // Text marked with "##" is logged without the marker and not sent.
                listBox_Http.BeginInvoke(HandleSetRecvText, inCommandText.Replace("##", ""));
            }
        }

        // Command Station停止時の Http Web Request処理 WebC
        private void HttpUploadCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            try
            {
                string resText = e.Result;
                System.Console.WriteLine(e.Result);
                if (resText == "SUCCESS")
                {
                    return;
                }

                if (DelayReceiveHTTP > 0)
                {
                    DelayReceiveHTTP--;
                    return;
                }
            }
            catch (Exception)
            {
                SetRecvText("[ERR] Http exception : " + e.Error.Message);
            }
        }

        /// <summary>
        /// Each tick, on the UI thread, tops up the ping and S88 requests and then sends at most
        /// one queued entry.
        /// </summary>
        private void timerMain_Tick(object sender, EventArgs e)
        {
            int i = 0;
            // Ping setting
            setIntervalPingCmd();

            // Polling starts only after a web client has sent a gS8 command.
            if (FlagS88Comm == 1)
            {
                i = 0;

                // gS88 request
                if (FlagS88Counter == 0)
                {
                    int tFlag = 0;
                    // getS88(1) is not added again while one is still waiting, so a stalled port
                    // leaves at most one copy.
                    for (int j = 0; j < SendingList.Count; j++)
                        if (SendingList[j].IndexOf("getS88(1)") >= 0) tFlag = 1;

                    if (tFlag == 0) SendingList.Add("getS88(1)");
                }
                FlagS88Counter++;

                // For feedback
                if (FlagS88Counter > 8) FlagS88Counter = 0;

            }

            if (SendingList.Count > 0)
            {
                // 先頭コマンド ... Queue Stackの方針変更
                i = SendingList.Count - 1;

                // ポート準備が完了していた場合
                // SerialPort開けてるかどうか見るだけじゃ、ダメ
                if (IsOpenSendManager())
                {
                    // A successful send clears both error counters, so the Err 102 message can
                    // appear again after the next failure.
                    Counter_Timeout = 0;
                    Counter_ComErr = 0;
                    SetRecvText("[SEND] " + SendingList[i]);
                    SendToGateway(SendingList[i]);
                    // The entry is removed only after SendToGateway returns.
                    SendingList.RemoveAt(i);
                }
                else
                {
                    // エラー処理
                    if (gControlMode == 1)
                    {
                        if (Counter_ComErr <= 5)
                        {
                            SetRecvText("[ERR] Error of serial port occured. Cannot send command.(Err 102)");
                        }
                        Counter_ComErr++;
                    }
                }

            }
        }

        #endregion

        /// <summary>
        /// Called once per timer tick. The counter starts at 0, so the first tick after StartComm
        /// queues a ping.
        /// </summary>
        private void setIntervalPingCmd()
        {
            if (FlagPingCounter == 0)
            {
                int tFlag = 0;
                // For ping : registered ping()'s cut-logic is inside the SendList
                for (int i = 0; i < SendingList.Count; i++)
                    if (SendingList[i].IndexOf("setPing()") >= 0) tFlag = 1;

                // While the port is closed, this keeps one waiting ping instead of adding a new
                // one every 650 ms.
                if (tFlag == 0) SendingList.Add("setPing()");  // 重複しては登録しない
            }

            FlagPingCounter++;
            // For feedback
            if (FlagPingCounter > 12) FlagPingCounter = 0;
        }

        /// <summary>
        /// Updates listBox_Serial directly, so it must run on the UI thread; the serial thread
        /// reaches it through BeginInvoke. Only the latest 100 entries are kept, and the view
        /// scrolls to the newest one.
        /// </summary>
        private void SetRecvText(string inText)
        {
            listBox_Serial.BeginUpdate();
            listBox_Serial.Items.Add(inText + "\n");
            if (listBox_Serial.Items.Count > 100) listBox_Serial.Items.RemoveAt(0);
            listBox_Serial.TopIndex = listBox_Serial.Items.Count - 1;
            listBox_Serial.EndUpdate();
        }

        /// <summary>
        /// Keeps the same 100-entry limit and scrolling for HTTP log lines.
        /// </summary>
        private void SetRecvTextHTTP(string inText)
        {
            listBox_Http.BeginUpdate();
            listBox_Http.Items.Add(inText + "\n");
            if (listBox_Http.Items.Count > 100) listBox_Http.Items.RemoveAt(0);
            listBox_Http.TopIndex = listBox_Http.Items.Count - 1;
            listBox_Http.EndUpdate();
        }

        /// <summary>
        /// Only serial mode (0) can report not ready, and only when the port is closed; every other
        /// mode counts as ready. It reads gAppSettings, so Load must have run first.
        /// </summary>
        private bool IsOpenSendManager()
        {
            bool isExist = false;

            switch (gAppSettings.mSendMode)
            {
                case 0: // Serial gateway
                    isExist = this.serialPort.IsOpen;
                    break;
                case 1: // Ethernet gateway
                    isExist = true;
                    break;
                case 2:
                default:
                    isExist = true;
                    break;
            }

            return isExist;
        }

        /// <summary>
        /// Mode 0 writes the command as a line on the serial port. Mode 1 sends it by HTTP GET to
        /// the stored IP address. Mode 2 sends nothing. Any other mode does nothing and logs
        /// nothing.
        /// </summary>
        private void SendToGateway(String inCommand)
        {
            String resStr = "";

            switch (gAppSettings.mSendMode)
            {
                case 0: // Serial gateway
                    this.serialPort.WriteLine(inCommand);
                    break;
                case 1: // Ethernet gateway
                    WebControl.SendWithGET(gAppSettings.mIPAddress, inCommand);
                    // The Ethernet path logs "200 Ok" locally right after sending, without waiting
                    // for the gateway's reply.
                    resStr = "200 Ok";
                    break;
                case 2:
                    // Mode 2 only logs an acknowledgement; no command leaves the program.
                    resStr = "200 Ok";
                    break;
            }

            // Serial-mode replies are logged by serialPort_DataReceived when the gateway answers.
            if (resStr != "")
            {
                SetRecvText("[RECV]" + resStr);
            }

        }

        ///--------------- MainForm initialze action ---------------

        // All forms initialize events
        private void MainForm_webapp_Load(object sender, EventArgs e)
        {
            // with ServerApp MainForm_Load initial routine. webApp Ver
            // This path should be match with 'AutoOpenPath' of MainForm.cs@ServerApp setting
            string tmpXmlPath = Application.StartupPath + "\\config";
            // Before the first close has created the config folder, the settings file is looked
            // for beside the executable.
            if (!Directory.Exists(tmpXmlPath))
            {
                tmpXmlPath = System.Windows.Forms.Application.StartupPath;
            }

            //D命令リクエスト受付用HTTPサーバの開始
            AppServer.Start();

            // GetAvalable COM port
            string[] ports = SerialPort.GetPortNames();

            // Remove Suffix characters from portname"COM15:" -> "COM15" 
            for (int i = 0; i < ports.Length; i++)
            {
                // Drops one trailing non-digit character from a port name: "COM15:" becomes
                // "COM15", and "COM3" stays as it is.
                int ret;
                String decPortStr = ports[i].Substring(ports[i].Length - 1, 1);
                if (int.TryParse(decPortStr, out ret) == false)
                {
                    ports[i] = ports[i].Substring(0, ports[i].Length - 1);
                }
            }

            //Make a portname list
            this.cBox_SerialPort.Items.Clear();
            // The combo box lists the trimmed names, which StartComm matches against.
            this.cBox_SerialPort.Items.AddRange(ports);

            // Read setting-file for XmlSetting
            ReadXMLSetting(tmpXmlPath + "\\settings.xml");

            //Overwrite serialPort data from xml 
            serialPort.BaudRate = gAppSettings.mBaudrate;
            // ReadXMLSetting has always left gAppSettings non-null by this point, whether with
            // loaded values or defaults.
            serialPort.PortName = gAppSettings.mPortName;
            serialPort.DtrEnable = gAppSettings.mDtrEnable;
            // RTS follows the same stored flag as DTR.
            serialPort.RtsEnable = gAppSettings.mDtrEnable;

            // Serial portname & Auto open settings
            this.cBox_SerialPort.Text = gAppSettings.mPortName;
            // Setting Checked raises CheckedChanged, which writes the same value back into
            // gAppSettings.
            this.cBox_AutoStart.Checked = gAppSettings.mAutoOpenSerialport;

            // Auto start initialze.
            if (this.cBox_AutoStart.Checked)
            {
                // With auto-start on, communication opens during Load, after the server has
                // started.
                StartComm();
            }

            //Show the webapp server-URL and Host URL
            labelServerUrl.Text = AppServer.UrlPath;
            // The labels are filled after AppServer.Start, and clicking them opens these
            // addresses.
            labelServerHost.Text = AppServer.HostnamePath;
        }

        /// <summary>
        /// Xmlファイルからの設定値読み込み
        /// </summary>
        /// <param name="inFileName"></param>
        /// <returns></returns>
        public bool ReadXMLSetting(string inFileName)
        {
            // Returns true only when the file exists and deserializes. A missing file loads
            // defaults through ClearDefault and returns false. A broken file shows a message and
            // returns false, leaving gAppSettings as it was before the call.
            bool retVal = false;

            if (gAppSettings == null)
            {
                gAppSettings = new AppSetting();
            }

            if (File.Exists(inFileName))
            {
                // xmlファイルからの読み込み
                XmlSerializer serializer = new XmlSerializer(typeof(AppSetting));
                // The stream is opened before the try, and each path after it closes it.
                FileStream fs = new FileStream(inFileName, FileMode.Open);
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are refused and no XmlResolver is set, so external references in the file
                // are not resolved.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;

                //XMLファイル読込.
                try
                {
                    gAppSettings = (AppSetting)serializer.Deserialize(XmlReader.Create(fs, readerSettings));
                }
                catch (Exception ex)
                {
                    fs.Close();
                    MessageBox.Show(
                        "Unknown file. (" + ex.Message + ")",
                        "Event File Open Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return false;
                }
                fs.Close();

                // 正常終了なので.
                retVal = true;
            }
            else
            {
                // With no settings file, defaults come from ClearDefault.
                gAppSettings.ClearDefault();
            }

            return retVal;
        }

        private void btnStartCom_Click(object sender, EventArgs e)
        {
            StartComm();
        }

        /// <summary>
        /// Opens communication if it is stopped and closes it if it is running. On start it clears
        /// the queue, checks that the gateway port exists and, in serial mode, opens the port and
        /// queues a ping.
        /// </summary>
        private void StartComm()
        {
            // Acts as a toggle: when the serial port is already open, power is switched off, given
            // 100 ms to be written, and the port is closed.
            if (this.serialPort.IsOpen)
            {
                this.serialPort.WriteLine("setPower(0)");
                // The sleep blocks the UI thread for 100 ms.
                Thread.Sleep(100);

                this.serialPort.Close();
                // A port picked in the combo box while this one was open is used from the next start.
                if (cBox_SerialPort.SelectedItem != null) this.serialPort.PortName = cBox_SerialPort.SelectedItem.ToString();
                this.btnStartCom.Text = "Start Communication";
                return;
            }

            // Commands queued before the start are dropped.
            SendingList.Clear();
            // The stop path returns before this line, so the timer stays on after a stop, and
            // queued entries wait until the port is ready again.
            this.timerMain.Enabled = true;

            // Serial portのOpen状態検知
            string[] ports = SerialPort.GetPortNames();

            bool isPortReady = false;

            switch (gAppSettings.mSendMode)
            {
                case 0: // Serial gateway
                    // Serial mode needs at least one COM port on the machine. Modes 1 and 2 skip
                    // this check, and any other mode leaves isPortReady false, so the start stops
                    // here.
                    isPortReady = (ports.Length != 0) ? true : false;
                    break;
                case 1:
                case 2:
                    isPortReady = true;
                    break;
            }

            if (!isPortReady)
            {
                StatusLabel.Text = "Unable to locate gateway port.";
                return;
            }

            if (gAppSettings.mSendMode == 0)
            {
                // ポートの存在チェック.
                bool isPortExist = false;
                for (int i = 0; i < ports.Length; i++)
                {
                    // A listed name also matches without one trailing non-digit character, as at load
                    // ("COM15:" is "COM15"), but "COM15" is not "COM1".
                    string listedName = char.IsDigit(ports[i], ports[i].Length - 1) ? ports[i] : ports[i].Substring(0, ports[i].Length - 1);
                    if (ports[i] == serialPort.PortName || listedName == serialPort.PortName)
                    {
                        isPortExist = true;
                    }
                }
                if (!isPortExist)
                {
                    // The message names the combo box text, which can differ from
                    // serialPort.PortName while a pick is pending.
                    StatusLabel.Text = cBox_SerialPort.Text + " is not available.";
                    return;
                }
            }

            // ポートが開いていない場合
            if (IsOpenSendManager() == false)
            {
                // IsOpenSendManager is false only in mode 0 with a closed port, so in modes 1 and
                // 2 nothing further happens here.
                try
                {
                    switch (gAppSettings.mSendMode)
                    {
                        case 0: // Serial gateway
                            // If Open throws, for example because another program holds the port,
                            // the catch shows the message and the button keeps its Start text.
                            this.serialPort.Open();
                            StatusLabel.Text = "Serial Port is open";
                            this.btnStartCom.Text = "Stop Communication";

                            // 開いた場合は、データをクリアして「ping」を送る. Checking置き場所変更 0920
                            SendingList.Add("setPing()");
                            break;
                        case 1:
                            break;
                        case 2:
                            break;
                    }

                }
                catch (Exception eX)
                {
                    StatusLabel.Text = eX.Message;
                }
            }
        }

        private void cBox_SerialPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The name of an open port cannot change; StartComm applies the pick when it closes the port.
            if (!this.serialPort.IsOpen) this.serialPort.PortName = cBox_SerialPort.Text;
        }


        /// <summary>
        /// Runs on a SerialPort worker thread, not the UI thread, so list box and status label
        /// updates go through BeginInvoke.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            String strInCommand = "";
            String tmpLine = "";
            int i;
            SerialPort sp = (SerialPort)sender;

            try
            {
                // ReadExisting takes everything in the driver buffer, which can be part of a line
                // or several lines.
                SerialBuftext += sp.ReadExisting();
            }
            catch (System.InvalidOperationException ex)
            {
                // Read errors are logged and counted, but the lines already buffered are still
                // parsed below.
                strInCommand = "[ERR]" + ex.Message;
                Counter_ComErr++;
            }
            catch (System.TimeoutException ex)
            {
                strInCommand = "[ERR]" + ex.Message;
                Counter_ComErr++;
            }
            catch (Exception ex)
            {
                strInCommand = "[ERR]" + ex.Message;
                Counter_ComErr++;
            }

            // Communication-Error-StausLabel設定
            // answer with error code
            SetRecvText_delegate HandleSetRecvText = new SetRecvText_delegate(SetRecvText);
            if (strInCommand.Length > 0)
                listBox_Serial.BeginInvoke(HandleSetRecvText, strInCommand);

            // The scan starts at index 0. Each time a '\n' is found, the line before it is cut off
            // and the scan restarts on the remainder; for example "200 Ok\r\n10" yields "200 Ok"
            // and leaves "10" buffered.
            i = 0;
            do
            {
                // Stops as soon as every complete line has been taken from the buffer.
                if (SerialBuftext == "") return;

                if (SerialBuftext[i] == '\n')
                {
                    tmpLine = SerialBuftext.Substring(0, i);
                    SerialBuftext = SerialBuftext.Substring(i + 1, SerialBuftext.Length - i - 1);
                    i = 0; // clear

                    // A bare "\n" produces an empty line, which is dropped.
                    if (tmpLine.Length > 0)
                    {
                        // Only one trailing '\r' is removed, which handles "\r\n" endings.
                        if (tmpLine[tmpLine.Length - 1] == '\r')
                        {
                            tmpLine = tmpLine.Substring(0, tmpLine.Length - 1);
                        }
                        strInCommand = "[RECV]" + tmpLine;
                        listBox_Serial.BeginInvoke(HandleSetRecvText, strInCommand);

                        // These run on the serial thread. SetRecvAnotherStation writes
                        // gControlMode and BufferS88 here, while timerMain_Tick and GetWebStatus
                        // read them.
                        SetRecvConnectCheck(tmpLine);
                        SetRecvAnotherStation(tmpLine);
                    }
                }
                else
                {
                    i++;
                }
            } while (i < SerialBuftext.Length);
        }

        /// <summary>
        /// 受信データの内容により、接続状態をGUI表示上に反映する.
        /// </summary>
        private void SetRecvConnectCheck(string inText)
        {
            // 100 Ready
            // 200 Ok
            // 201 xBus Mode has been switched on.
            // 300 Command error
            // 301 Syntax error
            // 302 receive timeout
            // 303 Unknown error
            if (inText.IndexOf("200 Ok") >= 0)
            {
                // "200 Ok" is tested first, so a line containing both it and an error code counts
                // as success.
                CheckRailuinoResponse = 0;
                UpdateStatusText("Received");
            }
            else if (inText.IndexOf("300 Command error") >= 0
                || inText.IndexOf("301 Syntax error") >= 0
                || inText.IndexOf("302 receive timeout") >= 0
                || inText.IndexOf("303 Unknown error") >= 0)
            {
                CheckRailuinoResponse = 1;
                Counter_GatewayError++; // 255 Stack styled
                // The cap keeps the counter at 255 however many errors arrive.
                if (Counter_GatewayError > 255) Counter_GatewayError = 255;
                UpdateStatusText("Error");
            }
            else if (inText.IndexOf("100 Ready") >= 0
                    || inText.IndexOf("101 Ready") >= 0)
            {
                // "101 Ready" is treated the same as "100 Ready".
                CheckRailuinoResponse = 2;
                UpdateStatusText("Reset");
            }
        }

        private void UpdateStatusText(string inText)
        {

            // BeginInvoke does not wait for the UI thread, which may itself be waiting in
            // serialPort.Close() for this serial thread to finish.
            this.BeginInvoke(new Action(() =>
            {
                CommandStatusLabel.Text = inText;
            }));
        }

        /*****************************************************************
        Enthernet gate-way:RailDriverとの通信データであれば解析して表示処理へ
        ******************************************************************/
        private void SetRecvAnotherStation(string inText)
        {
            // A line is a comma-separated list whose first field is the tag, such as "@PWR,1".
            if (inText == "") return;

            string[] strAry = inText.Split(',');

            // "@PWR,0" sets gControlMode to 0 and "@PWR,1" sets it to 1; any other value leaves it
            // unchanged.
            if (strAry[0] == "@PWR")
            {
                // 001 '*'電源解除
                if (strAry[1] == "0")
                {
                    gControlMode = 0;
                }
                // 001 '+'電源投入
                else if (strAry[1] == "1")
                {
                    gControlMode = 1;
                }
            }
            else if (strAry[0] == "@SPD")
            {
                // Fields 1 and 2 combine as field1 * 256 + field2; for example parsed values 1 and
                // 2 give 258.
                int caddr = DSCommon.ParseStrToIntHex(strAry[1]) * 256 + DSCommon.ParseStrToIntHex(strAry[2]);
                int cspd = DSCommon.ParseStrToIntHex(strAry[3]);
                int cdir = DSCommon.ParseStrToIntHex(strAry[4]);
            }
            else if (strAry[0] == "@DIR")
            {
                int caddr = DSCommon.ParseStrToIntHex(strAry[1]) * 256 + DSCommon.ParseStrToIntHex(strAry[2]);

            }
            else if (strAry[0] == "@FNC")
            {
                int caddr = DSCommon.ParseStrToIntHex(strAry[1]) * 256 + DSCommon.ParseStrToIntHex(strAry[2]);
            }
            else if (strAry[0] == "@ACC")
            {
                // SW Default or DI =001 100
                // For no connection    @ACC,00,00,0 : Push 00 with no comment(strAry.Length =3)
                int csw = DSCommon.ParseStrToIntHex(strAry[1]) * 256 + DSCommon.ParseStrToIntHex(strAry[2]);

                // In DCC mode the handler returns here, after the switch number has been computed.
                if (gAppSettings.mDCCMode == true) return;

            }
            else if (strAry[0] == "@MFX")
            {
                UInt32 poti0 = DSCommon.ParseStrToUInt32Hex(strAry[1]);
                UInt32 poti1 = DSCommon.ParseStrToUInt32Hex(strAry[2]);
                UInt32 poti2 = DSCommon.ParseStrToUInt32Hex(strAry[3]);
                UInt32 poti3 = DSCommon.ParseStrToUInt32Hex(strAry[4]);
            }
            else if (strAry[0] == "@MFXBIND")
            {
                UInt32 poti0 = DSCommon.ParseStrToUInt32Hex(strAry[1]);
                UInt32 poti1 = DSCommon.ParseStrToUInt32Hex(strAry[2]);
                UInt32 poti2 = DSCommon.ParseStrToUInt32Hex(strAry[3]);
                UInt32 poti3 = DSCommon.ParseStrToUInt32Hex(strAry[4]);
                int ladr = DSCommon.ParseStrToIntHex(strAry[5]) * 256 + DSCommon.ParseStrToIntHex(strAry[6]);
            }
            else if (strAry[0] == "@PING")
            {
                // Only @PING lines with the tag plus at least eight fields are parsed; shorter
                // ones are ignored.
                if (strAry.Length >= 9)
                {
                    UInt32 uid0 = DSCommon.ParseStrToUInt32Hex(strAry[1]);
                    UInt32 uid1 = DSCommon.ParseStrToUInt32Hex(strAry[2]);
                    UInt32 uid2 = DSCommon.ParseStrToUInt32Hex(strAry[3]);
                    UInt32 uid3 = DSCommon.ParseStrToUInt32Hex(strAry[4]);
                    UInt32 uid4 = DSCommon.ParseStrToUInt32Hex(strAry[5]);
                    UInt32 uid5 = DSCommon.ParseStrToUInt32Hex(strAry[6]);
                    UInt32 uid6 = DSCommon.ParseStrToUInt32Hex(strAry[7]);
                    UInt32 uid7 = DSCommon.ParseStrToUInt32Hex(strAry[8]);
                }
            }
            else if (strAry[0] == "@DSG")
            {
                // @DSG lines likewise need the tag plus eight fields.
                if (strAry.Length >= 9)
                {
                    UInt32 asw0 = DSCommon.ParseStrToUInt32Hex(strAry[1]);
                    UInt32 asw1 = DSCommon.ParseStrToUInt32Hex(strAry[2]);
                    UInt32 asw2 = DSCommon.ParseStrToUInt32Hex(strAry[3]);
                    UInt32 asw3 = DSCommon.ParseStrToUInt32Hex(strAry[4]);
                    UInt32 asw4 = DSCommon.ParseStrToUInt32Hex(strAry[5]);
                    UInt32 asw5 = DSCommon.ParseStrToUInt32Hex(strAry[6]);
                    UInt32 asw6 = DSCommon.ParseStrToUInt32Hex(strAry[7]);
                    UInt32 asw7 = DSCommon.ParseStrToUInt32Hex(strAry[8]);
                }
            }
            else if (strAry[0] == "@CV")
            {
                int ViewMode = DSCommon.ParseStrToIntHex(strAry[1]) * 256 + DSCommon.ParseStrToIntHex(strAry[2]);
                int ViewSpeed = DSCommon.ParseStrToInt(strAry[2]);
                int ViewDir = DSCommon.ParseStrToInt(strAry[3]);

            }
            else if (strAry[0] == "@S88")
            {
                // ViewLast counts the fields after the tag; it is capped at 2, so at most two
                // values are used.
                int ViewLast = strAry.Length - 1; // 1 Command hiden
                String WriteString = "";

                if (ViewLast > 2) ViewLast = 2; //(総数16[@S88]+[total*8]+[module*8]):change 0921

                //逆転させるため.
                for (int i = 0; i < ViewLast; i++)
                {
                    int s88val = DSCommon.ParseStrToIntHex(strAry[i + 1]);

                    // Each value adds its low byte and then its high byte as lowercase two-digit
                    // hex; bits above 0xFFFF are dropped. For example, values 0x1234 and 0x00FF
                    // give "3412ff00".
                    WriteString += (s88val & 0xFF).ToString("x2")
                        + ((s88val & 0xFF00) >> 8).ToString("x2");
                }
                // Tail 0 padding
                for (int i = WriteString.Length; i < 10; i++) WriteString += "0";

                // "3412ff00" is padded to "3412ff0000" and stored as "13412ff0000". A line with no
                // values stores "1" followed by ten zeros.
                BufferS88 = "1" + WriteString; // For web-api
            }
        }
        #endregion SerialPort


        // Running Straging
        #region Running-zone
        private void labelServerUrl_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Process.Start opens the server URL with the system's default handler.
        /// </summary>
        private void labelServerUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            labelServerUrl.LinkVisited = true;
            System.Diagnostics.Process.Start(labelServerUrl.Text);
        }

        /// <summary>
        /// This label opens its address on a plain Click rather than on LinkClicked.
        /// </summary>
        private void labelServerHost_Click(object sender, EventArgs e)
        {
            labelServerHost.LinkVisited = true;
            System.Diagnostics.Process.Start(labelServerHost.Text);
        }

        #endregion

        /// <summary>
        /// Changes only the in-memory setting; FormClosing writes it to the file.
        /// </summary>
        private void cBox_AutoStart_CheckedChanged(object sender, EventArgs e)
        {
            //Set for to save automatically.
            gAppSettings.mAutoOpenSerialport = cBox_AutoStart.Checked;
        }

        /// <summary>
        /// Used with BeginInvoke to pass log text from the serial and server threads to the UI
        /// thread.
        /// </summary>
        private delegate void SetRecvText_delegate(String inText);
        private delegate void SetRecvTextHttp_delegate(String inText);

    }
}
