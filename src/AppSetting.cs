/*
 * Holds the program's connection settings as public fields and writes them out as XML with
 * XmlSerializer. The constructor fills in the defaults through ClearDefault. When XmlSerializer
 * reads a file, it calls that constructor first, so a field missing from the file keeps its
 * default.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Xml.Serialization;

namespace DesktopStation
{
    /// <summary>
    /// Settings kept in config/settings.xml. A new instance already holds the defaults.
    /// </summary>
    public class AppSetting
    {
        public int mBaudrate;
        public string mPortName;
        public bool mDtrEnable;
        public bool mEParityEnable;
        public int mSendMode;       // 0: Serial gateway, 1: Ethernet gateway, 2: no gateway
        public string mIPAddress;   // Ethernet gateway address, host[:port]
        public bool mDCCMode;
        public bool mAutoOpenSerialport;

        public AppSetting()
        {
            ClearDefault();
        }

        public void ClearDefault()
        {
            // The SerialPort is never opened. It is created only to read its default port name and
            // is disposed at once.
            using (SerialPort tmpPort = new SerialPort())
            {
                mPortName = tmpPort.PortName;
            }
            mBaudrate = 115200;
            mDtrEnable = false;
            mEParityEnable = false;
            mSendMode = 0;
            mIPAddress = "127.0.0.1";
            mDCCMode = false;
            mAutoOpenSerialport = false;
        }

        public void SaveToFile(string inFileName)
        {
            // XmlSerializer needs the public fields and the public parameterless constructor this
            // class has.
            XmlSerializer serializer = new XmlSerializer(typeof(AppSetting));

            // The folder must already exist. An existing file is overwritten.
            using (StreamWriter sw = new StreamWriter(inFileName))
            {
                serializer.Serialize(sw, this);
            }
        }
    }
}
