using System;

namespace WELRATRA
{
    /// <summary>
    /// The direct register page under the tab name "Calibration".
    /// </summary>
    public class Widget_6610_LMU_Calibration : Widget_Direct
    {
        public Widget_6610_LMU_Calibration()
            : base()
        {
            Name = "Calibration";
        }
    }
}
