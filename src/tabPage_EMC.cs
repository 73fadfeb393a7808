using System;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// A tab page that holds one device widget; the page takes the widget's Name as its text.
    /// </summary>
    public class tabPage_EMC : TabPage
    {
        protected Widget_EMC myWidget;

        public tabPage_EMC()
            : base()
        {
            myWidget = null;
            AutoScroll = true;
        }

        public void AddWidget(Widget_EMC lWidget)
        {
            myWidget = lWidget;
            if (myWidget != null)
            {
                Text = myWidget.Name;
                Controls.Add(myWidget);
            }
        }

        public void SetDevice(EMC_DEVICE lDevice)
        {
            if (myWidget != null)
            {
                myWidget.SetDevice(lDevice);
            }
        }
    }
}
