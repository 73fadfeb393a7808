using System;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// Base of every device page: a control that talks to the device it is given.
    /// </summary>
    public class Widget_EMC : UserControl
    {
        protected EMC_DEVICE myDevice;

        public Widget_EMC()
            : base()
        {
            myDevice = null;
        }

        public virtual void SetDevice(EMC_DEVICE lDevice)
        {
            myDevice = lDevice;
        }
    }
}
