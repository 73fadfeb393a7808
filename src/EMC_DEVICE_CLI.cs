/*
 * Talks to a device through a text command line over the base class's connection: every command is
 * echoed back character for character, and every reply ends with a '>' prompt. Commands starting
 * with ')' read or write registers, in hex with '$' or '=' and in decimal with '?' or a signed
 * '='. Commands starting with ']' do the same for CE values, and ")U", "]U", "CE0" and "CE1" save
 * to flash and disable or enable the CE. Most methods make up to retries_allowed + 1 attempts and
 * trust a reply only when its first line matches the command sent. Measurement getters map a phase
 * to an address table and read that address through GetRegister(int, ref double).
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Overrides the base device's connect, command exchange, register accessors and measurement
    /// getters with the CLI text protocol.
    /// </summary>
    public class EMC_DEVICE_CLI : EMC_DEVICE_COM
    {

        /// <summary>
        /// Sets the flags describing what this protocol supports.
        /// </summary>
        public EMC_DEVICE_CLI()
            : base()
        {
            myProtocol = "CLI";
            protocol_is_text_based = true;
            // Only the 32-bit and D accessors are marked allowed. These match the register
            // overrides in this class: GetRegister32/SetRegister32 and the double
            // GetRegister/SetRegister.
            AllowGetRegister8 = false;
            AllowGetRegister16 = false;
            AllowGetRegister32 = true;
            AllowGetRegister64 = false;
            AllowGetRegisterD = true;
            AllowSetRegister8 = false;
            AllowSetRegister16 = false;
            AllowSetRegister32 = true;
            AllowSetRegister64 = false;
            AllowSetRegisterD = true;
        }

        /// <summary>
        /// Returns a new Widget_CLI on every call; nothing is cached.
        /// </summary>
        public override Widget_EMC GetProtocolWidget()
        {
            return new Widget_CLI();
        }

        public override void Connect()
        {
            // Calls the base Connect overload with a fixed 38400 argument, so the parameterless
            // override takes no setting from its caller.
            Connect(38400);

        }

        /// <summary>
        /// Writes cmd one character at a time and waits for each echo before sending the next, then
        /// reads until the '&gt;' prompt. The result holds the echo followed by the reply, prompt
        /// included. A closed connection gives an empty string and a wrong echo gives the part
        /// echoed so far, so callers see either case as a missing second line or a mismatched first
        /// line.
        /// </summary>
        public override string SendCommandGetResponse(string cmd)
        {
            string cback = "";
            int rxbyte = 0;
            char rxchar = 'a';
            // Counts timeouts while waiting for the prompt; the 11th one is thrown to the caller.
            int timeout_retrys = 0;

            if (IsOpen)
            {
                // Held across the whole write and read, so another command on this instance can't
                // interleave its characters with this one.
                lock (this)
                {
                    // Logs the whole command once; the per-character writes below use the variant
                    // that does not log.
                    AddTxLog(cmd);

                    // Stale input is flushed first so that the echo comparison starts at this
                    // command's first character.
                    ClearConnection();
                    foreach (char ch in cmd)
                    {
                        WriteByte_NoLog((byte)ch);

                        // Exceptions from this read are not caught here and pass straight to the
                        // caller; only the prompt loop below retries timeouts.
                        rxchar = (char)ReadChar();
                        // A differing echo ends the exchange at once and returns only the matched
                        // characters. For example, sending ")1A$" and receiving ")1B" returns
                        // ")1".
                        if (rxchar != ch)
                            return cback;

                        cback = cback + rxchar;
                    }

                    //read the rest
                    while (true)
                    {

                        try
                        {

                            rxbyte = ReadChar();
                            // A negative read result is treated as a timeout, so it shares the
                            // retry count with real timeouts.
                            if (rxbyte < 0)
                            {
                                throw new System.TimeoutException();
                            }

                            rxchar = (char)rxbyte;
                            cback = cback + rxchar;
                            // Only the '>' prompt ends the reply. Newlines and other characters
                            // before it stay in the result, and the callers split on them.
                            if (rxchar == '>')
                            {
                                return cback;
                            }
                        }
                        catch (System.TimeoutException)
                        {
                            // The count is never reset when characters do arrive, so 11 timeouts
                            // spread anywhere in one reply end it with a TimeoutException.
                            timeout_retrys++;
                            if (timeout_retrys > 10) throw;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            // Reached only when the connection is closed; nothing is written.
            return "";

        }

        /// <summary>
        /// Discards the reply, but exceptions from SendCommandGetResponse still propagate. The
        /// register methods use it to send a lone end-of-line after a bad echo.
        /// </summary>
        public virtual void SendCommandNoResponse(string cmd)
        {

            //no error checking or catching, fail at higher level
            SendCommandGetResponse(cmd);

        }

        /// <summary>
        /// Reads a register in hex. Address 26 sends ")1A$" plus myEOL, and a second reply line of
        /// "00FF" sets data to 255. Returns false when closed or after every attempt fails; data is
        /// assigned only on success.
        /// </summary>
        public override bool GetRegister32(int address, ref uint data)
        {
            bool success = false;
            int retry_count = 0;



            if (!IsOpen) return false;
            // X0 writes hex with no zero padding, so the command's length varies with the address.
            string cmd = string.Format("){0,0:X0}$", address) + myEOL;


            string back = "";

            // retry_count starts at 0 and the test is <=, so there are retries_allowed + 1
            // attempts in all.
            while (!success && retry_count <= retries_allowed)
            {
                try
                {
                    back = SendCommandGetResponse(cmd);
                    string[] lines = back.Split('\n');
                    lines[0] = lines[0].Trim();
                    lines[1] = lines[1].Trim();
                    // Both sides are trimmed, so the end-of-line on the command and any carriage
                    // return on the echo don't affect the match.
                    if (lines[0] != cmd.Trim())
                    {
                        success = false;
                        retry_count++;
                        // Sends a lone end-of-line and waits for its prompt before the next
                        // attempt. An exception here is caught below and adds a second count to
                        // retry_count.
                        SendCommandNoResponse(myEOL);
                    }
                    else
                    {
                        // Parsed as base 16. Non-hex text, or a value above 32 bits, throws and
                        // counts as a failed attempt.
                        data = Convert.ToUInt32(lines[1], 16);
                        success = true;
                    }
                }
                catch
                {
                    success = false;
                    retry_count++;
                }
            }
            return success;
        }


        /// <summary>
        /// Writes a register in hex; for example, address 16 and data 300 send ")10=12C". Success
        /// needs only a matching echo, and the reply's later lines are never read.
        /// </summary>
        public override bool SetRegister32(int address, uint data)
        {
            bool success = false;
            int retry_count = 0;


            string cmd = string.Format("){0,0:X0}={1,0:X0}", address, data) + myEOL;
            string back = "";

            if (!IsOpen) return false;


            while (!success && retry_count <= retries_allowed)
            {

                try
                {
                    back = SendCommandGetResponse(cmd);

                    string[] lines = back.Split('\n');
                    lines[0] = lines[0].Trim();
                    // Only the echo is compared, so a one-line reply is enough for success here.
                    if (lines[0] != cmd.Trim())
                    {
                        success = false;
                        retry_count++;
                        SendCommandNoResponse(myEOL);
                    }
                    else
                    {
                        success = true;
                    }
                }
                catch
                {
                    success = false;
                    retry_count++;
                }
            }
            return success;
        }

        public override bool GetRegister(int address, ref double data)
        {
            bool success = false;
            int retry_count = 0;


            string cmd = string.Format("){0,0:X0}?", address) + myEOL;
            string back = "";

            while (!success && retry_count <= retries_allowed)
            {
                try
                {
                    back = SendCommandGetResponse(cmd);
                    string[] lines = back.Split('\n');
                    lines[0] = lines[0].Trim();
                    lines[1] = lines[1].Trim();
                    if (lines[0] != cmd.Trim())
                    {
                        success = false;
                        retry_count++;
                        // Same recovery as GetRegister32: a lone end-of-line, then another
                        // attempt.
                        SendCommandNoResponse(myEOL);
                    }
                    else
                    {
                        data = Convert.ToDouble(lines[1], CultureInfo.InvariantCulture);
                        success = true;
                    }
                }
                catch
                {
                    success = false;
                    retry_count++;
                }
            }
            return success;
        }

        /// <summary>
        /// Writes a register as a decimal with at most three rounded decimals and an explicit sign.
        /// Success rests on the echo alone.
        /// </summary>
        public override bool SetRegister(int address, double data)
        {
            bool success = false;
            int retry_count = 0;

            string cmd = "";
            string back = "";

            // Negative values already get their '-' from the format; the '+' is added by hand for
            // zero and positive values. At address 31, 12.34567 sends ")1F=+12.346" and -2.5 sends
            // ")1F=-2.5".
            if (data < 0)
            {
                cmd = string.Format(CultureInfo.InvariantCulture, "){0:X0}={1:0.###}", address, data) + myEOL;
            }
            else
            {
                cmd = string.Format(CultureInfo.InvariantCulture, "){0:X0}=+{1:0.###}", address, data) + myEOL;
            }

            if (!IsOpen) return false;


            while (!success && retry_count <= retries_allowed)
            {

                try
                {
                    back = SendCommandGetResponse(cmd);
                    string[] lines = back.Split('\n');
                    lines[0] = lines[0].Trim();
                    // The echo must match the exact formatted text, rounding and sign included.
                    if (lines[0] != cmd.Trim())
                    {
                        success = false;
                        retry_count++;
                        SendCommandNoResponse(myEOL);
                    }
                    else
                    {
                        success = true;
                    }
                }
                catch
                {
                    success = false;
                    retry_count++;
                }
            }
            return success;
        }

        /// <summary>
        /// Order matters: the engine is stopped (CE0) before both flash saves and restarted (CE1)
        /// only after them. If any step fails the method returns at once, restarting the engine
        /// first when a save failed.
        /// </summary>
        public virtual bool SaveFlashParameters()
        {

            // A CE0 failure returns before either flash save is tried.
            if (!DisableCE()) return false;
            // The result of the EnableCE call after a failed save is ignored; the method returns
            // false either way.
            if (!SaveFlashCE()) { EnableCE(); return false; }
            if (!SaveFlashCPU()) { EnableCE(); return false; }
            // If both saves succeeded but CE1 fails, the method still returns false.
            if (!EnableCE()) return false;

            return true;


        }

        /// <summary>
        /// Sends "]U" and waits for the prompt, and succeeds only when the echoed first line
        /// matches. The command is written in one piece and read back character by character here
        /// instead of through SendCommandGetResponse. No lone end-of-line is sent between attempts.
        /// </summary>
        public virtual bool SaveFlashCE()
        {



            bool success = false;
            int retry_count = 0;


            string cmd = "]U" + myEOL;
            string ret = "";

            // A closed connection returns false without writing.
            if (!IsOpen) return false;

            // The lock covers every attempt, so no other command on this instance can run between
            // retries.
            lock (this)
            {
                while (!success && retry_count <= retries_allowed)
                {
                    // Each attempt counts as a success only once a '>' arrives, and is cleared by
                    // a read exception or a bad echo. If 255 characters arrive without a '>', the
                    // attempt fails.
                    success = false;
                    retry_count++;
                    ret = "";
                    // Input is flushed on each attempt, so leftovers from a failed attempt are not
                    // taken as this attempt's echo.
                    ClearConnection();

                    //send command
                    Write(cmd);
                    // Limits one attempt to 255 characters. Each pass appends one character, so
                    // ret[i] below is the newest one.
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            // Any read exception, timeouts included, ends only this attempt; the
                            // outer loop then tries again.
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        if (ret[i] == '>')
                        {
                            success = true;
                            string[] lines = ret.Split('\n');
                            lines[0] = lines[0].Trim();
                            lines[1] = lines[1].Trim();
                            if (lines[0] != cmd.Trim())
                            {
                                success = false;
                                break;
                            }
                            break;
                        }

                    }
                }
                return success;
            }
        }

        /// <summary>
        /// Same exchange as SaveFlashCE, using the ")U" command from the register family.
        /// </summary>
        public virtual bool SaveFlashCPU()
        {

            bool success = false;
            int retry_count = 0;



            string cmd = ")U" + myEOL;
            string ret = "";

            if (!IsOpen) return false;

            lock (this)
            {

                while (!success && retry_count <= retries_allowed)
                {
                    success = false;
                    retry_count++;
                    ret = "";
                    ClearConnection();

                    //send command
                    Write(cmd);
                    // Same 255-character limit and echo check as SaveFlashCE.
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        if (ret[i] == '>')
                        {
                            success = true;
                            string[] lines = ret.Split('\n');
                            lines[0] = lines[0].Trim();
                            lines[1] = lines[1].Trim();
                            if (lines[0] != cmd.Trim())
                            {
                                success = false;
                                break;
                            }
                            break;
                        }
                    }
                }
                return success;
            }
        }


        /// <summary>
        /// Sends "CE0" using the SaveFlashCE retry pattern. SaveFlashParameters calls it before
        /// either flash save.
        /// </summary>
        public virtual bool DisableCE()
        {

            bool success = false;
            int retry_count = 0;


            string cmd = "CE0" + myEOL;
            string ret = "";

            if (!IsOpen) return false;

            lock (this)
            {

                while (!success && retry_count <= retries_allowed)
                {
                    success = false;
                    retry_count++;
                    ret = "";
                    ClearConnection();

                    //send command
                    Write(cmd);
                    // Up to 255 characters per attempt, and an attempt succeeds only on a prompt
                    // with a matching echo.
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        if (ret[i] == '>')
                        {
                            success = true;
                            string[] lines = ret.Split('\n');
                            lines[0] = lines[0].Trim();
                            lines[1] = lines[1].Trim();
                            if (lines[0] != cmd.Trim())
                            {
                                success = false;
                                break;
                            }
                            break;
                        }

                    }
                }
                return success;
            }


        }

        /// <summary>
        /// Sends "CE1" using the same pattern. SaveFlashParameters calls it after the saves, and
        /// also after a failed save before returning false.
        /// </summary>
        public virtual bool EnableCE()
        {

            bool success = false;
            int retry_count = 0;


            string cmd = "CE1" + myEOL;
            string ret = "";

            if (!IsOpen) return false;

            lock (this)
            {
                while (!success && retry_count <= retries_allowed)
                {
                    success = false;
                    retry_count++;
                    ret = "";
                    ClearConnection();

                    //send command
                    Write(cmd);
                    // One attempt ends on a prompt, a read exception or 255 characters.
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        if (ret[i] == '>')
                        {
                            success = true;
                            string[] lines = ret.Split('\n');
                            lines[0] = lines[0].Trim();
                            lines[1] = lines[1].Trim();
                            if (lines[0] != cmd.Trim())
                            {
                                success = false;
                                break;
                            }
                            break;
                        }

                    }
                }
                return success;
            }
        }








        /// <summary>
        /// Reads a CE value in hex; address 32 sends "]20$", and a second line of "1F" sets data to
        /// 31. Follows the lock-held, per-attempt read pattern of SaveFlashCE.
        /// </summary>
        public virtual bool GetCE(int address, ref uint data)
        {

            bool success = false;
            int retry_count = 0;


            string cmd = string.Format("]{0,0:X0}$", address) + myEOL;
            string ret = "";

            if (!IsOpen) return false;

            lock (this)
            {

                while (!success && retry_count <= retries_allowed)
                {
                    success = false;
                    retry_count++;
                    ret = "";
                    ClearConnection();

                    //send command
                    Write(cmd);
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        if (ret[i] == '>')
                        {
                            success = true;
                            string[] lines = ret.Split('\n');
                            lines[0] = lines[0].Trim();
                            // The echo check and the parse are independent. data takes the parsed
                            // value even when the echo did not match; success then stays false,
                            // and the loop tries again.
                            if (lines[0] != cmd.Trim())
                            {
                                success = false;
                            }

                            try
                            {
                                lines[1] = lines[1].Trim();
                                // A missing second line or non-hex text goes to the catch and
                                // fails the attempt.
                                data = Convert.ToUInt32(lines[1], 16);

                            }
                            catch
                            {
                                success = false;
                                break;
                            }
                            break;


                        }
                    }
                }
                return success;
            }
        }

        /// <summary>
        /// Returns the same 32 bits as signed, so a reply of FFFFFFFF gives -1. data is overwritten
        /// every time, and becomes 0 when no value was ever parsed.
        /// </summary>
        public virtual bool GetCE(int address, ref int data)
        {
            uint udata = 0;
            bool success = GetCE(address, ref udata);
            data = (int)udata;
            return success;
        }


        public virtual bool SetCE(int address, int data)
        {
            // The cast keeps the bits of a negative int, so -1 is sent as "FFFFFFFF".
            return SetCE(address, (uint)data);
        }




        /// <summary>
        /// Writes a CE value in hex; address 32 and data 10 send "]20=A". Exceptions from
        /// ClearConnection or Write are rethrown and leave the retry loop at once.
        /// </summary>
        public virtual bool SetCE(int address, uint data)
        {

            bool success = false;
            int retry_count = 0;


            string cmd = string.Format("]{0,0:X0}={1,0:X0}", address, data) + myEOL;
            string ret = "";

            if (!IsOpen) return false;

            lock (this)
            {

                while (!success && retry_count <= retries_allowed)
                {
                    success = false;
                    retry_count++;
                    ret = "";
                    try
                    {
                        ClearConnection();
                        Write(cmd);
                    }
                    catch
                    {
                        throw;
                    }
                    // A read exception or 255 characters without a prompt ends this attempt, which
                    // the outer loop may repeat.
                    for (int i = 0; i < 255; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();
                        }
                        catch
                        {
                            success = false;
                            break;
                        }

                        try
                        {
                            if (ret[i] == '>')
                            {
                                success = true;
                                string[] lines = ret.Split('\n');
                                lines[0] = lines[0].Trim();
                                lines[1] = lines[1].Trim();
                                // Only the echo decides success, and a mismatch makes the outer
                                // loop write the command again.
                                if (lines[0] != cmd.Trim())
                                {
                                    success = false;
                                }
                                break;

                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
            }
            return success;

        }


        /// <summary>
        /// Reads a CE value as a decimal with "]addr?" in a single attempt, with no retry loop and
        /// no echo check. A second line of "+-1" is treated as no value and returns false. Any read
        /// exception, timeouts included, reaches the caller.
        /// </summary>
        public virtual bool GetCE(int address, ref double data)
        {
            bool success = false;


            string cmd = string.Format("]{0,0:X0}?", address) + myEOL;
            string ret = "";

            lock (this)
            {
                if (IsOpen)
                {
                    ClearConnection();
                    Write(cmd);
                    // Gives up after 100 characters without a prompt and returns false, leaving
                    // data untouched.
                    for (int i = 0; i < 100; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();

                            if (ret[i] == '>')
                            {
                                string[] lines = ret.Split('\n');
                                lines[1] = lines[1].Trim();
                                // Compared after trimming, so a carriage return next to the marker
                                // does not hide it.
                                if (lines[1] == "+-1")
                                {
                                    return false;
                                }
                                // A second line that is not a number throws FormatException, which
                                // the catch rethrows.
                                data = Convert.ToDouble(lines[1], CultureInfo.InvariantCulture);
                                return true;
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
            }

            return success;
        }

        public virtual bool SetCE(int address, double data)
        {
            bool success = false;


            // As in SetRegister, positive values and zero get an explicit '+' and negatives their
            // own '-'. Success here means only that a prompt arrived; the echo is not checked.
            string cmd = string.Format(CultureInfo.InvariantCulture, "]{0,0:X0}={1:+0.###;-0.###}", address, data) + myEOL;
            string ret = "";

            // The lock is taken before the IsOpen test; a closed connection returns false without
            // writing.
            lock (this)
            {
                if (IsOpen)
                {
                    ClearConnection();
                    Write(cmd);
                    // At most 100 characters are read. The first prompt returns true, and no
                    // prompt among them returns false.
                    for (int i = 0; i < 100; i++)
                    {
                        try
                        {
                            ret = ret + (char)ReadChar();

                            if (ret[i] == '>')
                            {
                                return true;
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Reads T_ADDR as a decimal and returns it plus 22, so a register value of 3.5 gives 25.5.
        /// A negative T_ADDR or a failed read returns 0 at once without retrying; only exceptions
        /// move on to the next pass.
        /// </summary>
        public override double GetT()
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = T_ADDR;
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;
                    return 22 + data;
                }
                catch
                {
                    continue;
                }
            }
            // After retries_allowed caught exceptions, one last attempt runs outside the loop and
            // lets its exception reach the caller. When retries_allowed is 0, this is the only
            // attempt.
            try
            {
                double data = 0;

                int address = T_ADDR;
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;
                return 22 + data;

            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// A single attempt with the same 22 offset as GetT(); retu is neither read nor written.
        /// </summary>
        public override double GetT(ref uint retu)
        {
            try
            {
                double data = 0;

                int address = T_ADDR;
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;
                return 22 + data;

            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Looks up the register for the phase in V_ADDR. A phase outside the table throws inside
        /// the try, is retried retries_allowed times, and is then thrown from the final attempt. A
        /// result of 0 can mean an unmapped phase, a failed read or a true zero.
        /// </summary>
        public override double GetV(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    // A negative table entry marks a phase with no register and returns 0 without
                    // sending anything.
                    int address = V_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = V_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the I_ADDR table.
        /// </summary>
        public override double GetI(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    // Out-of-range phases throw here and go through the retries before the final
                    // attempt rethrows.
                    int address = I_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = I_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the P_ADDR table.
        /// </summary>
        public override double GetP(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = P_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;
                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = P_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {

                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the Q_ADDR table.
        /// </summary>
        public override double GetQ(int phase)
        {



            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = Q_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = Q_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }
        /// <summary>
        /// Same pattern as GetV, using the S_ADDR table.
        /// </summary>
        public override double GetS(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = S_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;
                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = S_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the PF_ADDR table.
        /// </summary>
        public override double GetPF(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = PF_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = PF_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the DCV_ADDR table.
        /// </summary>
        public override double GetDCV(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = DCV_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;
                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = DCV_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }
        /// <summary>
        /// Same pattern as GetV, using the DCI_ADDR table.
        /// </summary>
        public override double GetDCI(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = DCI_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = DCI_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV with the EP_ADDR table, and large readings are shifted to negative
        /// values.
        /// </summary>
        public override double GetEP(int phase)
        {

            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = EP_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;
                    // Values above 500000 are lowered by 1000000, so 999990 becomes -10 while
                    // 500000 itself stays positive.
                    if (data > 500000) data = data - 1000000; //convert to signed

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = EP_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;
                // The final attempt applies the same shift as the loop.
                if (data > 500000) data = data - 1000000; //convert to signed


                return data;

            }
            catch
            {
                throw;

            }
        }

        /// <summary>
        /// Same pattern as GetV, using the CF_ADDR table.
        /// </summary>
        public override double GetCF(int phase)
        {



            for (int i = 0; i < retries_allowed; i++)
            {
                try
                {
                    double data = 0;

                    int address = CF_ADDR[phase];
                    if (address < 0) return 0;
                    if (!GetRegister(address, ref data)) return 0;

                    return data;

                }
                catch
                {
                    continue;
                }
            }
            try
            {
                double data = 0;

                int address = CF_ADDR[phase];
                if (address < 0) return 0;
                if (!GetRegister(address, ref data)) return 0;

                return data;

            }
            catch
            {
                throw;

            }
        }


        /// <summary>
        /// Writes character 26 straight to myConnection, skipping the echo and prompt handling of
        /// the command methods. A missing or closed connection does nothing, and write errors are
        /// swallowed.
        /// </summary>
        public void ToggleAutoReport() //ctrl+z is auto report toggle
        {
            lock (this)
            {
                if (myConnection == null || !myConnection.IsOpen) return;
                try
                {
                    myConnection.Write("" + ((char)26).ToString());
                }
                catch
                {
                }
            }
        }

        public override int SetConnectionState(int lConnectionState)
        {
            // ToggleAutoReport takes the same lock again; Monitor locks are re-entrant, so this
            // does not block.
            lock (this)
            {
                // Only a change to a state other than UNKNOWN causes traffic. Setting UNKNOWN or
                // the current state just stores it.
                if (lConnectionState != UNKNOWN && lConnectionState != myConnectionState)
                {
                    ToggleAutoReport();
                    DateTime lastCheck = DateTime.Now;
                    // A busy loop without sleeping: for one second it keeps clearing both input
                    // buffers, discarding whatever the device sends. The lock is held all that
                    // time, so other commands on this instance wait.
                    while (DateTime.Now.Subtract(lastCheck).TotalMilliseconds < 1000)
                    {
                        try
                        {
                            ClearConnection();
                            // Exceptions from either clear are ignored, so draining continues
                            // until the second is up.
                            ClearConnectionAuto();
                        }
                        catch
                        {

                        }
                    }
                }

                // The new state is stored and returned in every case, including when nothing was
                // sent.
                myConnectionState = lConnectionState;
                return myConnectionState;
            }
        }
    }
}
