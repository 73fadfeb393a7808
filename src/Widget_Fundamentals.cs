/*
 * Supplies the ten readings behind the rows named in the base constructor: for each row index and
 * phase, Widget_Readings.Measure calls Supports and then Read here. Because of this, each switch
 * case must keep the order of those names. Rows 0 to 4 are the fundamental quantities and rows 5
 * to 9 the harmonic ones.
 */
using System;

namespace WELRATRA
{
    /// <summary>
    /// Fundamental (F) and harmonic (H) V, I, P, Q and S of the device, one column per
    /// measurement.
    /// </summary>
    public class Widget_Fundamentals : Widget_Readings
    {
        public Widget_Fundamentals()
            : base(new string[] { "FV", "FI", "FP", "FQ", "FS", "HV", "HI", "HP", "HQ", "HS" })
        {
            // This Name becomes the tab text when tabPage_EMC.AddWidget adds the page.
            Name = "Fundamentals";
        }

        /// <summary>
        /// Row 9, and any index above 8, falls to the default case and asks SupportsGetHS.
        /// </summary>
        protected override bool Supports(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.SupportsGetFV(lPhase);
                case 1: return myDevice.SupportsGetFI(lPhase);
                case 2: return myDevice.SupportsGetFP(lPhase);
                case 3: return myDevice.SupportsGetFQ(lPhase);
                case 4: return myDevice.SupportsGetFS(lPhase);
                case 5: return myDevice.SupportsGetHV(lPhase);
                case 6: return myDevice.SupportsGetHI(lPhase);
                case 7: return myDevice.SupportsGetHP(lPhase);
                case 8: return myDevice.SupportsGetHQ(lPhase);
                default: return myDevice.SupportsGetHS(lPhase);
            }
        }

        /// <summary>
        /// Measure calls this only after Supports returned true for the same row and phase. For
        /// example, row 5 with phase 2 returns GetHV(2).
        /// </summary>
        protected override double Read(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.GetFV(lPhase);
                case 1: return myDevice.GetFI(lPhase);
                case 2: return myDevice.GetFP(lPhase);
                case 3: return myDevice.GetFQ(lPhase);
                case 4: return myDevice.GetFS(lPhase);
                case 5: return myDevice.GetHV(lPhase);
                case 6: return myDevice.GetHI(lPhase);
                case 7: return myDevice.GetHP(lPhase);
                case 8: return myDevice.GetHQ(lPhase);
                default: return myDevice.GetHS(lPhase);
            }
        }
    }
}
