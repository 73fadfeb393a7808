/*
 * Shows seven min/max readings per phase through Widget_Readings and adds three commands that
 * start, stop and reset the device's min/max tracking. The constructor passes the column names to
 * the base and registers each command as a lambda with its status text. Supports and Read map a
 * row index to the matching device call.
 */
using System;

namespace WELRATRA
{
    /// <summary>
    /// Minimum and maximum readings the device keeps, one column per measurement, and buttons
    /// that start, stop and reset the min/max tracking.
    /// </summary>
    public class Widget_6610_LMU_MinMax : Widget_Readings
    {
        public Widget_6610_LMU_MinMax()
            : base(new string[] { "MinV", "MinI", "MinP", "MaxV", "MaxI", "MaxP", "MaxQ" })
        {
            Name = "MinMax";
            // The lambdas read myDevice when they run, not when they are built, so they use
            // whichever device SetDevice gave later.
            AddCommand("buttonStart", "Start", () => myDevice.StartMinMax(), "Min/Max started");
            AddCommand("buttonStop", "Stop", () => myDevice.StopMinMax(), "Min/Max stopped");
            AddCommand("buttonReset", "Reset", () => myDevice.ResetMinMax(), "Min/Max reset");
        }

        /// <summary>
        /// Case numbers follow the order of the names given to the base constructor, from MinV at 0
        /// to MaxQ at 6. Row 6, and any index outside 0..5, reaches default and asks for MaxQ.
        /// </summary>
        protected override bool Supports(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.SupportsGetMinV(lPhase);
                case 1: return myDevice.SupportsGetMinI(lPhase);
                case 2: return myDevice.SupportsGetMinP(lPhase);
                case 3: return myDevice.SupportsGetMaxV(lPhase);
                case 4: return myDevice.SupportsGetMaxI(lPhase);
                case 5: return myDevice.SupportsGetMaxP(lPhase);
                default: return myDevice.SupportsGetMaxQ(lPhase);
            }
        }

        /// <summary>
        /// Uses the same row mapping as Supports, for example row 4 reads MaxI. A new name needs a
        /// matching case in both switches.
        /// </summary>
        protected override double Read(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.GetMinV(lPhase);
                case 1: return myDevice.GetMinI(lPhase);
                case 2: return myDevice.GetMinP(lPhase);
                case 3: return myDevice.GetMaxV(lPhase);
                case 4: return myDevice.GetMaxI(lPhase);
                case 5: return myDevice.GetMaxP(lPhase);
                default: return myDevice.GetMaxQ(lPhase);
            }
        }
    }
}
