/*
 * Subclass of EMC_DEVICE_SSI_6610 that swaps in its own register address map. Its InitAddresses
 * override writes the scale-factor addresses, the command address and the per-quantity measurement
 * addresses into fields and tables held by the base class. The constructor runs it once after the
 * base constructor has finished.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WELRATRA
{
    public class EMC_DEVICE_SSI_6610_PSU_AP1 : EMC_DEVICE_SSI_6610
    {
        public EMC_DEVICE_SSI_6610_PSU_AP1() : base()
        {
            InitAddresses();
        }

        protected override void InitAddresses()
        {
            // Addresses

            ISCALE_ADDR = 0x011D;
            VSCALE_ADDR = 0x0120;
            PSCALE_ADDR = 0x0123;
            PFSCALE_ADDR = 0x0126;
            LFSCALE_ADDR = 0x0129;
            TSCALE_ADDR = 0x012C;

    		COMMAND_ADDR = 0x00;

            LF_ADDR = 0x002A;
            T_ADDR = 0x0012;
            
            // Only slot 0 of each per-quantity table is filled here, except P_ADDR, which also
            // gets slot 1; this method leaves every other slot alone.
            V_ADDR[0] = 0x001B;
            I_ADDR[0] = 0x001E;
            P_ADDR[0] = 0x0021;
            P_ADDR[1] = 0x0024;
            Q_ADDR[0] = 0x0018;
            S_ADDR[0] = 0x0015;
            FV_ADDR[0] = 0x0033;
            FI_ADDR[0] = 0x0036;
            FP_ADDR[0] = 0x0039;
            FQ_ADDR[0] = 0x003C;
            FS_ADDR[0] = 0x003F;
            HV_ADDR[0] = 0x0042;
            HI_ADDR[0] = 0x0045;
            HP_ADDR[0] = 0x0048;
            HQ_ADDR[0] = 0x004B;
            HS_ADDR[0] = 0x0000;
            PF_ADDR[0] = 0x0027;

        }
    }
}
