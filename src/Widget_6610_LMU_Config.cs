using System;

namespace WELRATRA
{
    /// <summary>
    /// The direct register page under the tab name "Config".
    /// </summary>
    public class Widget_6610_LMU_Config : Widget_Direct
    {
        public Widget_6610_LMU_Config()
            : base()
        {
            Name = "Config";
        }
    }
}
