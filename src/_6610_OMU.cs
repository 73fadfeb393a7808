/*
 * Command-line variant of the device. It fills the register address tables with its own map and
 * reads a register by sending a text command over the connection, then parsing the echoed reply.
 * GetT writes registers through SetRegister, issues a measurement command, and reads two results
 * through GetRegister to compute a timing value. GetRegister returns false at once when the
 * connection is null or closed.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WELRATRA
{
    /// <summary>
    /// The OMU command-line device
    /// </summary>
    public class _6610_OMU: EMC_DEVICE_CLI
    {

        protected override void InitAddresses()
        {
            LF_ADDR = 0x001F;
            T_ADDR = 0x0010;

            V_ADDR[0] = 0x0021;
            V_ADDR[1] = 0x0001;
            V_ADDR[2] = 0x0011;
            V_ADDR[3] = 0x0020;

            I_ADDR[0] = 0x0022;
            I_ADDR[1] = 0x0002;
            I_ADDR[2] = 0x0012;

            P_ADDR[0] = 0x0023;
            P_ADDR[1] = 0x0003;
            P_ADDR[2] = 0x0013;

            Q_ADDR[0] = 0x0025;
            Q_ADDR[1] = 0x0005;
            Q_ADDR[2] = 0x0015;

            S_ADDR[0] = 0x0024;
            S_ADDR[1] = 0x0004;
            S_ADDR[2] = 0x0014;

            PF_ADDR[0] = 0x0026;
            PF_ADDR[1] = 0x0006;
            PF_ADDR[2] = 0x0016;
        }
        
        public virtual double GetT(ref UInt32 NMAX, ref UInt32 M)
        {
            UInt32 R;
            double T = 0.0;
            try
            {
                SetRegister(0x027B, 0x000B);
                SetRegister(0x0278, 0x1FFF);    // Max NMAX
                SetRegister(0x0279, 0x4000);    // Max M

                SetRegister(0x027B, 0x040B);    // Issue Time measurement command
                R = 0x0000;
                while (R != 0x000B) if (!GetRegister(0x027B, ref R)) break;
                GetRegister(0x027C, ref NMAX);
                GetRegister(0x027D, ref M);
            }
            catch
            {
                throw;
            }

            // For example, NMAX 16 and M 2 give 2048 × 2 / (2 + 2) = 1024; if both stay zero the
            // division is 0/0 and T is NaN.
            T = (2048.0F * (float)(M) / ((float)(NMAX) / 8.0 + M));

            return T;
        }

        /// <summary>
        /// Reads a register through the command-line interface.
        /// </summary>
        /// <param name="address">Register address</param>
        /// <param name="data">Register value read back</param>
        /// <returns>True if the read succeeded</returns>
        public override bool GetRegister(Int32 address, ref UInt32 data)
        {
            bool flag = false;
            Int32 retry;
            // The command is ")" followed by the address in uppercase hex without padding, so
            // 0x027B becomes ")27B".
            string sAddr = String.Format(")" + "{0:X0}", address);
            string sData = "";

            if (myConnection == null) return false;
            if (!myConnection.IsOpen) return false;

            try
            {
                retry = 0;

                // Up to retries_allowed + 1 attempts are made, because retry counts from 0 and
                // each attempt is checked against retries_allowed before it runs.
                while (!flag && retry <= retries_allowed)
                {
                    flag = false;
                    retry++;
                    sData = "";

                    myConnection.ClearConnection();
                    myConnection.Write(sAddr + myEOL);

                    // Characters are read one at a time, at most 255, until the '>' prompt
                    // arrives; a read exception abandons the current attempt.
                    for(int i = 0; i < 255; i++)
                    {
                        try
                        {
                            sData += (char)myConnection.ReadChar();
                        }
                        catch 
                        {
                            flag = false;
                            break;
                        }

                        if(sData[i] == '>')
                        {
                            flag = true;
                            // The reply is split into lines on '\n': the first line must echo the
                            // command and the second holds the value in hex.
                            string[] temp = sData.Split('\n');

                            temp[0] = temp[0].Trim();
                            if (temp[0] != sAddr) flag = false;

                            try
                            {
                                temp[1] = temp[1].Trim();
                                // data is assigned even when the echo did not match, so a false
                                // return can still leave data changed.
                                data = Convert.ToUInt32(temp[1],16);
                            }
                            catch
                            {
                                // A reply with no second line throws on temp[1] and counts as a
                                // failed attempt.
                                flag = false;
                                break;
                            }

                            break;
                        }
                    }
                }
                return flag;
            }
            catch
            {
                throw;
            }
        }


    }
}
