namespace DSwebapp_win
{
    partial class MainForm_webapp
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm_webapp));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CommandStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnStartCom = new System.Windows.Forms.ToolStripButton();
            this.cBox_SerialPort = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.labelServerHost = new System.Windows.Forms.LinkLabel();
            this.labelServerUrl = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.cBox_AutoStart = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listBox_Serial = new System.Windows.Forms.ListBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.listBox_Http = new System.Windows.Forms.ListBox();
            this.serialPort = new System.IO.Ports.SerialPort(this.components);
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel,
            this.CommandStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 476);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(850, 30);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusLabel
            // 
            this.StatusLabel.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(282, 25);
            this.StatusLabel.Text = "DesktopStation WebApp Server";
            // 
            // CommandStatusLabel
            // 
            this.CommandStatusLabel.Name = "CommandStatusLabel";
            this.CommandStatusLabel.Size = new System.Drawing.Size(19, 25);
            this.CommandStatusLabel.Text = "-";
            this.CommandStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new System.Drawing.Font("Yu Gothic UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClose,
            this.toolStripSeparator1,
            this.btnStartCom});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(850, 45);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnClose
            // 
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = System.Drawing.Color.White;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(104, 42);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 45);
            // 
            // btnStartCom
            // 
            this.btnStartCom.Image = ((System.Drawing.Image)(resources.GetObject("btnStartCom.Image")));
            this.btnStartCom.ImageTransparentColor = System.Drawing.Color.White;
            this.btnStartCom.Name = "btnStartCom";
            this.btnStartCom.Size = new System.Drawing.Size(297, 42);
            this.btnStartCom.Text = "Start Communication";
            this.btnStartCom.Click += new System.EventHandler(this.btnStartCom_Click);
            // 
            // cBox_SerialPort
            // 
            this.cBox_SerialPort.FormattingEnabled = true;
            this.cBox_SerialPort.Location = new System.Drawing.Point(208, 49);
            this.cBox_SerialPort.Name = "cBox_SerialPort";
            this.cBox_SerialPort.Size = new System.Drawing.Size(216, 36);
            this.cBox_SerialPort.TabIndex = 3;
            this.cBox_SerialPort.SelectedIndexChanged += new System.EventHandler(this.cBox_SerialPort_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cBox_SerialPort);
            this.groupBox1.Location = new System.Drawing.Point(28, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(485, 120);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Serial Port";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(30, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(147, 28);
            this.label3.TabIndex = 4;
            this.label3.Text = "Port Number";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Font = new System.Drawing.Font("Meiryo UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tabControl1.Location = new System.Drawing.Point(12, 48);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(826, 416);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.labelServerHost);
            this.tabPage1.Controls.Add(this.labelServerUrl);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.cBox_AutoStart);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 37);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(818, 375);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Start";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // labelServerHost
            // 
            this.labelServerHost.AutoSize = true;
            this.labelServerHost.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelServerHost.Location = new System.Drawing.Point(34, 291);
            this.labelServerHost.Name = "labelServerHost";
            this.labelServerHost.Size = new System.Drawing.Size(108, 24);
            this.labelServerHost.TabIndex = 12;
            this.labelServerHost.TabStop = true;
            this.labelServerHost.Text = "linkLabel1";
            this.labelServerHost.Click += new System.EventHandler(this.labelServerHost_Click);
            // 
            // labelServerUrl
            // 
            this.labelServerUrl.AutoSize = true;
            this.labelServerUrl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelServerUrl.Location = new System.Drawing.Point(34, 257);
            this.labelServerUrl.Name = "labelServerUrl";
            this.labelServerUrl.Size = new System.Drawing.Size(108, 24);
            this.labelServerUrl.TabIndex = 11;
            this.labelServerUrl.TabStop = true;
            this.labelServerUrl.Text = "linkLabel1";
            this.labelServerUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelServerUrl_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 219);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(181, 28);
            this.label1.TabIndex = 7;
            this.label1.Text = "Server address:";
            // 
            // cBox_AutoStart
            // 
            this.cBox_AutoStart.AutoSize = true;
            this.cBox_AutoStart.Location = new System.Drawing.Point(38, 157);
            this.cBox_AutoStart.Name = "cBox_AutoStart";
            this.cBox_AutoStart.Size = new System.Drawing.Size(220, 32);
            this.cBox_AutoStart.TabIndex = 5;
            this.cBox_AutoStart.Text = "Start on the boot";
            this.cBox_AutoStart.UseVisualStyleBackColor = true;
            this.cBox_AutoStart.CheckedChanged += new System.EventHandler(this.cBox_AutoStart_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.listBox_Serial);
            this.tabPage2.Location = new System.Drawing.Point(4, 37);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(818, 375);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Serial Logs";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listBox_Serial
            // 
            this.listBox_Serial.FormattingEnabled = true;
            this.listBox_Serial.ItemHeight = 28;
            this.listBox_Serial.Location = new System.Drawing.Point(3, 3);
            this.listBox_Serial.Name = "listBox_Serial";
            this.listBox_Serial.Size = new System.Drawing.Size(812, 340);
            this.listBox_Serial.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.listBox_Http);
            this.tabPage3.Location = new System.Drawing.Point(4, 37);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(818, 375);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "http logs";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // listBox_Http
            // 
            this.listBox_Http.FormattingEnabled = true;
            this.listBox_Http.ItemHeight = 28;
            this.listBox_Http.Location = new System.Drawing.Point(3, 3);
            this.listBox_Http.Name = "listBox_Http";
            this.listBox_Http.Size = new System.Drawing.Size(812, 340);
            this.listBox_Http.TabIndex = 0;
            // 
            // serialPort
            // 
            this.serialPort.BaudRate = 115200;
            this.serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort_DataReceived);
            // 
            // timerMain
            // 
            this.timerMain.Interval = 50;
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // MainForm_webapp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(850, 506);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm_webapp";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "DesktopStation WebApp for Windows";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_webapp_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_webapp_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.ComboBox cBox_SerialPort;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ToolStripButton btnStartCom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ListBox listBox_Serial;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ListBox listBox_Http;
        private System.IO.Ports.SerialPort serialPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cBox_AutoStart;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerMain;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel CommandStatusLabel;
        private System.Windows.Forms.LinkLabel labelServerUrl;
        private System.Windows.Forms.LinkLabel labelServerHost;
    }
}
