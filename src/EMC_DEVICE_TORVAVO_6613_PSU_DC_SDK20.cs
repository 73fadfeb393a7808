/*
 * Configures a single-channel power-monitor device profile with DC readings: the constructor turns
 * on capability flags, and the InitAddresses override sets its ID string, per-quantity register
 * addresses and scale factors.
 */
using System.Windows.Forms;


namespace WELRATRA
{
    public class EMC_DEVICE_TORVAVO_6613_PSU_DC_SDK20 : EMC_DEVICE_TORVAVO_6613_PSU_SDK20
    {



        public EMC_DEVICE_TORVAVO_6613_PSU_DC_SDK20() {

            supports_bootloader = true;
            supports_auto_reporting = true;
            supports_dc = true;


        }


        protected override void InitAddresses()
        {
            this.SetID("WELREVEX 78M6613+PSU+DC V100");
            // With one measurement, only index 0 of each per-channel address array is filled
            // below.
            num_of_measurements = 1;

            T_ADDR = 0x500;
            LF_ADDR = 0x502;
            V_ADDR[0] = 0x508;
            I_ADDR[0] = 0x504;
            P_ADDR[0] = 0x50c;
            Q_ADDR[0] = 0x514;
            S_ADDR[0] = 0x510;
            PF_ADDR[0] = 0x538;
            CF_ADDR[0] = 0x53a;
            PH_ADDR[0] = 0x53c;
            EPP_ADDR[0] = 0x518;
            EQP_ADDR[0] = 0x528;
            EPN_ADDR[0] = 0x520;
            EQN_ADDR[0] = 0x530;
            // The DC voltage and current registers go with the supports_dc flag set in the
            // constructor.
            DCV_ADDR[0] = 0x548;
            DCI_ADDR[0] = 0x544;

            // Energy shares the 0.001 scale with current, voltage and power.
            ISCALE = 0.001;
            VSCALE = 0.001;
            PSCALE = 0.001;
            ESCALE = 0.001;
            TSCALE = 0.1;
            LFSCALE = 0.01;
            PFSCALE = 0.001;
            CFSCALE = 0.01;
            PHSCALE = 0.1;

        }


    }
}
