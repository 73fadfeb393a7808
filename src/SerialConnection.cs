using System;
using System.IO.Ports;
using System.Threading;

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

        // Mono's SerialPort raises no DataReceived, so this one is raised from a timer, while the
        // port is open and bytes wait, for whoever subscribes to the connection's DataReceived
        public new event SerialDataReceivedEventHandler DataReceived;

        // how often the port is looked at for waiting bytes, in ms
        private const int DATA_CHECK_PERIOD = 10;
        private Timer myDataTimer;
        // 1 while a tick raises the event, so a slow subscriber is not entered twice
        private int myDataRaising;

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
            if (myDataTimer == null)
            {
                myDataTimer = new Timer(CheckForData, null, DATA_CHECK_PERIOD, DATA_CHECK_PERIOD);
            }
            if (Opened != null)
            {
                Opened(this, EventArgs.Empty);
            }
        }

        public void Disconnect()
        {
            if (myDataTimer != null)
            {
                myDataTimer.Dispose();
                myDataTimer = null;
            }
            if (IsOpen)
            {
                Close();
            }
        }

        private void CheckForData(object lState)
        {
            if (Interlocked.Exchange(ref myDataRaising, 1) == 1) return;
            try
            {
                SerialDataReceivedEventHandler lHandler = DataReceived;
                // SerialDataReceivedEventArgs cannot be made outside the framework
                if (lHandler != null && IsOpen && BytesToRead > 0)
                {
                    lHandler(this, null);
                }
            }
            catch { }   // the port closed between the look and the read
            finally
            {
                myDataRaising = 0;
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
