/*
 * Puts an SPI connection object behind the EMC_DEVICE interface and creates it only on first use.
 * Every Connect overload ignores its port and baud arguments and ends in Connect(true). That call
 * opens the link only if it is not already open. Disconnect calls the connection's Disconnect and
 * drops the reference, so the next Connect builds a new object.
 */
using WELREVEX_BASE;

namespace WELRATRA
{
    public class EMC_DEVICE_SPI : EMC_DEVICE
    {
        /// <summary>
        /// Null whenever the device is disconnected; IsOpen, GetSPIID, GetConnectionStatus and
        /// DummyWrite all check for null before use.
        /// </summary>
        protected FTDI_2232D myConnection;

        public EMC_DEVICE_SPI()
        {
            myConnection = null;
        }

        public override void Connect(string PortName, int Baud)
        {
            Connect();

        }

        public override void Connect(string PortName)
        {
            Connect();

        }

        public override void Connect(int Baud)
        {
            Connect();
        }

        public override void Connect()
        {
            Connect(true);
        }

        /// <summary>
        /// Reuses an existing connection object, so calling this again while already open sends no
        /// second open request.
        /// </summary>
        public virtual void Connect(bool fast)
        {
            if (myConnection == null)
            {
                myConnection = new FTDI_2232D();
            }

            try
            {
                if (!myConnection.IsOpen)
                {
                    myConnection.Connect(fast);
                }
            }
            catch
            {
                throw;
            }

        }

        public override void Disconnect()
        {
            if (myConnection != null)
            {
                myConnection.Disconnect();
                myConnection = null;
            }
        }

        public override bool IsOpen
        {
            get
            {
                return ((myConnection != null) && myConnection.IsOpen);
            }
        }

        public virtual string GetSPIID()
        {
            if (myConnection != null)
            {
                return myConnection.GetDeviceID();
            }
            return "";
        }

        public override string GetConnectionStatus()
        {
            if (myConnection != null && IsOpen)
            {
                // Yields "CONNECTED:" followed by the ID string the connection reports.
                return string.Format("CONNECTED:{0}", GetSPIID());
            }
            return "DISCONNECTED";
        }

        /// <summary>
        /// Sends a single 0xFF byte on the given chip select, and does nothing when there is no
        /// connection.
        /// </summary>
        public void DummyWrite(uint cs)
        {
            if (myConnection == null)
            {
                return;
            }
            try
            {
                byte[] data = new byte[1];
                data[0] = 0xff;
                uint NumOfBytes = 1;
                myConnection.Write(cs, data, NumOfBytes);
            }
            catch
            {
                throw;
            }
        }

    }
}
