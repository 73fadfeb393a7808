using System;

namespace WELRATRA
{
    /// <summary>
    /// The direct register page under the tab name "SagCnt".
    /// </summary>
    public class Widget_6610_SAG_SagCnt : Widget_Direct
    {
        public Widget_6610_SAG_SagCnt()
            : base()
        {
            Name = "SagCnt";
        }
    }
}
