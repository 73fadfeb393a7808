using System;

namespace WELRATRA
{
    /// <summary>
    /// The direct register page under the tab name "SagSin".
    /// </summary>
    public class Widget_6610_SAG_SagSin : Widget_Direct
    {
        public Widget_6610_SAG_SagSin()
            : base()
        {
            Name = "SagSin";
        }
    }
}
