/*
 * Shows eleven energy accumulators per phase through Widget_Readings and adds one command that
 * clears them all on the device. The constructor passes the column names to the base class and
 * registers the clear command. Supports and Read turn a row index into the matching device call.
 * The row order comes from the name array, EV at row 0 through ESN at row 10.
 */
using System;

namespace WELRATRA
{
    /// <summary>
    /// Energy accumulators of the device, one column per measurement, and a button that clears
    /// them.
    /// </summary>
    public class Widget_Energies : Widget_Readings
    {
        public Widget_Energies()
            : base(new string[] { "EV", "EI", "EP", "EQ", "ES", "EPP", "EQP", "ESP", "EPN", "EQN", "ESN" })
        {
            Name = "Energies";
            // The lambda reads myDevice only when the command runs, so it acts on the device given
            // later through SetDevice rather than the null held at construction.
            AddCommand("buttonClear", "Clear Energies", () => myDevice.ClearEnergyAccumulators(), "Energies cleared");
        }

        /// <summary>
        /// Row 10, and any index outside 0..9, reaches default and asks about ESN.
        /// </summary>
        protected override bool Supports(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.SupportsGetEV(lPhase);
                case 1: return myDevice.SupportsGetEI(lPhase);
                case 2: return myDevice.SupportsGetEP(lPhase);
                case 3: return myDevice.SupportsGetEQ(lPhase);
                case 4: return myDevice.SupportsGetES(lPhase);
                case 5: return myDevice.SupportsGetEPP(lPhase);
                case 6: return myDevice.SupportsGetEQP(lPhase);
                case 7: return myDevice.SupportsGetESP(lPhase);
                case 8: return myDevice.SupportsGetEPN(lPhase);
                case 9: return myDevice.SupportsGetEQN(lPhase);
                default: return myDevice.SupportsGetESN(lPhase);
            }
        }

        /// <summary>
        /// Mirrors Supports row for row, so row 5 reads EPP and row 8 reads EPN. Adding a
        /// measurement takes a new name in the constructor array plus a case in both switches,
        /// placed before default.
        /// </summary>
        protected override double Read(int lRow, int lPhase)
        {
            switch (lRow)
            {
                case 0: return myDevice.GetEV(lPhase);
                case 1: return myDevice.GetEI(lPhase);
                case 2: return myDevice.GetEP(lPhase);
                case 3: return myDevice.GetEQ(lPhase);
                case 4: return myDevice.GetES(lPhase);
                case 5: return myDevice.GetEPP(lPhase);
                case 6: return myDevice.GetEQP(lPhase);
                case 7: return myDevice.GetESP(lPhase);
                case 8: return myDevice.GetEPN(lPhase);
                case 9: return myDevice.GetEQN(lPhase);
                default: return myDevice.GetESN(lPhase);
            }
        }
    }
}
