using System;
using System.Windows.Forms;
using WELRATRA;

namespace WELRATRA
{
    /// <summary>
    /// This is a generic EMC class that models the common interface that all devices much support.
    /// </summary>
    public class EMC_DEVICE : WELREVEX_BASE.WELREVEX_BASE_CLASS
    {
        /// <summary>
        /// Derived classes append this to the commands they send.
        /// </summary>
        public string myEOL = "\r";       //  command eol character
        /// <summary>
        /// A count of complete send-and-receive attempts, not of single reads.
        /// </summary>
        public int retries_allowed = 10;  // number of times to repeat complete sendrecieve sequence upon a receive error
        /// <summary>
        /// Upper bound for phase indexes in every Supports* check. The address tables hold 16
        /// entries, so values above 16 would let a phase pass the check and then index past the
        /// array.
        /// </summary>
        public int num_of_measurements = 1;
        public string[] name_of_measurements = new string[16];

        public string myProtocol = ""; // name of EMC protocol, i.e. ADE3000 native EMC, Simulink EMC, Maxacm EMC
        public bool multi_point = false;
        /// <summary>
        /// -1 is the default before any device address is assigned.
        /// </summary>
        public int device_address = -1;

        /// <summary>
        /// Selects whether register transfers are single 16-bit words or double words.
        /// </summary>
        public int WordSize = 1; // 1 = 16-bit (single words), 2 = 32-bit (double word transfers)


        public bool AllowGetFlash16 = false;
        public bool AllowGetFlash32 = false;
        public bool AllowSetFlash16 = false;
        public bool AllowSetFlash32 = false;

        public bool AllowGetRegister8 = false;
        public bool AllowGetRegister16 = false;
        public bool AllowGetRegister24 = false;
        public bool AllowGetRegister32 = false;
        public bool AllowGetRegister64 = false;
        public bool AllowGetRegisterD = false;

        public bool AllowSetRegister8 = false;
        public bool AllowSetRegister16 = false;
        public bool AllowSetRegister24 = false;
        public bool AllowSetRegister32 = false;
        public bool AllowSetRegister64 = false;
        public bool AllowSetRegisterD = false;

        public double ISCALE = 1.0;
        public double VSCALE = 1.0;
        public double PSCALE = 1.0;
        public double ESCALE = 1.0;
        public double TSCALE = 1.0;
        public double LFSCALE = 1.0;
        public double PFSCALE = 1.0;
        public double CFSCALE = 1.0;
        public double PHSCALE = 1.0;

        /// <summary>
        /// A negative scale address means the matching scale field is a fixed constant. A
        /// non-negative one makes the Get*SCALE method re-read the scale from the device and
        /// overwrite the field.
        /// </summary>
        public int ISCALE_ADDR = -1;
        public int VSCALE_ADDR = -1;
        public int PSCALE_ADDR = -1;
        public int ESCALE_ADDR = -1;
        public int TSCALE_ADDR = -1;
        public int LFSCALE_ADDR = -1;
        public int PFSCALE_ADDR = -1;
        public int CFSCALE_ADDR = -1;
        public int PHSCALE_ADDR = -1;

        /// <summary>
        /// Each per-measurement address table has 16 slots, indexed by phase. Any phase index is
        /// only usable below both 16 and num_of_measurements.
        /// </summary>
        protected int[] V_ADDR = new int[16];
        protected int[] I_ADDR = new int[16];
        protected int[] P_ADDR = new int[16];
        protected int[] Q_ADDR = new int[16];
        protected int[] S_ADDR = new int[16];
        protected int[] PF_ADDR = new int[16];
        protected int[] CF_ADDR = new int[16];
        protected int[] PH_ADDR = new int[16];
        protected int[] EI_ADDR = new int[16];
        protected int[] EV_ADDR = new int[16];
        protected int[] EP_ADDR = new int[16];
        protected int[] EQ_ADDR = new int[16];
        protected int[] ES_ADDR = new int[16];
        protected int[] EPP_ADDR = new int[16];
        protected int[] EQP_ADDR = new int[16];
        protected int[] ESP_ADDR = new int[16];
        protected int[] EPN_ADDR = new int[16];
        protected int[] EQN_ADDR = new int[16];
        protected int[] ESN_ADDR = new int[16];
        protected int[] HV_ADDR = new int[16];
        protected int[] HI_ADDR = new int[16];
        protected int[] HP_ADDR = new int[16];
        protected int[] HQ_ADDR = new int[16];
        protected int[] HS_ADDR = new int[16];
        protected int[] FV_ADDR = new int[16];
        protected int[] FI_ADDR = new int[16];
        protected int[] FP_ADDR = new int[16];
        protected int[] FQ_ADDR = new int[16];
        protected int[] FS_ADDR = new int[16];
        protected int[] DCV_ADDR = new int[16];
        protected int[] DCI_ADDR = new int[16];

        protected int[] MIN_V_ADDR = new int[16];
        protected int[] MIN_I_ADDR = new int[16];
        protected int[] MIN_P_ADDR = new int[16];
        protected int[] MIN_Q_ADDR = new int[16];
        protected int[] MIN_S_ADDR = new int[16];

        protected int[] MAX_V_ADDR = new int[16];
        protected int[] MAX_I_ADDR = new int[16];
        protected int[] MAX_P_ADDR = new int[16];
        protected int[] MAX_Q_ADDR = new int[16];
        protected int[] MAX_S_ADDR = new int[16];

        /// <summary>
        /// Line frequency and T are single registers, not per-phase tables.
        /// </summary>
        protected int LF_ADDR = -1;
        protected int T_ADDR = -1;

        public bool supports_error = false;

        // error tracking
        protected string last_error_text = "No Error";
        protected Exception last_error_exc = null;
        /// <summary>
        /// Starts at construction time, so GetErrorTime has a value even before any error is
        /// recorded.
        /// </summary>
        protected DateTime last_error_time = DateTime.Now;

        // DC (limited support)
        public bool supports_dc = false;

        // MinMax (limited support)
        public bool supports_minmax = false;

        DateTime startup = DateTime.Now; // to get elapsed timing of ade3000.

        // delay value to use after sending a command and before reading the response.
        public int response_delay = 10; // milliseconds.
        /// <summary>
        /// Meant as the upper limit for response_delay, which is in milliseconds like this value.
        /// </summary>
        public int response_delay_max = 1000; // milliseconds.

        // event triggered when device is opened so other subsystems can see it.
        public event EventHandler iOpened;

        // Constructor
        public EMC_DEVICE()
        {
            for (int i = 0; i < 16; i++)
            {
                name_of_measurements[i] = String.Format("Measurement {0}", i);
                V_ADDR[i] = -1;
                I_ADDR[i] = -1;
                P_ADDR[i] = -1;
                Q_ADDR[i] = -1;
                S_ADDR[i] = -1;
                PF_ADDR[i] = -1;
                CF_ADDR[i] = -1;
                PH_ADDR[i] = -1;
                EI_ADDR[i] = -1;
                EV_ADDR[i] = -1;
                EP_ADDR[i] = -1;
                EQ_ADDR[i] = -1;
                ES_ADDR[i] = -1;
                EPP_ADDR[i] = -1;
                EQP_ADDR[i] = -1;
                ESP_ADDR[i] = -1;
                EPN_ADDR[i] = -1;
                EQN_ADDR[i] = -1;
                ESN_ADDR[i] = -1;
                FI_ADDR[i] = -1;
                FV_ADDR[i] = -1;
                FP_ADDR[i] = -1;
                FQ_ADDR[i] = -1;
                FS_ADDR[i] = -1;
                HI_ADDR[i] = -1;
                HV_ADDR[i] = -1;
                HP_ADDR[i] = -1;
                HQ_ADDR[i] = -1;
                HS_ADDR[i] = -1;
                DCV_ADDR[i] = -1;
                DCI_ADDR[i] = -1;

                MIN_V_ADDR[i] = -1;
                MIN_I_ADDR[i] = -1;
                MIN_P_ADDR[i] = -1;
                MIN_Q_ADDR[i] = -1;
                MIN_S_ADDR[i] = -1;

                MAX_V_ADDR[i] = -1;
                MAX_I_ADDR[i] = -1;
                MAX_P_ADDR[i] = -1;
                MAX_Q_ADDR[i] = -1;
                MAX_S_ADDR[i] = -1;
            }
            // This runs after the -1 defaults so that addresses set by the override are not
            // overwritten. It is a virtual call from the base constructor, so the override runs
            // before the derived constructor body. The override can only rely on derived field
            // initializers, not on state set in that constructor body.
            InitAddresses();
        }

        // Provide a virtual function so derived classes can set their own addresses
        // after all addresses have been initialized to their defaults.
        virtual protected void InitAddresses()
        {
        }

        // Get device information
        virtual public string GetDeviceInfo()
        {
            return "Unknown EMC Device";
        }


        // Create the form and register its events
        override protected void CreateForm()
        {
            // The form is created as FORM_EMC_DEVICE, so later casts of myForm to that type in
            // this class hold only while CreateForm is not replaced with a different form type.
            myForm = new FORM_EMC_DEVICE();
            ((FORM_EMC_DEVICE)myForm).SetDevice(this); // so the device can talk power to the controls
            // The handler is attached to the form's Disposed event here, where the form is
            // created.
            myForm.Disposed += new EventHandler(myForm_Disposed);
        }

        // Returns an array of widgets that are supported, return null if no widgets are available on this device
        virtual public Widget_EMC[] GetWidgets()
        {
            // this is a virtual function.
            // Derived class should override as appropriate
            return null;
        }

        // Returns an array of tapges that are supported, return null if no pages are available on this device
        virtual public tabPage_EMC[] GetTabPages()
        {
            // One tab page is built per widget, each holding exactly that one widget.
            Widget_EMC[] widgets = GetWidgets();
            if (widgets != null)
            {
                // there are some widgets for this device so we should create a tabpage.
                // only create the widgets that we actually have widgets for.
                tabPage_EMC[] tab_obj; // variable to return

                // The result array has the same length as the widget array, and null widgets leave
                // null slots, so tab index i always matches widget index i. Callers must skip null
                // entries.
                tab_obj = new tabPage_EMC[widgets.Length];

                for (int i = 0; i < widgets.Length; i++)
                {
                    // walk thru the list of objects.
                    if (widgets[i] != null)
                    {
                        tab_obj[i] = new tabPage_EMC();
                        tab_obj[i].AddWidget(widgets[i]); // just one widget
                        tab_obj[i].SetDevice(this);

                    }
                    else
                    {
                        tab_obj[i] = null;
                    }
                }
                return tab_obj;
            }
            else
            {
                // No widgets means no tab pages at all, not an empty array.
                return null;
            }
        }

        // Get any Widget for any control that should appear on the protocol tabpage on the main EMC GUI
        // Only create a widget for the part of the protocol that you want on this common tabpage.
        // Not all protaols need an interface control so return null if not required.
        virtual public Widget_EMC GetProtocolWidget()
        {
            return null; // not implemented so return no widget
        }


        // Device Open?
        virtual public bool IsOpen
        {
            get { return false; }
        }
        // Device Opened
        protected virtual void myiOpened(object sender, EventArgs e)
        {
            // The null check avoids a NullReferenceException when nothing has subscribed to
            // iOpened.
            if (iOpened != null)
            {
                // The sender is always this device, whatever sender was passed in. Subscribers are
                // notified before the form.
                iOpened(this, e);
            }

            // Notifiy the form so it can do any device opened functions
            if (myForm != null)
            {
                ((FORM_EMC_DEVICE)myForm).myDeviceOpened();
            }
        }

        // real_connect - this just defines the default, i.e. your chosen communications method
        virtual public void Connect(string PortName, int Baud)
        {
        }
        // real_connect - this just defines the default, i.e. your chosen communications method
        virtual public void Connect(string PortName)
        {
        }
        // real_connect - this just defines the default, i.e. your chosen communications method
        virtual public void Connect(int Baud)
        {
        }
        // real_connect - this just defines the default, i.e. your chosen communications method
        virtual public void Connect()
        {
        }


        // Disconnect from the device
        virtual public void Disconnect()
        {
            // notifiy the form so it can do any device closed functions
            if (myForm != null)
            {
                ((FORM_EMC_DEVICE)myForm).myDeviceClosed();
            }
        }


        // Returns the connection status
        virtual public string GetConnectionStatus()
        {
            // The base class never has a connection. Derived classes report their own status.
            return "No Connection";
        }

        // Send a command ( a string)
        virtual public bool SendCommand(string cmd)
        {
            // An empty command sends nothing and reports success. Derived classes may instead
            // treat it as a setter for a stored value.
            if (cmd == "")
            {
                return true; // do nothing.  This doesn't apply to derived classes which might want to use this as a setter method to a sticky value for limited data checking.
            }

            // The char overload uses cmd.Length as the length, so the whole string is sent.
            char[] c = cmd.ToCharArray();
            return SendCommand(c, cmd.Length);
        }
        virtual public bool SendCommand(char[] cmd, int len)
        {
            // A length of zero counts as success and nothing is sent, matching the empty-string
            // rule above.
            if (len == 0)
            {
                return true; // do nothing.  This doesn't apply to derived classes which might want to use this as a setter method to a sticky value for limited data checking.
            }

            // A negative length is the only case rejected here. A length larger than the array
            // throws IndexOutOfRangeException in the copy loop below.
            if (len < 0)
            {
                return false; // error
            }

            byte[] bt_cmd = new byte[len];
            for (int i = 0; i < len; i++)
            {
                // The cast keeps only the low 8 bits of each char. Characters up to 0xFF pass
                // through as the same byte value; for example, U+00E9 becomes 0xE9. Characters
                // above 0xFF lose their high byte.
                bt_cmd[i] = (byte)cmd[i];
            }
            return SendCommand(bt_cmd, len);
        }
        virtual public bool SendCommand(byte[] cmd, int len)
        {
            // This has the same zero and negative length rules as the char overload, so callers
            // see the same result whichever overload they use.
            if (len == 0)
            {
                return true; // do nothing.  This doesn't apply to derived classes which might want to use this as a setter method to a sticky value for limited data checking.
            }

            if (len < 0)
            {
                return false; // error
            }

            // otherwise this is not implemented.
            return false;
        }

        // Get response - returns as a string
        virtual public string GetResponse()
        {
            // build a local buffer and call the other GetResponse function
            int retlen = 0;
            // The response is limited to 256 characters by this buffer and the matching byte
            // buffer below. A len larger than 256 from a derived byte-level GetResponse would
            // throw in the copy.
            char[] retdata = new char[256];
            if (GetResponse(ref retdata, ref retlen) == true)
            {
                return new string(retdata, 0, retlen);
            }
            else
            {
                // A failed read and an empty response both come back as "", so callers cannot tell
                // the two apart from the string alone.
                return "";
            }
        }
        // convert the response into a character buffer with length.
        virtual public bool GetResponse(ref char[] cmd, ref int len)
        {
            // call the underlying function and convert the reponses to a string
            byte[] bt_cmd = new byte[256];
            // On failure, cmd is left untouched, but len may already have been changed by the byte
            // overload.
            if (GetResponse(ref bt_cmd, ref len) == false)
            {
                return false;
            }
            // already have length so convert to a char
            for (int i = 0; i < len; i++)
            {
                // Each byte widens to a char with the same code (0x00 to 0xFF). The caller's cmd
                // array must hold at least len characters.
                cmd[i] = (char)bt_cmd[i];
            }
            return true;
        }
        // Get response - return a byte array
        virtual public bool GetResponse(ref byte[] cmd, ref int len)
        {
            // virtual function so it will return nothing.
            len = 0;
            return true;

        }

        // Combined SendCommand and GetResponse so that we can use a lock to control the queries from within the system
        // this way only one thread at a time which allow sendcommand and getReseponse to be properly paired.
        virtual public string SendCommandGetResponse(string cmd)
        {
            try
            {
                // The lock on this object pairs each send with its own response when several
                // threads query the device. Every overload locks the same object, so the three
                // overloads also exclude one another.
                lock (this)
                {
                    // GetResponse is only attempted after a successful send. A failed send returns
                    // "" without reading.
                    if (SendCommand(cmd) == true)
                        return GetResponse();
                    else
                        return "";
                }
            }
            catch
            {
                // Any exception from the send or the read is swallowed and reported as "", the
                // same value as an empty reply.
                return "";
            }
        }
        // SendCommandGetResponse
        virtual public bool SendCommandGetResponse(ref char[] cmd, ref int len)
        {
            try
            {
                lock (this)
                {
                    // The same array carries the command in and the response out. After a
                    // successful call, cmd and len hold the reply.
                    if (SendCommand(cmd, len) == true)
                        return GetResponse(ref cmd, ref len);
                    return false;
                }
            }
            catch
            {
                // Exceptions are reported as false, the same as a failed send or read.
                return false;
            }
        }
        // SendCommandGetResponse
        virtual public bool SendCommandGetResponse(ref byte[] cmd, ref int len)
        {
            try
            {
                lock (this)
                {
                    // As with the char overload, cmd and len are overwritten with the reply.
                    if (SendCommand(cmd, len) == true)
                        return GetResponse(ref cmd, ref len);
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        // Regisater Access
        // Set
        virtual public bool SetFlash32(int addr, UInt32 data) // unsigned 32 bits
        {
            // The base flash methods only report the Allow flag. They return true when allowed but
            // never touch the device, and the Get versions leave data unchanged.
            if (AllowSetFlash32)
            {
                return true;
            }

            return false;
        }

        virtual public bool SetFlash16(int addr, UInt16 data) // unsigned 16 bits
        {
            if (AllowSetFlash16)
            {
                return true;
            }

            return false;
        }

        // Get
        virtual public bool GetFlash32(int addr, ref UInt32 data) // unsigned 32 bits
        {
            // When the read is allowed, data keeps whatever value the caller passed in, because
            // nothing is read here.
            if (AllowGetFlash32)
            {
                return true;
            }

            return false;

        }
        virtual public bool GetFlash16(int addr, ref UInt16 data) // unsigned 16 bits
        {
            if (AllowGetFlash16)
            {
                return true;
            }

            return false;

        }



        // Generic GetRegister functions
        /// GetRegister - for maintaining backwards compatibility with function overloading.
        virtual public bool GetRegister(int address, ref double data)
        {
            // This reads the register as unsigned 32 bits and converts it with no scaling. For
            // example, 0xFFFFFFFF gives 4294967295.0, never -1.0. All the measurement getters
            // below use this overload for their returned value.
            UInt32 v1 = 0;
            bool b = GetRegister32(address, ref v1);
            data = (double) v1;
            return b;
        }
        virtual public bool GetRegister(int address, ref UInt32 data) // unsigned 32 bits
        {
            // this is a virtual function
            return GetRegister32(address, ref data);

        }
        virtual public bool GetRegister(int address, ref Int32 data)  // signed 32 bits
        {
            UInt32 v1 = 0;
            bool b = GetRegister32(address, ref v1);
            // This is an unchecked reinterpretation of the same 32 bits. For example, 0xFFFFFFFF
            // becomes -1 and 0x80000000 becomes -2147483648.
            data = (Int32)v1;
            return b;
        }

        virtual public bool GetRegister(int address, ref Int64 data)  // signed 64 bits
        {
            UInt64 v1 = 0;
            bool b = GetRegister64(address, ref v1);
            // This reinterprets all 64 bits. For example, 0xFFFFFFFFFFFFFFFF becomes -1.
            data = (Int64)v1;
            return b;
        }
        virtual public bool GetRegister(int address, ref UInt64 data) // unsigned 64 bits
        {
            // this is a virtual function
            return GetRegister64(address, ref data);
        }

        // Register Access
        virtual public bool GetRegister64(int addr, ref UInt64 data) // unsigned 64 bits
        {
            // In the base class every sized register read returns false whether or not the Allow
            // flag is set. A device only gets working reads by overriding these methods.
            if (AllowGetRegister64)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool GetRegister32(int addr, ref UInt32 data) // unsigned 32 bits
        {
            if (AllowGetRegister32)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool GetRegister24(int addr, ref UInt32 data) // unsigned 24 bits
        {
            if (AllowGetRegister24)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool GetRegister16(int addr, ref UInt32 data) // unsigned 16 bits
        {
            if (AllowGetRegister16)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool GetRegister8(int addr, ref UInt32 data) // unsigned 8 bits
        {
            if (AllowGetRegister8)
            {
                // this is a virtual function
            }

            return false;

        }

        // Generic SetRegister functions
        virtual public bool SetRegister(int address, UInt32 data) // unsigned 32 bits
        {
            // this is a virtual function
            return SetRegister32(address, data);
        }
        virtual public bool SetRegister(int address, Int32 data)  // signed 32 bits
        {
            // This is an unchecked reinterpretation. For example, -1 is written as 0xFFFFFFFF and
            // -2 as 0xFFFFFFFE.
            return SetRegister32(address, (UInt32)data);

        }
        virtual public bool SetRegister(int address, UInt64 data) // unsigned 64 bits
        {
            // this is a virtual function
            return SetRegister64(address, data);
        }
        virtual public bool SetRegister(int address, double data) // double format
        {
            // Writing a double is never supported in the base class, whatever the Allow flags say.
            return false;
        }

        // Registe Access
        // Set
        virtual public bool SetRegister64(int addr, UInt64 data) // unsigned 64 bits
        {
            // In the base class every sized register write returns false whether or not the Allow
            // flag is set.
            if (AllowSetRegister64)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool SetRegister32(int addr, UInt32 data) // unsigned 32 bits
        {
            if (AllowSetRegister32)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool SetRegister24(int addr, UInt32 data) // unsigned 24 bits
        {
            if (AllowSetRegister24)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool SetRegister16(int addr, UInt32 data) // unsigned 16 bits
        {
            if (AllowSetRegister16)
            {
                // this is a virtual function
            }

            return false;

        }
        virtual public bool SetRegister8(int addr, UInt32 data) // unsigned 8 bits
        {
            if (AllowSetRegister8)
            {
                // this is a virtual function
            }

            return false;

        }

        /// <summary>
        /// Get LF SCALE value - may need to be overridden by derived classes
        /// This provides a way to translate a value to allow humans to set Line Frequency in Hz.
        /// </summary>
        virtual public double GetLFSCALE()
        {
            // Scale getters have two modes. A negative address returns the stored constant
            // unchanged. Otherwise the register is read and its raw unsigned value replaces the
            // stored scale, so a device-backed scale is refreshed on every call.
            int l_lfscale_addr = LFSCALE_ADDR;


            if (l_lfscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return LFSCALE;
            }
            else
            {
                uint retu = 0;
                // The raw register value is stored as the scale with no conversion. For example, a
                // register holding 1000 sets LFSCALE to 1000.0. The read's bool result is not
                // checked before the assignment.
                GetRegister(LFSCALE_ADDR, ref retu);
                LFSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return LFSCALE;
            }
        }

        virtual public bool SupportsGetLF(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_lf_addr = LF_ADDR;
            if (l_lf_addr < 0)
            {
                return false; // no support
            }
            return true;
        }

        virtual public double GetLF()
        {
            uint retu = 0;
            return GetLF(ref retu);
        }
        /// <summary>
        /// Returns the raw register value as a double, not multiplied by LFSCALE. retu receives the
        /// same raw value as an unsigned integer. A result of 0 can mean unsupported, a failed
        /// read, or a real zero.
        /// </summary>
        virtual public double GetLF(ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_lf_addr = LF_ADDR;

                if (l_lf_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register LINE_FREQ_2
                if (!GetRegister(l_lf_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_lf_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                // The exception is rethrown unchanged, so failures from GetRegister reach the
                // caller; they are not turned into 0 the way a false return is.
                throw;
            }
        }

        /// <summary>
        /// Get T SCALE value
        /// This provides a way to translate a value to allow humans to set T in ms.
        /// </summary>
        virtual public double GetTSCALE()
        {
            // This uses the same two-mode rule as GetLFSCALE. A negative TSCALE_ADDR keeps the
            // constant; otherwise the raw register value becomes TSCALE.
            int l_tscale_addr = TSCALE_ADDR;

            if (l_tscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return TSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(TSCALE_ADDR, ref retu);
                TSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return TSCALE;
            }
        }

        /// <summary>
        /// T has one register, so support depends only on T_ADDR and takes no phase.
        /// </summary>
        virtual public bool SupportsGetT()
        {
            // verify the address is correct
            int l_t_addr = T_ADDR;
            if (l_t_addr < 0)
            {
                return false; // no support
            }
            return true;
        }
        virtual public double GetT()
        {
            uint retu = 0;
            return GetT(ref retu);
        }
        /// <summary>
        /// Returns the raw T register as a double with no TSCALE applied. It returns 0 when
        /// unsupported or when either read fails.
        /// </summary>
        virtual public double GetT(ref uint retu)
        {
            try
            {
                // SupportsGetT already rejects a negative T_ADDR, so the address check below
                // repeats the same condition.
                if (!SupportsGetT())
                {
                    return 0;
                }
                double v_scaled = 0;

                // get the address of the register to read
                int l_t_addr = T_ADDR;

                if (l_t_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register TMEAN_2
                if (!GetRegister(l_t_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_t_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get PF SCALE value
        /// This provides a way to translate a value to allow humans to set PF in deg.
        /// </summary>
        virtual public double GetPFSCALE()
        {
            // This uses the same two-mode rule. A negative PFSCALE_ADDR keeps the constant;
            // otherwise the raw register value becomes PFSCALE.
            int l_pfscale_addr = PFSCALE_ADDR;


            if (l_pfscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return PFSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(PFSCALE_ADDR, ref retu);
                PFSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return PFSCALE;
            }
        }

        /// <summary>
        /// Supports* methods return true only when the phase is below num_of_measurements and that
        /// phase's address is non-negative. Callers should check this before Get*(phase): the Get
        /// methods do not compare phase with num_of_measurements, so a configured address beyond
        /// the measurement count is still read.
        /// </summary>
        virtual public bool SupportsGetPF(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_pf_addr = PF_ADDR[phase];
            if (l_pf_addr < 0)
            {
                return false; // no support
            }

            return true;

        }
        /// <summary>
        /// Overloads without a phase read phase 0. Overloads without a ref argument discard the raw
        /// value.
        /// </summary>
        virtual public double GetPF()
        {
            uint reg_data = 0;
            return GetPF(0, ref reg_data);
        }
        virtual public double GetPF(int phase)
        {
            uint reg_data = 0;
            return GetPF(phase, ref reg_data);
        }
        virtual public double GetPF(ref uint reg_data)
        {
            return GetPF(0, ref reg_data);
        }
        /// <summary>
        /// Per-phase getters follow one rule. retu gets the raw unsigned register value, and the
        /// return value is the same register read again as an unscaled double. 0 is returned when
        /// the address is negative or either read fails. A phase outside 0 to 15 throws
        /// IndexOutOfRangeException, which the catch rethrows.
        /// </summary>
        virtual public double GetPF(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_pf_addr = PF_ADDR[phase];

                if (l_pf_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // The raw read happens first. If it fails, the double read is skipped and retu may
                // be left partly updated by the device class.
                if (!GetRegister(l_pf_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_pf_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Get CF SCALE value
        /// This provides a way to translate a value to allow humans to set CF in ms.
        /// </summary>
        virtual public double GetCFSCALE()
        {
            // This uses the same two-mode rule. A negative CFSCALE_ADDR keeps the constant;
            // otherwise the raw register value becomes CFSCALE.
            int l_cfscale_addr = CFSCALE_ADDR;


            if (l_cfscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return CFSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(CFSCALE_ADDR, ref retu);
                CFSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return CFSCALE;
            }
        }

        virtual public bool SupportsGetCF(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_cf_addr = CF_ADDR[phase];
            if (l_cf_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetCF()
        {
            uint reg_data = 0;
            return GetCF(0, ref reg_data);
        }
        virtual public double GetCF(int phase)
        {
            uint reg_data = 0;
            return GetCF(phase, ref reg_data);
        }
        virtual public double GetCF(ref uint reg_data)
        {
            return GetCF(0, ref reg_data);
        }
        /// <summary>
        /// Same pattern as GetPF: raw value into retu, unscaled double returned, 0 on a missing
        /// address or a failed read.
        /// </summary>
        virtual public double GetCF(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_cf_addr = CF_ADDR[phase];

                if (l_cf_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                if (!GetRegister(l_cf_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_cf_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Get PH SCALE value
        /// This provides a way to translate a value to allow humans to set PH in deg.
        /// </summary>
        virtual public double GetPHSCALE()
        {
            // This uses the same two-mode rule. A negative PHSCALE_ADDR keeps the constant;
            // otherwise the raw register value becomes PHSCALE.
            int l_phscale_addr = PHSCALE_ADDR;


            if (l_phscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return PHSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(PHSCALE_ADDR, ref retu);
                PHSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return PHSCALE;
            }
        }

        virtual public bool SupportsGetPH(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_ph_addr = PH_ADDR[phase];
            if (l_ph_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetPH()
        {
            uint reg_data = 0;
            return GetPH(0, ref reg_data);
        }
        virtual public double GetPH(int phase)
        {
            uint reg_data = 0;
            return GetPH(phase, ref reg_data);
        }
        virtual public double GetPH(ref uint reg_data)
        {
            return GetPH(0, ref reg_data);
        }
        /// <summary>
        /// Same pattern as GetPF. PHSCALE is not applied here.
        /// </summary>
        virtual public double GetPH(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_ph_addr = PH_ADDR[phase];

                if (l_ph_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                if (!GetRegister(l_ph_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_ph_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This uses the same two-mode rule. GetDCVSCALE also returns this value, so a
        /// device-backed VSCALE is re-read for DC voltage as well.
        /// </summary>
        virtual public double GetVSCALE()
        {
            int l_vscale_addr = VSCALE_ADDR;


            if (l_vscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return VSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(l_vscale_addr, ref retu);
                VSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return VSCALE;
            }
        }

        /// <summary>
        /// Only phase &gt;= num_of_measurements is rejected. A negative phase reaches the array
        /// index and throws IndexOutOfRangeException, unlike the energy Supports* methods, which
        /// catch it.
        /// </summary>
        virtual public bool SupportsGetV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_v_addr = V_ADDR[phase];
            if (l_v_addr < 0)
            {
                return false; // no support
            }

            return true;

        }



        virtual public double GetV()
        {
            uint retu = 0;
            return GetV(0, ref retu);
        }
        virtual public double GetV(int phase)
        {
            uint retu = 0;
            return GetV(phase, ref retu);
        }

        virtual public double GetV(ref uint reg_data)
        {
            return GetV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = V_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This uses the same two-mode rule. GetDCISCALE also returns this value.
        /// </summary>
        virtual public double GetISCALE()
        {
            int l_iscale_addr = ISCALE_ADDR;

            if (l_iscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return ISCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(ISCALE_ADDR, ref retu);
                ISCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return ISCALE;
            }
        }

        virtual public bool SupportsGetI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_i_addr = I_ADDR[phase];
            if (l_i_addr < 0)
            {
                return false; // no support
            }

            return true;

        }



        virtual public double GetI()
        {
            uint retu = 0;
            return GetI(0, ref retu);
        }
        virtual public double GetI(int phase)
        {
            uint retu = 0;
            return GetI(phase, ref retu);
        }

        virtual public double GetI(ref uint reg_data)
        {
            return GetI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = I_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This uses the same two-mode rule for PSCALE.
        /// </summary>
        virtual public double GetPSCALE()
        {
            int l_pscale_addr = PSCALE_ADDR;

            if (l_pscale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return PSCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(PSCALE_ADDR, ref retu);
                PSCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return PSCALE;
            }
        }

        virtual public bool SupportsGetP(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_p_addr = P_ADDR[phase];
            if (l_p_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetP()
        {
            uint retu = 0;
            return GetP(0, ref retu);
        }
        virtual public double GetP(int phase)
        {
            uint retu = 0;
            return GetP(phase, ref retu);
        }

        virtual public double GetP(ref uint reg_data)
        {
            return GetP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = P_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetQ(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_q_addr = Q_ADDR[phase];
            if (l_q_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetQ()
        {
            uint retu = 0;
            return GetQ(0, ref retu);
        }
        virtual public double GetQ(int phase)
        {
            uint retu = 0;
            return GetQ(phase, ref retu);
        }

        virtual public double GetQ(ref uint reg_data)
        {
            return GetQ(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetQ(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = Q_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;

            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetS(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_s_addr = S_ADDR[phase];
            if (l_s_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetS()
        {
            uint retu = 0;
            return GetS(0, ref retu);
        }
        virtual public double GetS(int phase)
        {
            uint retu = 0;
            return GetS(phase, ref retu);
        }

        virtual public double GetS(ref uint reg_data)
        {
            return GetS(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetS(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_s_addr = S_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;

            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetHV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_hv_addr = HV_ADDR[phase];
            if (l_hv_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetHV()
        {
            uint retu = 0;
            return GetHV(0, ref retu);
        }
        virtual public double GetHV(int phase)
        {
            uint retu = 0;
            return GetHV(phase, ref retu);
        }

        virtual public double GetHV(ref uint reg_data)
        {
            return GetHV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetHV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = HV_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetHI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_hi_addr = HI_ADDR[phase];
            if (l_hi_addr < 0)
            {
                return false; // no support
            }

            return true;

        }



        virtual public double GetHI()
        {
            uint retu = 0;
            return GetHI(0, ref retu);
        }
        virtual public double GetHI(int phase)
        {
            uint retu = 0;
            return GetHI(phase, ref retu);
        }

        virtual public double GetHI(ref uint reg_data)
        {
            return GetHI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetHI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = HI_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetHP(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_hp_addr = HP_ADDR[phase];
            if (l_hp_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetHP()
        {
            uint retu = 0;
            return GetHP(0, ref retu);
        }
        virtual public double GetHP(int phase)
        {
            uint retu = 0;
            return GetHP(phase, ref retu);
        }

        virtual public double GetHP(ref uint reg_data)
        {
            return GetHP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetHP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = HP_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetHQ(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_hq_addr = HQ_ADDR[phase];
            if (l_hq_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetHQ()
        {
            uint retu = 0;
            return GetHQ(0, ref retu);
        }
        virtual public double GetHQ(int phase)
        {
            uint retu = 0;
            return GetHQ(phase, ref retu);
        }

        virtual public double GetHQ(ref uint reg_data)
        {
            return GetHQ(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetHQ(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = HQ_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetHS(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_hs_addr = HS_ADDR[phase];
            if (l_hs_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetHS()
        {
            uint retu = 0;
            return GetHS(0, ref retu);
        }
        virtual public double GetHS(int phase)
        {
            uint retu = 0;
            return GetHS(phase, ref retu);
        }

        virtual public double GetHS(ref uint reg_data)
        {
            return GetHS(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetHS(int phase, ref uint retu)
        {
            try
            {
                double s_scaled = 0;

                // get the address of the register to read
                int l_s_addr = HS_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref s_scaled))
                {
                    return 0;
                }

                return s_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetFV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_fv_addr = FV_ADDR[phase];
            if (l_fv_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetFV()
        {
            uint retu = 0;
            return GetFV(0, ref retu);
        }
        virtual public double GetFV(int phase)
        {
            uint retu = 0;
            return GetFV(phase, ref retu);
        }

        virtual public double GetFV(ref uint reg_data)
        {
            return GetFV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetFV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = FV_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetFI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_fi_addr = FI_ADDR[phase];
            if (l_fi_addr < 0)
            {
                return false; // no support
            }

            return true;

        }



        virtual public double GetFI()
        {
            uint retu = 0;
            return GetFI(0, ref retu);
        }
        virtual public double GetFI(int phase)
        {
            uint retu = 0;
            return GetFI(phase, ref retu);
        }

        virtual public double GetFI(ref uint reg_data)
        {
            return GetFI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetFI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = FI_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetFP(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_fp_addr = FP_ADDR[phase];
            if (l_fp_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetFP()
        {
            uint retu = 0;
            return GetFP(0, ref retu);
        }
        virtual public double GetFP(int phase)
        {
            uint retu = 0;
            return GetFP(phase, ref retu);
        }

        virtual public double GetFP(ref uint reg_data)
        {
            return GetFP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetFP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = FP_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetFQ(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_fq_addr = FQ_ADDR[phase];
            if (l_fq_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetFQ()
        {
            uint retu = 0;
            return GetFQ(0, ref retu);
        }
        virtual public double GetFQ(int phase)
        {
            uint retu = 0;
            return GetFQ(phase, ref retu);
        }

        virtual public double GetFQ(ref uint reg_data)
        {
            return GetFQ(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetFQ(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = FQ_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetFS(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_fs_addr = FS_ADDR[phase];
            if (l_fs_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetFS()
        {
            uint retu = 0;
            return GetFS(0, ref retu);
        }
        virtual public double GetFS(int phase)
        {
            uint retu = 0;
            return GetFS(phase, ref retu);
        }

        virtual public double GetFS(ref uint reg_data)
        {
            return GetFS(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetFS(int phase, ref uint retu)
        {
            try
            {
                double s_scaled = 0;

                // get the address of the register to read
                int l_s_addr = FS_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref s_scaled))
                {
                    return 0;
                }

                return s_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The energy Supports* methods wrap the check in try/catch. A negative phase, or any phase
        /// of 16 or more that passes the count check, makes the index throw, and that is reported
        /// as false (unsupported) instead.
        /// </summary>
        virtual public bool SupportsGetEV(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_ev_addr = EV_ADDR[phase];
                if (l_ev_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        virtual public double GetEV()
        {
            uint retu = 0;
            return GetEV(0, ref retu);
        }
        virtual public double GetEV(int phase)
        {
            uint retu = 0;
            return GetEV(phase, ref retu);
        }

        virtual public double GetEV(ref uint reg_data)
        {
            return GetEV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = EV_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetEI(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_ei_addr = EI_ADDR[phase];
                if (l_ei_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetEI()
        {
            uint retu = 0;
            return GetEI(0, ref retu);
        }
        virtual public double GetEI(int phase)
        {
            uint retu = 0;
            return GetEI(phase, ref retu);
        }

        virtual public double GetEI(ref uint reg_data)
        {
            return GetEI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = EI_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the constant scale. It only lasts while ESCALE_ADDR is negative, because GetESCALE
        /// overwrites ESCALE from the device otherwise.
        /// </summary>
        virtual public void SetESCALE(double lESCALE)
        {
            ESCALE = lESCALE;
        }

        /// <summary>
        /// This uses the same two-mode rule for ESCALE.
        /// </summary>
        virtual public double GetESCALE()
        {
            int l_escale_addr = ESCALE_ADDR;

            if (l_escale_addr < 0)
            {
                // if the scale address is an out of range address then the Scale is a FIXED constant value, which should be set outside of this function
                // and left alone.
                return ESCALE;
            }
            else
            {
                uint retu = 0;
                GetRegister(ESCALE_ADDR, ref retu);
                ESCALE = (double)retu;
                // if the scale address is an in range address then the Scale is a moving value and needs to be requested from the device.
                return ESCALE;
            }
        }

        virtual public bool SupportsGetEP(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_ep_addr = EP_ADDR[phase];
                if (l_ep_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetEP()
        {
            uint retu = 0;
            return GetEP(0, ref retu);
        }
        virtual public double GetEP(int phase)
        {
            uint retu = 0;
            return GetEP(phase, ref retu);
        }

        virtual public double GetEP(ref uint reg_data)
        {
            return GetEP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = EP_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetEQ(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_eq_addr = EQ_ADDR[phase];
                if (l_eq_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetEQ()
        {
            uint retu = 0;
            return GetEQ(0, ref retu);
        }
        virtual public double GetEQ(int phase)
        {
            uint retu = 0;
            return GetEQ(phase, ref retu);
        }

        virtual public double GetEQ(ref uint reg_data)
        {
            return GetEQ(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEQ(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = EQ_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetES(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_es_addr = ES_ADDR[phase];
                if (l_es_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetES()
        {
            uint retu = 0;
            return GetES(0, ref retu);
        }
        virtual public double GetES(int phase)
        {
            uint retu = 0;
            return GetES(phase, ref retu);
        }

        virtual public double GetES(ref uint reg_data)
        {
            return GetES(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetES(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_s_addr = ES_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetEPP(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_epp_addr = EPP_ADDR[phase];
                if (l_epp_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        virtual public double GetEPP()
        {
            uint retu = 0;
            return GetEPP(0, ref retu);
        }
        virtual public double GetEPP(int phase)
        {
            uint retu = 0;
            return GetEPP(phase, ref retu);
        }

        virtual public double GetEPP(ref uint reg_data)
        {
            return GetEPP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEPP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = EPP_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetEQP(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_eqp_addr = EQP_ADDR[phase];
                if (l_eqp_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetEQP()
        {
            uint retu = 0;
            return GetEQP(0, ref retu);
        }
        virtual public double GetEQP(int phase)
        {
            uint retu = 0;
            return GetEQP(phase, ref retu);
        }

        virtual public double GetEQP(ref uint reg_data)
        {
            return GetEQP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEQP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = EQP_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetESP(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_esp_addr = ESP_ADDR[phase];
                if (l_esp_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetESP()
        {
            uint retu = 0;
            return GetESP(0, ref retu);
        }
        virtual public double GetESP(int phase)
        {
            uint retu = 0;
            return GetESP(phase, ref retu);
        }

        virtual public double GetESP(ref uint reg_data)
        {
            return GetESP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetESP(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_s_addr = ESP_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetEPN(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_epn_addr = EPN_ADDR[phase];
                if (l_epn_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        virtual public double GetEPN()
        {
            uint retu = 0;
            return GetEPN(0, ref retu);
        }
        virtual public double GetEPN(int phase)
        {
            uint retu = 0;
            return GetEPN(phase, ref retu);
        }

        virtual public double GetEPN(ref uint reg_data)
        {
            return GetEPN(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEPN(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_p_addr = EPN_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }
        virtual public bool SupportsGetEQN(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_eqn_addr = EQN_ADDR[phase];
                if (l_eqn_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetEQN()
        {
            uint retu = 0;
            return GetEQN(0, ref retu);
        }
        virtual public double GetEQN(int phase)
        {
            uint retu = 0;
            return GetEQN(phase, ref retu);
        }

        virtual public double GetEQN(ref uint reg_data)
        {
            return GetEQN(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetEQN(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_q_addr = EQN_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetESN(int phase)
        {
            try
            {
                // Verify that the index does not exceed the number of phases the board actually has.
                if (phase >= num_of_measurements)
                {
                    return false; // does not actually have that many phases available
                }

                // verify the address is correct
                int l_esn_addr = ESN_ADDR[phase];
                if (l_esn_addr < 0)
                {
                    return false; // no support
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        virtual public double GetESN()
        {
            uint retu = 0;
            return GetESN(0, ref retu);
        }
        virtual public double GetESN(int phase)
        {
            uint retu = 0;
            return GetESN(phase, ref retu);
        }

        virtual public double GetESN(ref uint reg_data)
        {
            return GetESN(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetESN(int phase, ref uint retu)
        {
            try
            {
                double p_scaled = 0;

                // get the address of the register to read
                int l_s_addr = ESN_ADDR[phase];

                if (l_s_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_s_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_s_addr, ref p_scaled))
                {
                    return 0;
                }

                return p_scaled;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get VSCALE value, which is specifically used for DC vscale.
        /// This provides a way to translate a value to allow humans to set Voltage in Volts.
        /// </summary>
        virtual public double GetDCVSCALE()
        {
            // DC voltage shares the AC voltage scale unless a derived class overrides this, so
            // changing VSCALE or VSCALE_ADDR changes both.
            return GetVSCALE();
        }

        virtual public bool SupportsGetDCV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_dcv_addr = DCV_ADDR[phase];
            if (l_dcv_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetDCV()
        {
            // This goes through GetDCV(int), so an override of that overload also changes what
            // this one returns.
            return GetDCV(0);
        }

        virtual public double GetDCV(int phase)
        {
            uint retu = 0;
            return GetDCV(phase, ref retu);
        }

        virtual public double GetDCV(ref uint reg_data)
        {
            return GetDCV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetDCV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = DCV_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get ISCALE value, which is specifically used for DC isscale.
        /// This provides a way to translate a value to allow humans to set Current in Amps.
        /// </summary>
        virtual public double GetDCISCALE()
        {
            // DC current shares ISCALE unless overridden, so changing ISCALE or ISCALE_ADDR
            // changes both.
            return GetISCALE();
        }

        virtual public bool SupportsGetDCI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_dci_addr = DCI_ADDR[phase];
            if (l_dci_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetDCI()
        {
            // This goes through GetDCI(int), the same chaining as GetDCV().
            return GetDCI(0);
        }

        virtual public double GetDCI(int phase)
        {
            uint retu = 0;
            return GetDCI(phase, ref retu);
        }

        virtual public double GetDCI(ref uint reg_data)
        {
            return GetDCI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetDCI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = DCI_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;

            }
            catch
            {
                throw;
            }
        }

        // Min functions
        virtual public bool SupportsGetMinV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_minv_addr = MIN_V_ADDR[phase];
            if (l_minv_addr < 0)
            {
                return false; // no support
            }

            return true;
        }

        virtual public double GetMinV()
        {
            uint retu = 0;
            return GetMinV(0, ref retu);
        }
        virtual public double GetMinV(int phase)
        {
            uint retu = 0;
            return GetMinV(phase, ref retu);
        }

        virtual public double GetMinV(ref uint reg_data)
        {
            return GetMinV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMinV(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_v_addr = MIN_V_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetMinI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_mini_addr = MIN_I_ADDR[phase];
            if (l_mini_addr < 0)
            {
                return false; // no support
            }

            return true;

        }
        virtual public double GetMinI()
        {
            uint retu = 0;
            return GetMinI(0, ref retu);
        }
        virtual public double GetMinI(int phase)
        {
            uint retu = 0;
            return GetMinI(phase, ref retu);
        }

        virtual public double GetMinI(ref uint reg_data)
        {
            return GetMinI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMinI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = MIN_I_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetMinP(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_minp_addr = MIN_P_ADDR[phase];
            if (l_minp_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetMinP()
        {
            uint retu = 0;
            return GetMinP(0, ref retu);
        }
        virtual public double GetMinP(int phase)
        {
            uint retu = 0;
            return GetMinP(phase, ref retu);
        }

        virtual public double GetMinP(ref uint reg_data)
        {
            return GetMinP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMinP(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_p_addr = MIN_P_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        // max functions
        virtual public bool SupportsGetMaxV(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_vv_addr = MAX_V_ADDR[phase];
            if (l_vv_addr < 0)
            {
                return false; // no support
            }
            return true;

        }

        virtual public double GetMaxV()
        {
            uint retu = 0;
            return GetMaxV(0, ref retu);
        }
        virtual public double GetMaxV(int phase)
        {
            uint retu = 0;
            return GetMaxV(phase, ref retu);
        }

        virtual public double GetMaxV(ref uint reg_data)
        {
            return GetMaxV(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMaxV(int phase, ref uint retu)
        {
            try
            {
                double max = 0;

                // get the address of the register to read
                int l_v_addr = MAX_V_ADDR[phase];

                if (l_v_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_v_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_v_addr, ref max))
                {
                    return 0;
                }

                return max;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetMaxI(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_maxi_addr = MAX_I_ADDR[phase];
            if (l_maxi_addr < 0)
            {
                return false; // no support
            }

            return true;
        }
        virtual public double GetMaxI()
        {
            uint retu = 0;
            return GetMaxI(0, ref retu);
        }
        virtual public double GetMaxI(int phase)
        {
            uint retu = 0;
            return GetMaxI(phase, ref retu);
        }

        virtual public double GetMaxI(ref uint reg_data)
        {
            return GetMaxI(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMaxI(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_i_addr = MAX_I_ADDR[phase];

                if (l_i_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_i_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_i_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetMaxP(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_maxp_addr = MAX_P_ADDR[phase];
            if (l_maxp_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetMaxP()
        {
            uint retu = 0;
            return GetMaxP(0, ref retu);
        }
        virtual public double GetMaxP(int phase)
        {
            uint retu = 0;
            return GetMaxP(phase, ref retu);
        }

        virtual public double GetMaxP(ref uint reg_data)
        {
            return GetMaxP(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMaxP(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_p_addr = MAX_P_ADDR[phase];

                if (l_p_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_p_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_p_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        virtual public bool SupportsGetMaxQ(int phase)
        {
            // Verify that the index does not exceed the number of phases the board actually has.
            if (phase >= num_of_measurements)
            {
                return false; // does not actually have that many phases available
            }

            // verify the address is correct
            int l_maxq_addr = MAX_Q_ADDR[phase];
            if (l_maxq_addr < 0)
            {
                return false; // no support
            }

            return true;

        }

        virtual public double GetMaxQ()
        {
            uint retu = 0;
            return GetMaxQ(0, ref retu);
        }
        virtual public double GetMaxQ(int phase)
        {
            uint retu = 0;
            return GetMaxQ(phase, ref retu);
        }

        virtual public double GetMaxQ(ref uint reg_data)
        {
            return GetMaxQ(0, ref reg_data);
        }

        /// <summary>
        /// Called by the GUI to get a single primary measurement change value
        /// </summary>
        virtual public double GetMaxQ(int phase, ref uint retu)
        {
            try
            {
                double v_scaled = 0;

                // get the address of the register to read
                int l_q_addr = MAX_Q_ADDR[phase];

                if (l_q_addr < 0)
                {
                    return 0; // do nothing if the address was not setup.
                }

                // read the register 
                if (!GetRegister(l_q_addr, ref retu))
                {
                    return 0;
                }
                if (!GetRegister(l_q_addr, ref v_scaled))
                {
                    return 0;
                }

                return v_scaled;
            }
            catch
            {
                throw;
            }
        }

        // Other functions
        virtual public bool StartMinMax()
        {
            // not implemented
            return false;
        }
        virtual public bool ResetMinMax()
        {
            // not implemented
            return false;
        }
        virtual public bool StopMinMax()
        {
            // not implemented
            return false;
        }
        virtual public bool ClearEnergyAccumulators()
        {
            // not implemented
            return false;
        }

        /// <summary>
        /// Without an override, every relay reads as off.
        /// </summary>
        virtual public bool GetRelay(int phase)
        {
            // not implemented
            return false;
        }

        virtual public bool SetRelay(int phase, bool on)
        {
            // not implemented
            return false;
        }


        /// <summary>
        /// These return the last stored error. Until a derived class records one, they are "No
        /// Error", null, and the construction time.
        /// </summary>
        virtual public string GetErrorText()
        {
            return last_error_text;
        }

        virtual public Exception GetErrorExc()
        {
            return last_error_exc;
        }

        virtual public DateTime GetErrorTime()
        {
            return last_error_time;
        }

        /// <summary>
        /// Treats bit 23 as the sign of a 24-bit value and fills the top byte with ones, so a later
        /// cast to Int32 gives the signed reading. For example, 0x800000 becomes 0xFF800000, which
        /// is -8388608 as Int32, and 0x7FFFFF stays 0x7FFFFF, which is 8388607. Bits above 23 in
        /// the input are not cleared first.
        /// </summary>
        public UInt32 SignExtend24(UInt32 retu)
        {
            // 0x800000 is bit 23, the sign bit of a 24-bit field. Any value at or above it is
            // negative in 24-bit two's complement.
            if (retu >= 0x800000)
            {
                retu = retu | 0xFF000000;
            }
            return retu;
        }

    }
}
