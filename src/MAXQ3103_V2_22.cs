/*
 * Reads and writes 32-bit device registers over a WELREVEX_BASE.FTDI_2232D connection and turns a
 * few of them into scaled measurement values. Every public action can also be logged to myStream
 * as a line of C# that calls the same method on myID, and OpenScriptFile wraps those lines in a
 * class with a RunScript method so the log can be replayed. getRegister4 and setRegister4 build
 * requests in the shared TxMessageDat buffer and throw when a reply is short, so callers see
 * failures as exceptions rather than a false return. Connect must run before any register access,
 * because the transfer methods use myConnection directly. The optional form is created on first
 * Show and forgotten when it is disposed.
 */
using System;
using System.Windows.Forms;
using WELREVEX_BASE;

namespace WELRATRA
{
    public class MAXQ3103_V2_22
    {
        protected WELREVEX_BASE.FTDI_2232D myConnection;
        protected MAXQ3103_V2_22_Form myForm;
        protected System.IO.StreamWriter myStream;
        protected WELREVEX_BASE.WELREVEX_UTIL myUtil;
        /// <summary>
        /// Tells the close methods whether to append the closing braces of the script wrapper.
        /// </summary>
        protected bool myStream_is_a_script;
        /// <summary>
        /// myID is both the connection's ID and the variable name written into every logged line.
        /// </summary>
        protected String myID;
        public event EventHandler iOpened;

        /// <summary>
        /// Request and reply buffers reused by every register transfer; each transfer resets the
        /// Len fields before use.
        /// </summary>
        protected byte[] TxMessageDat;
        protected byte[] RxMessageDat;
        protected uint TxMessageLen;
        protected uint RxMessageLen;
        public MAXQ3103_V2_22()
            : base()
        {
            myForm = null;

            myConnection = null;
            myStream = null;
            myUtil = null;
            myID = "myMAXQ3103_V2_22";
            myStream_is_a_script = false;

            TxMessageDat = new byte[256];
            RxMessageDat = new byte[256];

            TxMessageLen = 2;
            RxMessageLen = 4;
        }

        public bool IsOpen
        {
            get { return (myConnection != null && myConnection.IsOpen); }
        }



        /// <summary>
        /// iOpened is raised only if the connection reports open, but the form is told the device
        /// opened either way.
        /// </summary>
        protected void myConnectionOpened(object sender, EventArgs e)
        {
            if (IsOpen)
            {
                if (iOpened != null)
                {
                    iOpened(this, e);
                }
            }
            if (myForm != null)
            {
                myForm.myDeviceOpened();
            }
        }

        public void Connect()
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".Connect();\n");
            }
            if (myConnection == null)
            {
                myConnection = new WELREVEX_BASE.FTDI_2232D();
            }
            myConnection.SetID(myID);
            // An existing connection is reused, so calling Connect again after Disconnect goes
            // through the same FTDI_2232D object.
            myConnection.Connect();

            myConnectionOpened(this,new EventArgs());
        }

        public void Disconnect()
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".Disconnect();\n");
            }

            if (myConnection != null)
            {   
                // myConnection is not cleared, so a later Connect reuses the same object.
                myConnection.Disconnect();
            }

            if (myForm != null)
            {
                myForm.myDeviceClosed();
            }
        }

        public string GetID()
        {
            return myID;
        }

        public void SetID(string lID)
        {
            myID = lID;
            if (myConnection != null)
                myConnection.SetID(myID);
        }


        public void OpenOutputFile()
        {
            SaveFileDialog SaveFile = new SaveFileDialog();

            SaveFile.CheckFileExists = false;
            SaveFile.CheckPathExists = true;
            SaveFile.AutoUpgradeEnabled = true;
            SaveFile.DereferenceLinks = true;
            SaveFile.Filter = "*|*";
            SaveFile.Title = myID + ": Log File";

            // Cancelling the dialog leaves any current log or script open.
            if ((SaveFile.ShowDialog() == DialogResult.OK) && SaveFile.FileName != "")
            {
                OpenOutputFile(SaveFile.FileName);
            }
        }
        
        public void OpenOutputFile(string filename)
        {
            // A file that is still open is closed first, a script with its closing braces.
            CloseOutputFile();
            myStream = new System.IO.StreamWriter(filename);
            myStream.AutoFlush = true;
            // A plain log gets no script wrapper, so closing it adds no braces.
            myStream_is_a_script = false;
        }
        
        public void CloseOutputFile()
        {
            // Closes either kind of file; for a script it first writes the two braces that end
            // RunScript and the class, matching the two opened by OpenScriptFile.
            if (myStream != null)
            {
                if (myStream_is_a_script)
                {
                   myStream.WriteLine("\t}");
                   myStream.WriteLine("}");
                }
                myStream.Close();
                myStream.Dispose();
            }
            myStream = null;
        }

        public void OpenScriptFile()
        {
            SaveFileDialog SaveFile = new SaveFileDialog();

            SaveFile.CheckFileExists = false;
            SaveFile.CheckPathExists = true;
            SaveFile.AutoUpgradeEnabled = true;
            SaveFile.DereferenceLinks = true;
            SaveFile.Filter = "*|*";
            SaveFile.Title = myID + ": Output Script File";

            if ((SaveFile.ShowDialog() == DialogResult.OK) && SaveFile.FileName != "")
            {
                OpenScriptFile(SaveFile.FileName);
            }

       }

        public void OpenScriptFile(string filename)
        {
            CloseOutputFile();
            myStream = new System.IO.StreamWriter(filename);
            myStream.AutoFlush = true;

            myStream_is_a_script = true;
            myStream.Write("using WELRATRA;\n");
            myStream.Write("public class WelrevexScript\n");
            myStream.Write("{\n");
            // The method parameter is named after myID, so the logged lines, which all start with
            // myID, refer to it.
            myStream.Write(string.Format("\tpublic static void RunScript(WELRATRA.MAXQ3103_V2_22 {0})\n", GetID()));
            myStream.Write("\t{\n");
        }

        public void CloseScriptFile()
        {
            if (myStream != null)
            {
                if (myStream_is_a_script)
                {
                    // Same as CloseOutputFile apart from how the newlines are written.
                    myStream.Write("\t}\n");
                    myStream.Write("}\n");
                }
                myStream.Close();
                myStream.Dispose();
            }
            myStream = null;
        }

        public void RunScript()
        {
            if (myUtil == null)
            {
                myUtil = new WELREVEX_BASE.WELREVEX_UTIL();
            }

            try
            {
                // The utility is created once and reused; it receives this object, and any
                // exception from the script is rethrown to the caller.
                myUtil.RunScript(this);
            }
            catch
            {
                throw;
            }
        }



        public void Show()
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".Show();\n");
            }

            if (myForm == null)
            {
                myForm = new MAXQ3103_V2_22_Form(this);
                // When the form is disposed its handler clears myForm, so the next Show or
                // ShowDialog builds a new form.
                myForm.Disposed += new EventHandler(myForm_Disposed);
            }
            myForm.Show();
        }
        public void ShowDialog()
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".ShowDialog();\n");
            }

            if (myForm == null)
            {
                myForm = new MAXQ3103_V2_22_Form(this);
                myForm.Disposed += new EventHandler(myForm_Disposed);
            }
            myForm.ShowDialog();
        }
        public void Hide()
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".Hide();\n");
            }

            if (myForm != null)
            {
                myForm.Hide();
            }
        }
        protected void myForm_Disposed(object sender, EventArgs e)
        {
            myForm = null;
        }


        public double GetV()
        {
            uint reg_data = 0;
            return (GetV(ref reg_data));
        }
        public double GetV(ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".GetV();\n");
            }

            // The register is read as unsigned: raw 1472000 gives 230.0.
            getRegister4(0x3A4, ref reg_data);

            return (double)(reg_data) / 6400.0;
        }
        public double GetI(int source)
        {
            uint reg_data = 0;
            return (GetI(source, ref reg_data));
        }
        public double GetI(int source, ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + string.Format(".GetI({0});\n", source));
            }

            // Only sources 0 and 1 read a register; any other value leaves reg_data as passed in,
            // which is 0 through the one-argument overload, yet the call is still logged.
            if (source == 0)
                getRegister4(0x39C, ref reg_data);
            if (source == 1)
                getRegister4(0x394, ref reg_data);

            return (double)(reg_data) / 256000.0;

        }
        public double GetP()
        {
            uint reg_data = 0;
            return GetP(ref reg_data);
        }
        public double GetP(ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".GetP();\n");
            }

            getRegister4(0x3B0, ref reg_data);

            // Subtracting 0x100000000 in long arithmetic turns a word with its top bit set into
            // its negative 32-bit value, and the result is then negated: 0xFFFF0000 becomes
            // -65536, then 65536 / 128000 = 0.512.
            return (-1.0 * (((reg_data & 0x80000000) != 0) ? (reg_data - 0x100000000) : (reg_data)) / 128000.0);
        }
        public double GetQ()
        {
            uint reg_data = 0;
            return (GetQ(ref reg_data));
        }
        public double GetQ(ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".GetQ();\n");
            }

            getRegister4(0x3B4, ref reg_data);

            return (-1.0 * (((reg_data & 0x80000000) != 0) ? (reg_data - 0x100000000) : (reg_data)) / 128000.0);

        }
        public double GetS()
        {
            uint reg_data = 0;
            return (GetS(ref reg_data));
        }
        public double GetS(ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".GetS();\n");
            }

            getRegister4(0x3B8, ref reg_data);

            // Same sign handling as GetP but without the negation.
            return (double)(((reg_data & 0x80000000) != 0) ? (reg_data - 0x100000000) : (reg_data)) / 128000.0;
        }
        public double GetPF()
        {
            uint reg_data = 0;
            return (GetPF(ref reg_data));
        }

        public double GetPF(ref uint reg_data)
        {
            if (myStream != null)
            {
                myStream.Write(myID + ".GetPF();\n");
            }

            getRegister4(0x3BC, ref reg_data);

            // Signed like GetS, then scaled by 0.00001: raw 100000 gives 1.0.
            return (double)(((reg_data & 0x80000000) != 0) ? (reg_data - 0x100000000) : (reg_data)) * 0.00001;
        }


        public bool GetRegister(int address, ref uint data)
        {
            // getRegister4 either returns true or throws, so a failed read leaves no log line.
            // Logging after the read lets the line record the value actually read, in the
            // variable that the logged call reads into.
            bool status = getRegister4(address, ref data);

            if (myStream != null)
            {
                // {0,8:X8} writes the value as 8 hex digits, with the decimal form in a trailing
                // comment; the braces make each logged read its own block, so repeated lines can
                // declare data again.
                myStream.Write(string.Format("{{ uint data = 0x{0,8:X8}/*{1}*/; ", data, data) + myID +
                    string.Format(".GetRegister(0x{0,3:X3}/*{1}*/,\tref data); }}\n",
                        address, address));
            }
            return status;
        }

        public bool SetRegister(int address, uint data)
        {
            // setRegister4 returns true or throws, so the log line appears only after a write that
            // got its reply.
            bool retval = setRegister4(address, data);

            if (myStream != null)
            {
                myStream.Write(myID +
                    string.Format(".SetRegister(0x{0,3:X3}/*{1}*/,\t0x{2,8:X8}/*{3}*/);\n",
                        address, address, data, data));
            }

            return retval;
        }

        protected bool getRegister1(int address, ref ulong data)
        {

            return true;
        }
        protected bool getRegister2(int address, ref ulong data)
        {
            return true;
        }

        /// <summary>
        /// The request is two bytes: 0x20 with bits 8 to 11 of the address, then its low byte, so
        /// address 0x3A4 sends 0x23, 0xA4; only 12 address bits fit.
        /// </summary>
        protected bool getRegister4(int address, ref uint data)
        {
            //For Raw FTDI:
            bool skip_echo = false;

            TxMessageLen = 2;
            TxMessageDat[0] = (byte)(0x20 | ((address >> 8) & 0xF));
            TxMessageDat[1] = (byte)((address) & 0xFF);

            RxMessageLen = 4;
            data = 0;

            //Read the First Byte...
            if (myConnection.ReadWrite(TxMessageDat, TxMessageLen, ref RxMessageDat, 1) < 1)
            {
                throw new System.Exception("No Data Recieved: Expected 1 byte");
            }
            if (!skip_echo)
            {
                // Bytes are discarded until one equals 0x41; the next four bytes are the register
                // value.
                if (RxMessageDat[0] == 0x41) //Is it an echo of 0x41?  Then read it out
                {
                    skip_echo = true;
                }
            }

            while (RxMessageLen > 0)
            {
                // A short read at any point throws, so the loop ends only by returning after four
                // data bytes or by an exception; a device that never sends 0x41 keeps it reading
                // until a read comes back short.
                if (myConnection.Read(ref RxMessageDat, 1) < 1)
                {
                    throw new System.Exception("No Data Recieved: Expected 1 byte");
                }
                if (skip_echo)
                {
                    // Each byte enters at the top and earlier ones shift down, so the first byte
                    // ends up least significant: 0x01, 0x02, 0x03, 0x04 gives 0x04030201.
                    RxMessageLen--;
                    data >>= 8;
                    data |= ((uint)RxMessageDat[0] << 24);
                    if (RxMessageLen == 0)
                        return true;
                }
                else
                {
                    if (RxMessageDat[0] == 0x41) //Is it an echo of 0x41?  Then read it out
                    {
                        skip_echo = true;
                    }
                }
            }
            return true;
        }
        protected bool setRegister1(int address, ulong data)
        {
            return true;
        }

        protected bool setRegister2(int address, ulong data)
        {
            return true;
        }
        /// <summary>
        /// Sends six bytes: 0xA0 with address bits 8 to 11, the low address byte, then the data
        /// least significant byte first, so address 0x3A4 with data 0x12345678 sends A3 A4 78 56 34
        /// 12. Anything but exactly two reply bytes throws.
        /// </summary>
        protected bool setRegister4(int address, uint data)
        {
            //For Raw FTDI:

            TxMessageLen = 6;
            TxMessageDat[0] = (byte)(0xA0 | ((address >> 8) & 0xF));
            TxMessageDat[1] = (byte)((address) & 0xFF);

            TxMessageDat[2] = (byte)((data) & 0xFF);
            TxMessageDat[3] = (byte)((data >> 8) & 0xFF);
            TxMessageDat[4] = (byte)((data >> 16) & 0xFF);
            TxMessageDat[5] = (byte)((data >> 24) & 0xFF);
            TxMessageDat[6] = 0x00;
            TxMessageDat[7] = 0x00;
            
            RxMessageLen = 2;
            //Write the data:
            if (myConnection.ReadWrite(TxMessageDat, TxMessageLen, ref RxMessageDat, RxMessageLen) != RxMessageLen)
            {
                throw new System.Exception("No Data Recieved: Expected 2 bytes");
            }

            return true;
        }

        /// <summary>
        /// Decodes a gain word: the low 24 bits are the mantissa and the top byte says how many
        /// times it is halved, so 0x17800000 gives 0x800000 / 2^23 = 1.0.
        /// </summary>
        public double gain_2_double(uint ugain)
        {
            double ramp = ugain & 0xFFFFFF;

            if (ramp < 0)
                throw new System.Exception(string.Format("negative gain! ugain: {0,8:X8} dgain: {0}", ugain, ramp));

            for (uint i = (ugain >> 24) & 0xFF; i > 0; i--)
                ramp /= 2.0;
            return ramp;

        }

        /// <summary>
        /// Inverse of gain_2_double: the value is doubled until it reaches at least 0x800000, the
        /// doublings are counted into the top byte, and the fraction left over is truncated, so 1.0
        /// gives 0x17800000. Zero or negative input gives 1, input above 0xFFFFFF gives 0xFFFFFF,
        /// and a positive value needing more than 255 doublings throws.
        /// </summary>
        public uint double_2_gain(double dgain)
        {
            double ramp = dgain;
            if (ramp <= 0)
                return 1;
            if (ramp > (double)(0xFFFFFF))
            {
                return 0xFFFFFF;
            }
            uint eramp = 0;
            uint uramp = 0;

            while (ramp < (double)(0x800000))
            {
                eramp++;
                ramp *= 2.0;
                if (eramp > 0xFF)
                    throw new System.Exception(string.Format("gain too big! gain: {0} exp: {1} man: {2}", dgain, eramp, ramp));
            }
            uramp = (uint)(ramp);

            return (((uramp & 0xFFFFFF) | ((eramp << 24) & 0xFF000000)));
        }


    }
}
