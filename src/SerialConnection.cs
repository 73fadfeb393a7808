using System;
using System.IO.Ports;

namespace MELLENEX
{
    /// <summary>
    /// A serial port that remembers its settings between connections and tells its owner when it
    /// has opened.
    /// </summary>
    public class SerialConnection : SerialPort
    {
        protected string myID;

        // raised after a successful open
        public event EventHandler Opened;

        public SerialConnection()
            : base()
        {
            myID = GetType().Name;
            // a silent port ends ReadChar with a TimeoutException instead of hanging
            ReadTimeout = 10;
        }

        public void SetID(string lID)
        {
            myID = lID;
        }

        public void Connect(string lPortName, int lBaud)
        {
            Disconnect();
            PortName = lPortName;
            BaudRate = lBaud;
            Connect();
        }

        public void Connect(string lPortName)
        {
            Disconnect();
            PortName = lPortName;
            Connect();
        }

        public void Connect(int lBaud)
        {
            Disconnect();
            BaudRate = lBaud;
            Connect();
        }

        public void Connect()
        {
            if (!IsOpen)
            {
                Open();
            }
            if (Opened != null)
            {
                Opened(this, EventArgs.Empty);
            }
        }

        public void Disconnect()
        {
            if (IsOpen)
            {
                Close();
            }
        }

        public string GetPortName()
        {
            return PortName;
        }

        public string GetConnectionStatus()
        {
            if (IsOpen)
            {
                return "CONNECTED:" + PortName;
            }
            return "DISCONNECTED";
        }

        // drop unread input
        public void ClearConnection()
        {
            if (IsOpen)
            {
                DiscardInBuffer();
            }
        }

        public void WriteByte(byte lValue)
        {
            Write(new byte[] { lValue }, 0, 1);
        }

        public void Flush()
        {
            BaseStream.Flush();
        }
    }
}
