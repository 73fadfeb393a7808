/*
 * Supplies the widget set for the SAG variant of the 6610 device. It reuses the LMU widgets, the
 * power and SSI controls, four SAG-specific widgets and a serial port monitor, each placed in a
 * fixed slot of a 13-element array.
 */
using System.Windows.Forms;

namespace WELRATRA
{
    public class EMC_DEVICE_SSI_6610_SAG : EMC_DEVICE_SSI_6610_LMU
    {
        public override Widget_EMC[] GetWidgets()
        {
            // Slot positions are fixed. Indices 3 and 7 are never filled, so anything walking the
            // returned array meets null entries there.
            Widget_EMC[] widget_list = new Widget_EMC[13];
            // Initialize whole list to NULL
            for (int i = 0; i < widget_list.Length; i++)
            {
                widget_list[i] = null;
            }

            widget_list[0] = new Widget_SSI();
            widget_list[1] = new Widget_SCALE();
            widget_list[2] = new Widget_6610_LMU_Config();
            widget_list[4] = new Widget_6610_LMU_Command();
            widget_list[5] = new Widget_6610_LMU_Calibration();
            widget_list[6] = new Widget_Powers();

            widget_list[8] = new Widget_6610_SAG_SagCnt();
            widget_list[9] = new Widget_6610_SAG_SagRms();
            widget_list[10] = new Widget_6610_SAG_SagSin();
            widget_list[11] = new Widget_6610_SAG_Alarms();

            widget_list[12] = new Widget_SerialPortMonitor();

            return widget_list;
        }
    }
}
