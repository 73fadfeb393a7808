/*
 * Reads one metering device's measurements as scaled doubles on top of EMC_DEVICE_SSI.
 * InitAddresses sets the fixed divisors and the register address for each quantity. Every getter
 * reads its address through GetRegister24 and hands the raw word back through retu. T, LF and PF
 * also read a scale register and divide by what it holds, while V, I, P, Q and S divide by the
 * fixed ISCALE, VSCALE or PSCALE. A failed register read makes a getter return 0 instead of
 * throwing.
 */
namespace WELRATRA
{
    public class EMC_6610_APJP2BB30 : EMC_DEVICE_SSI
    {


        public EMC_6610_APJP2BB30()
            : base()
        {

        }

        /// <summary>
        /// Only entry 0 of each per-phase address array is set here, plus entry 1 of P_ADDR.
        /// </summary>
        protected override void InitAddresses()
        {
            ISCALE = 10000;
            VSCALE = 1000;
            PSCALE = 1000;

            ISCALE_ADDR = 0x11D;
            VSCALE_ADDR = 0x120;
            PSCALE_ADDR = 0x123;
            PFSCALE_ADDR = 0x126; 
            LFSCALE_ADDR = 0x129;
            TSCALE_ADDR = 0x12c;

            LF_ADDR = 0x2A;
            T_ADDR = 0x12;

            V_ADDR[0] = 0x1B; 
            I_ADDR[0] = 0x1E; 
            P_ADDR[0] = 0x21; 
            P_ADDR[1] = 0x24; 
            Q_ADDR[0] = 0x18; 
            S_ADDR[0] = 0x15;
            FV_ADDR[0] = 0x33; 
            FI_ADDR[0] = 0x36; 
            FP_ADDR[0] = 0x39; 
            FQ_ADDR[0] = 0x3C; 
            FS_ADDR[0] = 0x3F; 
            HV_ADDR[0] = 0x42; 
            HI_ADDR[0] = 0x45; 
            HP_ADDR[0] = 0x48; 
            HQ_ADDR[0] = 0x4B; 
            HS_ADDR[0] = 0x00; 

            PF_ADDR[0] = 0x27;
        }


        public override double GetT(ref uint retu)
        {
            // The catch rethrows unchanged, so exceptions from the register reads still reach the
            // caller.
            try
            {
                int addr_scale = TSCALE_ADDR;
                int addr = T_ADDR;

                uint scale = 0;
                double l;
                double r = 0;
                // retu gets the raw data word; the scale is read into a local, so the caller never
                // sees it.
                if (GetRegister24(addr, ref retu) == false)
                    return 0;
                else
                    l = ToInt24(retu);

                // The division is done in double, so a scale register reading 0 gives an infinity
                // or NaN rather than an exception; with l = 2500 and a scale of 100, r is 25.0.
                if (GetRegister24(addr_scale, ref scale) == false)
                    return 0;
                else
                    r = l / scale;

                return r;
            }
            catch { throw; }
        }

        public override double GetLF(ref uint retu)
        {
            try
            {
                int addr_scale = LFSCALE_ADDR;
                int addr = LF_ADDR;

                uint scale = 0;
                double l;
                double r = 0;
                if (GetRegister24(addr, ref retu) == false)
                    return 0;
                else
                    l = ToInt24(retu);

                // Same two-read pattern as GetT, with the LF scale register as divisor.
                if (GetRegister24(addr_scale, ref scale) == false)
                    return 0;
                else
                    r = l / scale;

                return r;
            }
            catch{throw;}
        }

        public override double GetPF(int phase, ref uint retu)
        {
            try
            {
                int addr_scale = PFSCALE_ADDR;
                // phase only selects the data address; every phase divides by the one PF scale
                // register.
                int addr = PF_ADDR[phase];

                uint scale = 0;
                double l;
                double r = 0;
                if (GetRegister24(addr, ref retu) == false)
                    return 0;
                else
                    l = ToInt24(retu);

                if (GetRegister24(addr_scale, ref scale) == false)
                    return 0;
                else
                    r = l / scale;

                return r;
            }
            catch { throw; }
        }


        public override double GetV(int phase, ref uint retu)
        {
            try
            {
                double retval = 0.0;

                if (GetRegister24(V_ADDR[phase], ref retu) == false)
                    return 0;
                // The raw value is cast straight to int, not through ToInt24 as T, LF, PF, P and Q
                // are. Raw 230000 gives 230.0 V.
                retval = (double)((int)retu) / VSCALE;

                return (retval);
            }
            catch { throw; }
        }
        public override double GetI(int phase, ref uint retu)
        {
            try
            {

                double retval = 0.0;

                if (GetRegister24(I_ADDR[phase], ref retu) == false)
                    return 0;
                // Raw 15000 over ISCALE 10000 gives 1.5.
                retval = (double)((int)retu) / ISCALE;

                return (retval);
            }
            catch { throw; }
        }
        public override double GetP(int phase, ref uint retu)
        {
            try
            {

                double retval = 0.0;

                if (GetRegister24(P_ADDR[phase], ref retu) == false)
                    return 0;
                // P and Q pass through ToInt24 like T, LF and PF, but divide by the fixed PSCALE
                // of 1000, not by a value read from PSCALE_ADDR.
                retval = (double)ToInt24(retu) / PSCALE;

                return (retval);
            }
            catch { throw; }
        }

        public override double GetQ(int phase, ref uint retu)
        {
            try
            {

                double retval = 0.0;

                if (GetRegister24(Q_ADDR[phase], ref retu) == false)
                    return 0;
                retval = (double)ToInt24(retu) / PSCALE;


                return (retval);
            }
            catch { throw; }
        }

        public override double GetS(int phase, ref uint retu)
        {
            try
            {
                double retval = 0.0;

                if (GetRegister24(S_ADDR[phase], ref retu) == false)
                    return 0;
                retval = (double)((int)retu) / PSCALE;


                return (retval);
            }
            catch { throw; }

        }

    }
}
