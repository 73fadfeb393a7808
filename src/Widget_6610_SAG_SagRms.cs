using System;

namespace WELRATRA
{
    /// <summary>
    /// The direct register page under the tab name "SagRms".
    /// </summary>
    public class Widget_6610_SAG_SagRms : Widget_Direct
    {
        public Widget_6610_SAG_SagRms()
            : base()
        {
            Name = "SagRms";
        }
    }
}
