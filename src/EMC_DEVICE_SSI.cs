using System;
using System.Linq;

namespace WELRATRA
{
    /// <summary>
    /// Provides information and services for the Single Serial Interface (SSI) protocol, 
    /// This class is extended by more specialized SSI devices
    /// </summary>
    /// <remarks>
    /// The Single Serial Inteface is a common protocol used in our system application code to provide a single interface for commands.
    /// The device connecting to this protocol just needs to know
    /// how to use this protocol
    /// </remarks>
    public class EMC_DEVICE_SSI : EMC_DEVICE_COM
    {
        #region CONSTANTS

        /// <summary>
        /// Constants used for data mode settings
        /// </summary>
        public enum dataMode
        {
            /// <summary>Data mode is disconnected from the chip interface</summary>
            DISCONNECTED = 0,
            /// <summary>Device is reporting data automatically as part of Autoreport function</summary>
            AUTOREPORT = 1,
            /// <summary>Device is sending and receiving in Command mode</summary>
            COMMAND = 2
        }

        /// <summary>
        /// The command to clear the EMC address
        /// </summary>
        private const byte CLEAR_ADDR = 0xa0;
        /// <summary>
        /// The command to set the low byte of the EMC address
        /// </summary>
        private const byte SET_ADDR_LOW = 0xa1;
        /// <summary>
        /// The command to set the hight byte of the EMC address
        /// </summary>
        private const byte SET_ADDR_HI = 0xa2;
        /// <summary>
        /// The single command to set the 16 bit EMC address
        /// </summary>
        private const byte SET_ADDRESS = 0xa3;
        /// <summary>
        /// The command to disconnect the device from the data stream
        /// </summary>
        private const byte DISCONNECT_TARGET = 0xc0;
        /// <summary>
        /// The command to select an extended address target (other than 0-14)
        /// </summary>
        private const byte SELECT_TARGET_15 = 0xcf;
        /// <summary>
        /// The command to write 8 bits of data to the EMC addressed location
        /// </summary>
        private const byte WRITE_8 = 0xd1;
        /// <summary>
        /// The command to write 16 bits of data to the EMC addressed location
        /// </summary>
        private const byte WRITE_16 = 0xd2;
        /// <summary>
        /// The command to write 24 bits of data to the EMC addressed location
        /// </summary>
        private const byte WRITE_24 = 0xd3;
        /// <summary>
        /// The command to read 8 bits of data from the EMC addressed location
        /// </summary>
        private const byte READ_8 = 0xe1;
        /// <summary>
        /// The command to read 16 bits of data from the EMC addressed location
        /// </summary>
        private const byte READ_16 = 0xe2;
        /// <summary>
        /// The command to read 24 bits of data from the EMC addressed location
        /// </summary>
        private const byte READ_24 = 0xe3;
        /// <summary>
        /// The response to a valid command for the EMC
        /// </summary>
        private const byte MASTER_HEADER = 0xaa;
        /// <summary>
        /// The response to a valid command for the EMC with optional data
        /// </summary>
        private const byte ACK_DATA = 0xaa;
        /// <summary>
        /// The response header when the EMC is in autoreport mode
        /// </summary>
        private const byte AUTOREPORT_HEADER = 0xae;
        /// <summary>
        /// The response to a valid command for the EMC with no data
        /// </summary>
        private const byte ACK_NO_DATA = 0xad;
        /// <summary>
        /// The response to an invalid command for the EMC
        /// </summary>
        private const byte NACK = 0xb0;
        /// <summary>
        /// The response to an unrecognized command for the EMC
        /// </summary>
        private const byte NOT_CMD = 0xbc;
        /// <summary>
        /// The response to a checksum failure for the EMC
        /// </summary>
        private const byte BAD_CHECKSUM = 0xbd;
        /// <summary>
        /// The response to packet overflow in the EMC
        /// </summary>
        private const byte BUFFER_OVERFLOW = 0xbf;
        /// <summary>
        /// The response to a time out failure in the EMC
        /// </summary>
        private const byte COMM_TIMEOUT = 0x55;
        /// <summary>
        /// The response to a communications port error
        /// </summary>
        private const byte PORT_ERROR = 0x5a;
        /// <summary>
        /// The command to access special EMC functions indexed by Command Address
        /// </summary>
        private const byte ACCESS_CMD = 0xac;
        /// <summary>
        /// The length of a register read frame: header, length, SET_ADDRESS, address low, address high, READ_x, checksum
        /// </summary>
        private const int cmd_len = 7;
        /// <summary>
        /// The offset of the length byte in a frame
        /// </summary>
        private const int LEN_OFFSET = 1;
        /// <summary>
        /// The offset of the first command byte (SET_ADDRESS) in a frame
        /// </summary>
        private const int ADDR_OFFSET = 2;
        /// <summary>
        /// The offset of the first data byte in a reply
        /// </summary>
        private const int RETURN_OFFSET = 2;
        #endregion
        /// <summary>
        /// The register that receives ACCESS_CMD words. Negative means the device has none.
        /// </summary>
        protected int COMMAND_ADDR;           //!< COMMAND_ADDR address

        #region Constructors and Destructors
        /// <summary>
        /// Constructs an SSI protocol driver
        /// </summary>
        public EMC_DEVICE_SSI()
        {
            myProtocol = "SSI";
            // A negative COMMAND_ADDR makes every AccessCommand method return false until
            // InitAddresses sets a real command register.
            COMMAND_ADDR = -1;
            AllowGetRegister8 = true;
            AllowGetRegister16 = true;
            AllowGetRegister24 = true;
            AllowGetRegister32 = false;
            AllowGetRegister64 = false;
            AllowGetRegisterD = false;
            AllowSetRegister8 = true;
            AllowSetRegister16 = true;
            AllowSetRegister24 = true;
            AllowSetRegister32 = false;
            AllowSetRegister64 = false;
            AllowSetRegisterD = false;
            supports_auto_reporting = true;
            supports_bootloader = true;
            AllowGetFlash16 = true;
            AllowGetFlash32 = false;
            AllowSetFlash16 = true;
            AllowSetFlash32 = false;
            // Called from the base constructor, this dispatches to the most derived override
            // before any derived constructor body runs.
            InitAddresses();            
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Returns the UI representation of this protocol
        /// </summary>
        /// <returns>A SSI Widget representing this protocol</returns>
        public override Widget_EMC GetProtocolWidget()
        {
            return new Widget_SSI();    // This is the widget that provides the GUI capability for SSI when this device attaches to evaluation windows
        }
        #endregion


        public virtual bool AccessCommandSaveCalibration()
        {
            // COMMAND_ADDR is read once so the range check and the write use the same value.
            int lCOMMAND_ADDR = COMMAND_ADDR;
            if (lCOMMAND_ADDR < 0) return false;
            try
            {
                uint cmd = 0;
                // Access command words are 0xAC in the top byte and a function code in the middle
                // byte. 0xAC0200 goes out low byte first as 00 02 AC.
                cmd |= 0xac0000;
                cmd |= 0x0200;
                return SetRegister24(lCOMMAND_ADDR, cmd);
            }
            catch
            {
                return false;
            }
        }
        public virtual bool AccessCommandEraseCalibration(int page)
        {
            int lCOMMAND_ADDR = COMMAND_ADDR;
            if (lCOMMAND_ADDR < 0) return false;
            try
            {
                uint cmd = 0;
                cmd |= 0xac0000;
                // Only page 1 sets the 0x0100 code. Every other page value sends 0xAC0000, the
                // same word as page 0.
                cmd |= (page == 1) ? (uint)0x0100 : 0;
                return SetRegister24(lCOMMAND_ADDR, cmd);
            }
            catch
            {
                return false;
            }
        }
        public virtual bool AccessCommandFlashWrite()
        {
            int lCOMMAND_ADDR = COMMAND_ADDR;
            if (lCOMMAND_ADDR < 0) return false;
            try
            {
                uint cmd = 0;
                cmd |= 0xac0000;
                cmd |= 0x0700;
                return SetRegister24(lCOMMAND_ADDR, cmd);
            }
            catch
            {
                return false;
            }
        }
        public virtual bool AccessCommandRunCode()
        {
            int lCOMMAND_ADDR = COMMAND_ADDR;
            if (lCOMMAND_ADDR < 0) return false;
            try
            {
                uint cmd = 0;
                cmd |= 0xac0000;
                cmd |= 0x0e00;
                SetRegister24(lCOMMAND_ADDR, cmd);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes an Access command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">Register Address of flash to write</param>
        /// <param name="data">Data to be written to flash</param>
        /// <returns>
        /// <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool SetFlash16(int addr, ushort data)
        {
            if (AllowSetFlash16)
            {
                try
                {
                    // Order matters: the flash address goes to register 254 and the data to
                    // register 255 before the flash-write command is issued. These register
                    // numbers are used as given, not scaled by WordSize. Each step must
                    // acknowledge, or the sequence stops with false.
                    if(!SetRegister24(254, (uint)addr)) return false;
                    if(!SetRegister24(255, data)) return false;
                    if(!AccessCommandFlashWrite()) return false;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a 16 bit Access command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address to receive the return value from the EMC.</param>
        /// <param name="data">The 16 bit location to store the data retrieved from the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool GetFlash16(int addr, ref ushort data)
        {
            if (AllowGetFlash16)
            {
                try
                {
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Writes a 24 bit GET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address to receive the return value from the EMC.</param>
        /// <param name="data">The 24 bit location to store the data retrieved from the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool GetRegister24(int addr, ref uint data)
        {
            // The same 256-byte buffer is sent and then receives the reply. The reply length byte
            // is at most 255, so it always fits.
            byte[] cmd = new byte[256];
            int ncmd = cmd_len;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            // The address goes out low byte first, and only its low 16 bits are sent, so 0x10123
            // reaches the device as 0x0123.
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = READ_24;
            // Frame: MASTER_HEADER, length 7, SET_ADDRESS, address low, address high, READ_24,
            // checksum over the first six bytes.
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {
                // On return, cmd and ncmd are read as the device's reply.
                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                // A 24-bit reply is 6 bytes: header, length, three data bytes and checksum. Data
                // replies start with MASTER_HEADER because ACK_DATA has the same value.
                if ((ncmd == 6) && (cmd[0] == MASTER_HEADER))
                {
                    // Data bytes are little endian, so 56 34 12 gives 0x123456. data is assigned
                    // before the checksum is checked, so a false return may still leave data
                    // changed.
                    data = 0;
                    data |= ((uint)cmd[RETURN_OFFSET + 2]);
                    data = data << 8;
                    data |= ((uint)cmd[RETURN_OFFSET + 1]);
                    data = data << 8;
                    data |= ((uint)cmd[RETURN_OFFSET + 0]);

                    return CheckCheckSum(cmd, ncmd);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }        
        /// <summary>
        /// Writes a 16 bit GET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address to receive the return value from the EMC.</param>
        /// <param name="data">The 16 bit location to store the data retrieved from the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool GetRegister16(int addr, ref uint data)
        {
            uint ldata;
            byte[] cmd = new byte[256];
            int ncmd = cmd_len;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = READ_16;
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {
                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                // A 16-bit reply is 5 bytes: header, length, two data bytes and checksum.
                if ((ncmd == 5) && (cmd[0] == MASTER_HEADER))
                {
                    ldata = 0;
                    ldata |= ((uint)cmd[RETURN_OFFSET + 1]);
                    ldata = ldata << 8;
                    ldata |= ((uint)cmd[RETURN_OFFSET + 0]);
                    // data is assigned before the checksum check.
                    data = ldata;
                    return CheckCheckSum(cmd, ncmd);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a 8 bit GET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address to receive the return value from the EMC.</param>
        /// <param name="data">The 8 bit location to store the data retrieved from the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool GetRegister8(int addr, ref uint data)
        {
            uint ldata;
            byte[] cmd = new byte[256];
            int ncmd = cmd_len;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = READ_8;
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {
                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                // An 8-bit reply is 4 bytes: header, length, one data byte and checksum.
                if ((ncmd == 4) && (cmd[0] == MASTER_HEADER))
                {
                    ldata = 0;
                    ldata |= ((uint)cmd[RETURN_OFFSET + 0]);
                    data = ldata;
                    return CheckCheckSum(cmd, ncmd);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes a 24 bit SET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address location to write a value to in the EMC.</param>
        /// <param name="data">The 24 bit value to be written to the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool SetRegister24(int addr, uint data)
        {
            byte[] cmd = new byte[256];
            // 10-byte frame: the 7-byte read layout with WRITE_24 and three data bytes, low byte
            // first, before the checksum. Bits of data above 23 are dropped.
            int ncmd = cmd_len + 3;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = WRITE_24;
            cmd[ADDR_OFFSET + 4] = (byte)(data & 0xff);
            cmd[ADDR_OFFSET + 5] = (byte)((data >> 8) & 0xff);
            cmd[ADDR_OFFSET + 6] = (byte)((data >> 16) & 0xff);
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {

                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                // A write succeeds only on a single ACK_NO_DATA byte. Any longer reply, including
                // one that echoes data, counts as failure.
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a 16 bit SET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address location to write a value to in the EMC.</param>
        /// <param name="data">The 16 bit value to be written to the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool SetRegister16(int addr, uint data)
        {
            byte[] cmd = new byte[256];
            // 9-byte frame with two data bytes. Bits of data above 15 are dropped.
            int ncmd = cmd_len + 2;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = WRITE_16;
            cmd[ADDR_OFFSET + 4] = (byte)(data & 0xff);
            cmd[ADDR_OFFSET + 5] = (byte)((data >> 8) & 0xff);
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {

                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a 8 bit SET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address location to write a value to in the EMC.</param>
        /// <param name="data">The 8 bit value to be written to the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool SetRegister8(int addr, uint data)
        {
            byte[] cmd = new byte[256];
            // 8-byte frame with one data byte. Bits of data above 7 are dropped.
            int ncmd = cmd_len + 1;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ADDR_OFFSET + 3] = WRITE_8;
            cmd[ADDR_OFFSET + 4] = (byte)(data & 0xff);
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {

                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a 16 bit WRITE command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="addr">The 16 bit address location to write a value to in the EMC.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public virtual bool SetAddress(uint addr)
        {
            byte[] cmd = new byte[256];
            // 6-byte frame: header, length, SET_ADDRESS, address low, address high, checksum, with
            // no read or write command following.
            int ncmd = cmd_len - 1;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = SET_ADDRESS;
            cmd[ADDR_OFFSET + 1] = (byte)(addr & 0x00ff);
            cmd[ADDR_OFFSET + 2] = (byte)((addr >> 8) & 0x00ff);
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {
                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a single DISCONNECT command to the EMC through the SSI protocol.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public virtual bool DisconnectTarget()
        {
            byte[] cmd = new byte[256];
            // 4-byte frame: header, length, DISCONNECT_TARGET, checksum.
            int ncmd = cmd_len - 3;
            cmd[0] = MASTER_HEADER;
            cmd[LEN_OFFSET] = (byte)ncmd;
            cmd[ADDR_OFFSET] = DISCONNECT_TARGET;
            cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            try
            {
                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a single SET_TARGET command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="address">The address of the EMC to be targeted.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public virtual bool SetTarget(byte address)
        {
            byte[] cmd = new byte[256];
            int ncmd = cmd_len - 3;
            // Targets 0 to 14 are folded into a single command byte, 0xC0 + address, so address 3
            // sends 0xC3. Address 0 sends the same byte as DISCONNECT_TARGET.
            if (address < 15)
            {
                ncmd = cmd_len - 3;
                cmd[0] = MASTER_HEADER;
                cmd[LEN_OFFSET] = (byte)ncmd;
                cmd[ADDR_OFFSET] = (byte)(DISCONNECT_TARGET + address);
                cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            }
            else
            {
                // Targets from 15 up need SELECT_TARGET_15 followed by the address byte, which
                // makes a 5-byte frame.
                ncmd = cmd_len - 2;
                cmd[0] = MASTER_HEADER;
                cmd[LEN_OFFSET] = (byte)ncmd;
                cmd[ADDR_OFFSET] = SELECT_TARGET_15;
                cmd[ADDR_OFFSET + 1] = address;
                cmd[ncmd - 1] = CalculateCheckSum(cmd, ncmd - 1);
            }
            try
            {

                if (!SendCommandGetResponse(ref cmd, ref ncmd)) return false;
                if ((ncmd == 1) && (cmd[0] == ACK_NO_DATA))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Calculates the check sum for data being sent to the EMC.
        /// </summary>
        /// <param name="cmd">A byte array holding the data of the packet to be sent</param>
        /// <param name="cmd_len">The lenght in bytes of the packet to be sent.</param>
        /// <returns>The checksum byte to be placed in the packet before sending.</returns>
        public virtual byte CalculateCheckSum(byte[] cmd, int cmd_len)
        {
            byte retval = 0;
            for (int i = 0; i < cmd_len; i++)
                retval += cmd[i];
            // The byte sum wraps modulo 256, and the result is its two's complement, so all bytes
            // of a frame plus this checksum add up to 0 modulo 256. For example, a sum of 0x1C5
            // leaves retval 0xC5, and 256 - 0xC5 gives 0x3B. A sum of 0 gives 256, which the % 256
            // folds back to 0 so the cast to byte is exact.
            retval = (byte)((256 - retval) % 256);
            return retval;

        }
        /// <summary>
        /// Checks the check sum byte for data received by the EMC.
        /// </summary>
        /// <param name="cmd">A byte array holding the data of the packet to be sent</param>
        /// <param name="cmd_len">The lenght in bytes of the packet to be sent.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public virtual bool CheckCheckSum(byte[] cmd, int cmd_len)
        {
            byte my_check_sum;
            // Guards the cmd_len - 1 index against an empty packet.
            if (cmd_len == 0) return false;
            my_check_sum = CalculateCheckSum(cmd, cmd_len - 1);
            if (my_check_sum != cmd[cmd_len - 1]) return false;
            return true;
        }
        /// <summary>
        /// Inserts a checksum byte to a packet before sending data to the EMC.
        /// </summary>
        /// <param name="cmd">A byte array holding the data of the packet to be sent</param>
        /// <param name="cmd_len">The lenght in bytes of the packet to be sent.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public virtual bool CreateCheckSum(byte[] cmd, int cmd_len)
        {
            if (cmd_len == 0) return false;
            // Writes the checksum in place into the last slot, which the caller must have reserved
            // within cmd_len.
            cmd[cmd_len - 1] = CalculateCheckSum(cmd, cmd_len - 1);
            return true;
        }
        /// <summary>
        /// Sends a command to the EMC through the SSI protocol.
        /// </summary>
        /// <param name="cmd">A byte array holding the data of the packet to be sent</param>
        /// <param name="cmd_len">The length in bytes of the packet to be sent.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool SendCommand(byte[] cmd, int cmd_len)
        {
            if (myConnection == null) return false;
            if (IsOpen == false) return false;
            try
            {
                // The connection is cleared before the write, never after, so the reply to this
                // command is not discarded.
                ClearConnection();
                Write(cmd, cmd_len);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a SSI reply from the EMC through the SSI protocol.
        /// </summary>
        /// <param name="rsp">A reference byte array to store the reply from the device.</param>
        /// <param name="rsp_len">The length of the response in bytes.</param>
        /// <returns>
        ///   <c>true</c> if command is successful; <c>false</c> otherwise.
        /// </returns>
        public override bool GetResponse(ref byte[] rsp, ref int rsp_len)
        {
            // rsp_len is zeroed so that callers see an empty reply when there is no open
            // connection.
            if (myConnection == null) { rsp_len = 0; return false; }
            if (IsOpen == false) { rsp_len = 0; return false; }
            try
            {
                rsp_len = Read(rsp, 0, 1);
                if (rsp_len != 1) return false;
                // A first byte other than MASTER_HEADER is returned as a complete one-byte reply
                // with rsp_len 1, such as ACK_NO_DATA or NACK. The write, address and target
                // methods depend on this, because they accept only ncmd == 1 with ACK_NO_DATA.
                if (rsp[0] != MASTER_HEADER) return true; // didn't get the sync byte

                // The length byte counts the whole frame, including the header, the length byte
                // itself and the checksum.
                rsp_len = rsp_len + Read(rsp, LEN_OFFSET, 1);     // ask for the lenght byte
                if (rsp_len != 2) return false;

                // Reads one byte at a time from index 2 up to the declared length. The length is a
                // single byte (at most 255), so every index fits the 256-byte buffers the callers
                // pass in.
                for (int i = 2; i < rsp[LEN_OFFSET]; i++)
                {
                    rsp_len = rsp_len + Read(rsp, i, 1);   // return the rest until we get the lenght
                }
                // A short Read anywhere in the loop leaves the total below the declared length,
                // and the reply is rejected.
                if (rsp_len != rsp[LEN_OFFSET]) return false; // got the right amount of data?
                return true;
            }
            catch
            {
                return false;
            }
        }
        #region Conversions from raw register values
        /// <summary>
        /// Reads the low 24 bits as an unsigned fraction in [0, 1): bit k weighs 2^(k-24). 0x800000
        /// gives 0.5 and 0x000001 gives 2^-24. Higher bits are ignored.
        /// </summary>
        public double ToUFP(uint uval)
        {
            double d = 0.0;

            for (int j = 0; j < 24; j++)
            {
                if ((uval & 1) == 1)
                    d += 1;
                d /= 2;
                uval >>= 1;
            }
            return d;
        }
        public double ToSFP(uint uval)
        {
            double d;

            // Shifting left drops bit 23 out of the 24 bits ToUFP reads, so bits 0 to 22 form the
            // magnitude with bit k weighing 2^(k-23). Bit 23 only sets the sign, as sign and
            // magnitude rather than two's complement. 0x400000 gives 0.5 and 0xC00000 gives -0.5.
            d = this.ToUFP(uval << 1);
            if ((uval & 0x800000) != 0)
                d = -d;
            return d;
        }
        /// <summary>
        /// Two's complement over 24 bits. 0xFFFFFF gives -1 and 0x800000 gives -8388608. Bits above
        /// 23 are masked off first.
        /// </summary>
        public int ToInt24(uint uval)
        {
            int s = 0;
            uval = (uval & 0x00ffffff);
            s = (int)uval;
            if ((uval & 0x800000) != 0) s -= 0x1000000;
            return s;
        }
        public override double GetLF(ref uint retu)
        {
            try
            {
                double ret = 0.0;

                double lLFSCALE = this.GetLFSCALE();
                int lLF_ADDR = LF_ADDR;

                // A negative address marks a quantity the device lacks. A failed read also returns
                // 0.0, so a 0.0 result does not tell these cases from a true zero. The raw
                // register value is left in retu.
                if (lLF_ADDR < 0) return 0.0;

                if (GetRegister(lLF_ADDR, ref retu) == false) return 0.0;

                ret = retu * lLFSCALE;
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetPF(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                // A phase outside the address array throws. catch { throw; } passes every
                // exception to the caller unchanged.
                int lPF_ADDR = PF_ADDR[phase];

                if (lPF_ADDR < 0) return 0.0;

                if (GetRegister(lPF_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetPFSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetCF(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                double lCFSCALE = this.GetCFSCALE();
                int lCF_ADDR = CF_ADDR[phase];

                if (lCF_ADDR < 0) return 0.0;

                if (GetRegister(lCF_ADDR, ref retu) == false) return 0.0;

                ret = retu * lCFSCALE;
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetV(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lV_ADDR = V_ADDR[phase];

                if (lV_ADDR < 0) return 0.0;

                // The base voltage and current getters always read 24 bits. The other getters go
                // through the virtual GetRegister.
                if (GetRegister24(lV_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetVSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetI(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lI_ADDR = I_ADDR[phase];

                if (lI_ADDR < 0) return 0.0;

                if (GetRegister24(lI_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetISCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetP(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                double lPSCALE = this.GetPSCALE();
                int lP_ADDR = P_ADDR[phase];

                if (lP_ADDR < 0) return 0.0;

                if (GetRegister(lP_ADDR, ref retu) == false) return 0.0;

                ret = retu * lPSCALE;
                return ret;
            }
            catch
            {
                throw;
            }
        }

        #endregion


    }

    #region 78M6610 specific implementations
    /// <summary>
    /// A concrete implementation of the SSI protocol specific to the 78m6610
    /// </summary>
    /// <remarks>
    /// 78M6610 specific information is stored here, including the CodeLoader image for the 78m6610
    /// as well as some register limitations
    /// </remarks>
    public class EMC_DEVICE_SSI_6610 : EMC_DEVICE_SSI
    {
        public bool CodeLoaderInit()
        {
            try
            {
                // Both calibration pages are erased before the image is written. Each image word
                // is written at the flash address equal to its index, and the loaded code is
                // started only after every word succeeded. The access commands need COMMAND_ADDR
                // >= 0, which only InitAddresses in a subclass sets here.
                if (!AccessCommandEraseCalibration(0)) return false;
                if (!AccessCommandEraseCalibration(1)) return false;
                for (int i = 0; i < image.GetLength(0); i++)
                {
                    if (!SetFlash16(i, image[i])) return false;
                }
                return AccessCommandRunCode();
            }
            catch
            {
                return false;
            }
        }
        public bool CodeLoaderSetFlash(int addr, ushort data)
        {
            {
                SendCommand(string.Format("A {0,4:X4}\n", addr));
                SendCommand(string.Format("W {0,4:X4}\n", data));
                return false;
            }
        }
        public ushort CodeLoaderGetFlash(int addr)
        {
            return 0;
        }
        public bool CodeLoaderEraseFlashPage(int addr)
        {
            return false;
        }


        // *******************************************************************************************************
        //                          T A R G E T   D E V I C E   R E G I S T E R   A C C E S S 
        // *******************************************************************************************************
        #region 
        public override bool GetRegister(int addr, ref uint data)
        {
            // Every register access on this device uses the 24-bit form.
            return GetRegister24(addr, ref data);
        }
        public override bool GetRegister(int addr, ref double data)
        {
            uint v1 = 0;
            bool b = GetRegister24(addr, ref v1);
            // data receives the value even when the read fails.
            data = v1;
            return b;
        }
        public override bool SetRegister(int addr, uint data)
        {
            return SetRegister24(addr, data);
        }



        #endregion
        // *******************************************************************************************************
        //                 E N D   T A R G E T   D E V I C E   R E G I S T E R   A C C E S S 
        // *******************************************************************************************************


        public EMC_DEVICE_SSI_6610()
        {


        }

        #region FLASH LOADER
        /// <summary>
        /// Written word by word from flash address 0 by CodeLoaderInit.
        /// </summary>
        private static ushort[] image ={
0x3F8B,0x1000,0x0001,0xFF42,0x4280,0xD001,0x4093,0x3F8B,0x0104,0x0000,
0x426C,0xD02E,0x2F10,0x2900,0xFD40,0xFDC0,0xFF40,0x40F0,0x3F59,0x3F7F,
0xD041,0x2C10,0x141B,0xD052,0x2C10,0x1438,0xD045,0x2C10,0x141A,0xD057,
0x2C10,0x1421,0xD043,0x2C10,0x140A,0xD05A,0x2C10,0x1406,0xD00D,0x2C10,
0x15E3,0xD021,0x0F0C,0x0000,0x3F6E,0x80F2,0x2C10,0x17FA,0x0F0B,0x2900,
0x40F2,0x3F6E,0x41F3,0x0F0B,0x3F68,0x3F8B,0xEA00,0x0095,0x81F3,0xF039,
0x2812,0xD283,0x5100,0x0F0B,0x3F6E,0x80F2,0x2001,0x40F2,0x2F31,0x3F68,
0x3F8B,0xAD00,0x0063,0xD283,0x5200,0x3F61,0x7300,0xB100,0x2C13,0x17DA,
0x0F0B,0x3F61,0xB100,0x3F55,0x0F0B,0xFC81,0x3F59,0xFCC1,0xF038,0xD268,
0x9203,0xD100,0x2620,0x17FC,0xD268,0x5100,0xFC00,0xD800,0x2000,0x84F3,
0x2804,0xFE44,0x44F3,0xFC00,0x3F8B,0xA55A,0x00A5,0xD287,0x5200,0xFC00,
0x3F7F,0x2F31,0x3F7F,0xF008,0x2813,0xFC00,0xD27A,0x2911,0xFE81,0x5100,
0xD268,0x9202,0x9103,0xD003,0x2610,0x41F0,0x42F1,0x80F0,0x2800,0x15F3,
0xFE80,0x40F0,0x81F1,0xF038,0x41F1,0xF008,0xD0FF,0x2610,0xFC00,0xFCC1,
0xD002,0x2001,0xFC80,0xD800,0x2000,0x2810,0xB210,0xB011,0xF010,0x2820,
0xFC00, };

        #endregion
    }
    #endregion

    #region 6610-LMU
    // ****************************************************************************************************
    #region 6610-LMU
    // ****************************************************************************************************
    /// <summary>
    /// A concrete implementation of the SSI protocol specific to the 78m6610
    /// </summary>
    /// <remarks>
    /// 78M6610 specific information is stored here, including the CodeLoader image for the 78m6610
    /// as well as some register limitations
    /// </remarks>
    public class EMC_DEVICE_SSI_6610_LMU : EMC_DEVICE_SSI_6610
    {
        public EMC_DEVICE_SSI_6610_LMU()
        {
            supports_auto_reporting = false;
            supports_bootloader = false;
            // Runs InitAddresses a second time, after the base constructor's call. The override
            // only assigns fixed values, so repeating it leaves the same state.
            InitAddresses();
        }

        protected override void InitAddresses()
        {
            num_of_measurements = 3;
            name_of_measurements[0] = "A";
            name_of_measurements[1] = "B";
            name_of_measurements[2] = "C";
            SetID("NORTHWIND 78M6610 LMU");
            // Addresses are byte addresses: word index times WordSize, so V_ADDR[0] is 43 * 3 =
            // 129.
            WordSize = 3;
            // Access commands go to register 0 on this device.
            COMMAND_ADDR = 0;
            // LFSCALE is 2^-16, so a raw 3276800 reads as 50.0.
            LFSCALE = 1.52587890625e-05;
            // TSCALE is 2^-10, so a raw 25600 reads as 25.0.
            TSCALE = 0.0009765625;
            CFSCALE = 1.52587890625e-05;
            // PFSCALE is 2^-22, so a raw 4194304 reads as 1.0.
            PFSCALE = 2.384185791015625e-07;
            PHSCALE = 1.0;
            VSCALE_ADDR = 131 * WordSize;
            ISCALE_ADDR = 132 * WordSize;
            // ESCALE spans two words, this one and the next at ESCALE_ADDR + WordSize. See
            // SetESCALE.
            ESCALE_ADDR = 137 * WordSize;
            LF_ADDR = 109 * WordSize;
            T_ADDR = 105 * WordSize;
            V_ADDR[0] = 43 * WordSize;
            V_ADDR[1] = 44 * WordSize;
            V_ADDR[2] = 49 * WordSize;
            I_ADDR[0] = 62 * WordSize;
            I_ADDR[1] = 63 * WordSize;
            // Phase C has no current register here, so GetI returns 0.0 for it.
            I_ADDR[2] = -1;
            P_ADDR[0] = 75 * WordSize;
            P_ADDR[1] = 76 * WordSize;
            P_ADDR[2] = 77 * WordSize;
            Q_ADDR[0] = 81 * WordSize;
            Q_ADDR[1] = 82 * WordSize;
            Q_ADDR[2] = 83 * WordSize;
            S_ADDR[0] = 78 * WordSize;
            S_ADDR[1] = 79 * WordSize;
            S_ADDR[2] = 80 * WordSize;
            PF_ADDR[0] = 101 * WordSize;
            PF_ADDR[1] = 102 * WordSize;
            PF_ADDR[2] = 103 * WordSize;
            CF_ADDR[0] = 139 * WordSize;
            CF_ADDR[1] = 140 * WordSize;
            // Phase C has no CF register here, so GetCF returns 0.0 for it.
            CF_ADDR[2] = -1;
            EPP_ADDR[0] = 143 * WordSize;
            EPN_ADDR[0] = 146 * WordSize;
            EPP_ADDR[1] = 149 * WordSize;
            EPN_ADDR[1] = 152 * WordSize;
            EQP_ADDR[0] = 155 * WordSize;
            EQN_ADDR[0] = 158 * WordSize;
            EQP_ADDR[1] = 161 * WordSize;
            EQN_ADDR[1] = 164 * WordSize;
            ES_ADDR[0] = 167 * WordSize;
            ES_ADDR[1] = 170 * WordSize;
        }

        /// <summary>
        /// Returns an array containing widgets with specific information about the device
        /// and how to interface to it in a graphical way.
        /// </summary>
        /// <returns>An array of widgets to display the UI of the connected device</returns>
        public override Widget_EMC[] GetWidgets()
        {
            Widget_EMC[] r = new Widget_EMC[12];
            for (int i = 0; i < r.Length; i++) r[i] = null;
            r[0] = new Widget_SSI();
            r[1] = new Widget_Device();
            r[2] = new Widget_SCALE();
            r[3] = new Widget_6610_LMU_Config();
            r[4] = new Widget_6610_LMU_Command();
            r[5] = new Widget_6610_LMU_Calibration();
            r[6] = new Widget_Powers();
            r[7] = new Widget_Energies();
            r[8] = new Widget_Fundamentals();
            r[9] = new Widget_6610_LMU_MinMax();
            r[10] = new Widget_6610_SAG_Alarms();
            r[11] = new Widget_SerialPortMonitor();
            return r;
        }

        public override string GetDeviceInfo()
        {
            if (IsOpen)
            {
                uint version = 0;
                // Register 3 is used as given, not scaled by WordSize.
                GetRegister(3, ref version);
                // Bits 15 to 12 are years after 2000 (so 2000 to 2015), bits 11 to 8 the month,
                // and bits 7 to 4 and 3 to 0 the tens and units digits of the day.
                int year = 2000 + (int)((version >> 12) & 15);
                int month = (int)((version >> 8) & 15);
                int day = 10 * (int)((version >> 4) & 15) + (int)(version & 15);
                return string.Format("6610+LMU Released {0},{1},{2}", month, day, year);
            }
            return "Device not Connected";
        }

        public override double GetT()
        {
            try
            {
                uint retu = 0;
                double ret = 0.0;
                int lT_ADDR = T_ADDR;

                if (lT_ADDR < 0) return 0.0;

                if (GetRegister(lT_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetTSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }

        public override double GetISCALE()
        {
            if (ISCALE_ADDR < 0) return ISCALE;
            uint reg = 0;
            GetRegister(ISCALE_ADDR, ref reg);
            // The register holds the scale as a fraction of 2^23, so a raw 4194304 gives 0.5. The
            // result is cached in ISCALE, which is returned when ISCALE_ADDR is negative.
            ISCALE = reg / 8388608.0;
            return ISCALE;
        }
        public override double GetI(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lI_ADDR = I_ADDR[phase];

                if (lI_ADDR < 0) return 0.0;

                // Overrides the base version so the read goes through GetRegister, which on this
                // device is the 24-bit read.
                if (GetRegister(lI_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetISCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetVSCALE()
        {
            int lVSCALE_ADDR = VSCALE_ADDR;
            if (lVSCALE_ADDR < 0) return VSCALE;
            uint reg = 0;
            GetRegister(lVSCALE_ADDR, ref reg);
            // Same 2^23 fraction as GetISCALE, cached in VSCALE.
            VSCALE = reg / 8388608.0;
            return VSCALE;
        }
        public override double GetV(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lV_ADDR = V_ADDR[phase];

                if (lV_ADDR < 0) return 0.0;

                if (GetRegister(lV_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetVSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetPSCALE()
        {
            // Equals vraw * iraw / 2^23 in raw register terms. Raw scales of 2^22 each give 0.5 *
            // 0.5 * 2^23 = 2^21. Each call reads both scale registers from the device, so every
            // GetP, GetQ or GetS makes three register reads.
            return GetVSCALE() * GetISCALE() * 8388608.0;
        }
        public override double GetP(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lP_ADDR = P_ADDR[phase];

                if (lP_ADDR < 0) return 0.0;

                if (GetRegister(lP_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetPSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetQ(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lQ_ADDR = Q_ADDR[phase];

                if (lQ_ADDR < 0) return 0.0;

                if (GetRegister(lQ_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetPSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetS(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lS_ADDR = S_ADDR[phase];

                if (lS_ADDR < 0) return 0.0;

                if (GetRegister(lS_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetPSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override void SetESCALE(double lESCALE)
        {
            uint reg = 0;
            try
            {
                double escale = 0.0;
                if (ESCALE_ADDR < 0)
                {
                    ESCALE = lESCALE;
                }
                else
                {
                    double vraw = 0.0;
                    double iraw = 0.0;
                    if (ISCALE_ADDR < 0)
                    {
                        // Without a scale register, the cached scale is turned back into raw form
                        // by multiplying by 2^23.
                        iraw = ISCALE * 8388608.0;
                    }
                    else
                    {
                        GetRegister(ISCALE_ADDR, ref reg);
                        iraw = reg;
                    }
                    if (VSCALE_ADDR < 0)
                    {
                        vraw = VSCALE * 8388608.0;
                    }
                    else
                    {
                        GetRegister(VSCALE_ADDR, ref reg);
                        vraw = reg;
                    }
                    // Converts the requested energy scale into the device's raw form using the raw
                    // voltage and current scale registers. 4000 * 3600 = 14,400,000.
                    escale = lESCALE * 4000.0 * 3600.0 / (vraw * iraw);
                    // The raw value is split across two words. The word at ESCALE_ADDR + WordSize
                    // holds half of the value's whole part, and ESCALE_ADDR holds the remainder
                    // (which is below 2) as a fraction of 2^23. For example, 5.25 gives a high
                    // word of 2, a remainder of 1.25 and a low word of 10485760. Because the
                    // remainder is below 2, the low word always stays under 2^24 and fits 24 bits.
                    reg = (uint)(escale / 2.0);
                    // The high word is written before the low word, and each is written with
                    // SetRegister24 through SetRegister.
                    SetRegister(ESCALE_ADDR + WordSize, reg);
                    escale -= 2u * reg;
                    reg = (uint)(escale * 8388608.0);
                    SetRegister(ESCALE_ADDR, reg);
                }
            }
            catch
            {
                throw;
            }
        }
        public override double GetESCALE()
        {
            try
            {
                uint reg = 0;
                double escale = 0.0;
                if (ESCALE_ADDR < 0) return ESCALE;

                GetRegister(ESCALE_ADDR + WordSize, ref reg);
                // Inverse of the split in SetESCALE: high * 2 + low / 2^23. With high 2 and low
                // 10485760 this gives 5.25 again.
                escale = reg * 2.0;
                GetRegister(ESCALE_ADDR, ref reg);
                escale += reg / 8388608.0;

                double vraw = 0.0;
                double iraw = 0.0;
                if (ISCALE_ADDR < 0)
                {
                    iraw = ISCALE * 8388608.0;
                }
                else
                {
                    GetRegister(ISCALE_ADDR, ref reg);
                    iraw = reg;
                }
                if (VSCALE_ADDR < 0)
                {
                    vraw = VSCALE * 8388608.0;
                }
                else
                {
                    GetRegister(VSCALE_ADDR, ref reg);
                    vraw = reg;
                }
                ESCALE = escale * vraw * iraw / (4000.0 * 3600.0);
                return ESCALE;
            }
            catch
            {
                // Unlike the other getters, any exception here yields 1.0 instead of propagating.
                return 1.0;
            }
        }
        public override double GetEPP(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lEPP_ADDR = EPP_ADDR[phase];

                if (lEPP_ADDR < 0) return 0.0;

                if (GetRegister(lEPP_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetESCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetEPN(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lEPN_ADDR = EPN_ADDR[phase];

                if (lEPN_ADDR < 0) return 0.0;

                if (GetRegister(lEPN_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetESCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetEQP(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lEQP_ADDR = EQP_ADDR[phase];

                if (lEQP_ADDR < 0) return 0.0;

                if (GetRegister(lEQP_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetESCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetEQN(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lEQN_ADDR = EQN_ADDR[phase];

                if (lEQN_ADDR < 0) return 0.0;

                if (GetRegister(lEQN_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetESCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetES(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lES_ADDR = ES_ADDR[phase];

                if (lES_ADDR < 0) return 0.0;

                if (GetRegister(lES_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetESCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetCFSCALE()
        {
            return CFSCALE;
        }
        public override double GetCF(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lCF_ADDR = CF_ADDR[phase];

                if (lCF_ADDR < 0) return 0.0;

                if (GetRegister(lCF_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetCFSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetPFSCALE()
        {
            return PFSCALE;
        }
        public override double GetPF(int phase, ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lPF_ADDR = PF_ADDR[phase];

                if (lPF_ADDR < 0) return 0.0;

                if (GetRegister(lPF_ADDR, ref retu) == false) return 0.0;

                ret = (int)SignExtend24(retu) * GetPFSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
        public override double GetLFSCALE()
        {
            return LFSCALE;
        }
        public override double GetLF(ref uint retu)
        {
            try
            {
                double ret = 0.0;

                int lLF_ADDR = LF_ADDR;

                if (lLF_ADDR < 0) return 0.0;

                if (GetRegister(lLF_ADDR, ref retu) == false) return 0.0;

                ret = retu * GetLFSCALE();
                return ret;
            }
            catch
            {
                throw;
            }
        }
    }
    #endregion
    #endregion

    #region 78630_PPM
    // ****************************************************************************************************
    /// <summary>
    /// A concrete implementation of the SSI protocol specific to the PPM reference design on 78630 using the 6510-LMU released firmware
    /// </summary>
    public class EMC_DEVICE_SSI_78630_PPM : EMC_DEVICE_SSI_6610_LMU
    {
        #region overrides from EMC_SSI_6610_LMU
        protected override void InitAddresses()
        {
            // Index 3 holds the total beside the three phases, so each address array needs at
            // least four entries.
            num_of_measurements = 4;
            name_of_measurements[0] = "A";
            name_of_measurements[1] = "B";
            name_of_measurements[2] = "C";
            name_of_measurements[3] = "Total";
            COMMAND_ADDR = 0;
            SetID("NORTHWIND MAX78630+PPM");
            WordSize = 3;
            LFSCALE = 1.52587890625000000000e-005;
            // Temperature is taken raw with no scaling.
            TSCALE = 1.0;
            CFSCALE = 1.52587890625000000000e-005;
            PFSCALE = 2.384185791015625e-7;
            PHSCALE = 1.0;
            // These addresses are byte addresses written out directly, already multiplied by
            // WordSize: 150 is word 50.
            VSCALE_ADDR = 522;
            ISCALE_ADDR = 519;
            ESCALE_ADDR = 411;
            LF_ADDR = 327;
            T_ADDR = 315;
            //Instantaneous
            V_ADDR[0] = 150;
            V_ADDR[1] = 153;
            V_ADDR[2] = 156;
            V_ADDR[3] = 159;
            I_ADDR[0] = 237;
            I_ADDR[1] = 240;
            I_ADDR[2] = 243;
            I_ADDR[3] = 246;
            P_ADDR[0] = 327;
            P_ADDR[1] = 330;
            P_ADDR[2] = 333;
            P_ADDR[3] = 336;
            Q_ADDR[0] = 360;
            Q_ADDR[1] = 363;
            Q_ADDR[2] = 366;
            Q_ADDR[3] = 369;
            S_ADDR[0] = 348;
            S_ADDR[1] = 351;
            S_ADDR[2] = 354;
            S_ADDR[3] = 357;

            PF_ADDR[0] = 459;
            PF_ADDR[1] = 462;
            PF_ADDR[2] = 465;
            PF_ADDR[3] = 468;

            //HIRES AND FUNDAMENTALS
            FV_ADDR[0] = 162;
            FV_ADDR[1] = 165;
            FV_ADDR[2] = 168;
            HV_ADDR[0] = 171;
            HV_ADDR[1] = 174;
            HV_ADDR[2] = 177;
            FI_ADDR[0] = 249;
            FI_ADDR[1] = 252;
            FI_ADDR[2] = 255;
            HI_ADDR[0] = 258;
            HI_ADDR[1] = 261;
            HI_ADDR[2] = 264;
            FP_ADDR[0] = 372;
            FP_ADDR[1] = 375;
            FP_ADDR[2] = 378;
            HP_ADDR[0] = 381;
            HP_ADDR[1] = 384;
            HP_ADDR[2] = 387;
            FQ_ADDR[0] = 291;
            FQ_ADDR[1] = 294;
            FQ_ADDR[2] = 297;
            HQ_ADDR[0] = 300;
            HQ_ADDR[1] = 303;
            HQ_ADDR[2] = 306;
        }

        #endregion
        /// <summary>
        /// Returns an array containing widgets with specific information about the device
        /// and how to interface to it in a graphical way.
        /// </summary>
        /// <returns>An array of widgets to display the UI of the connected device</returns>
        public override Widget_EMC[] GetWidgets()
        {
            // Slots 4, 6, 8, 9, 10 and 12 stay null, so callers must skip null entries.
            Widget_EMC[] r = new Widget_EMC[13];
            for (int i = 0; i < r.Length; i++) r[i] = null;
            r[0] = new Widget_SSI();
            r[1] = new Widget_Direct();
            r[2] = new Widget_SCALE();
            r[3] = new Widget_6610_LMU_Command();
            r[5] = new Widget_Powers();
            r[7] = new Widget_Fundamentals();
            r[11] = new Widget_SerialPortMonitor();
            return r;
        }

        /// <summary>
        /// The inherited constructors run this class's InitAddresses and set the auto-report and
        /// bootloader flags to false.
        /// </summary>
        public EMC_DEVICE_SSI_78630_PPM()
        {
        }

    }
    #endregion
}
