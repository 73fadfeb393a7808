using System;

namespace WELRATRA
{
    /// <summary>
    /// 78M6613 PSU board on SSI. Its registers hold raw integers; each reading is the raw value
    /// times the fixed scale field that the derived class sets, e.g. a raw current of 1500 with
    /// ISCALE 0.001 gives 1.5. EMC_DEVICE_SSI already scales V, I, P, PF, CF and LF; the readings
    /// it leaves raw are scaled here.
    /// </summary>
    public class EMC_DEVICE_TORVAVO_6613_PSU_SDK20 : EMC_DEVICE_SSI_6610
    {
        public override double GetT(ref uint retu)
        {
            return base.GetT(ref retu) * GetTSCALE();
        }
        public override double GetQ(int phase, ref uint retu)
        {
            return base.GetQ(phase, ref retu) * GetPSCALE();
        }
        public override double GetS(int phase, ref uint retu)
        {
            return base.GetS(phase, ref retu) * GetPSCALE();
        }
        public override double GetPH(int phase, ref uint retu)
        {
            return base.GetPH(phase, ref retu) * GetPHSCALE();
        }
        public override double GetDCV(int phase, ref uint retu)
        {
            return base.GetDCV(phase, ref retu) * GetDCVSCALE();
        }
        public override double GetDCI(int phase, ref uint retu)
        {
            return base.GetDCI(phase, ref retu) * GetDCISCALE();
        }
        public override double GetEPP(int phase, ref uint retu)
        {
            return base.GetEPP(phase, ref retu) * GetESCALE();
        }
        public override double GetEQP(int phase, ref uint retu)
        {
            return base.GetEQP(phase, ref retu) * GetESCALE();
        }
        public override double GetEPN(int phase, ref uint retu)
        {
            return base.GetEPN(phase, ref retu) * GetESCALE();
        }
        public override double GetEQN(int phase, ref uint retu)
        {
            return base.GetEQN(phase, ref retu) * GetESCALE();
        }
    }
}
