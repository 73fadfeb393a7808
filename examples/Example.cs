using System;
using System.Windows.Forms;
using WELRATRA;

// Hosts the three controls that no device window creates (Widget_Metrology, Widget_PDU with a
// Widget_Relay per phase, Widget_Error) in one form, on an LMU board: Example.exe PORT
public static class Example
{
    [STAThread]
    public static void Main(string[] args)
    {
        EMC_DEVICE_SSI_6610_LMU lDevice = new EMC_DEVICE_SSI_6610_LMU();
        lDevice.Connect(args[0]);

        Form lForm = new Form();
        lForm.Text = "WELRATRA example: " + lDevice.GetConnectionStatus();
        lForm.AutoScroll = true;
        lForm.ClientSize = new System.Drawing.Size(860, 760);
        FlowLayoutPanel lPanel = new FlowLayoutPanel();
        lPanel.Dock = DockStyle.Fill;
        lPanel.AutoScroll = true;
        lPanel.Controls.Add(new Widget_Metrology(lDevice));
        Widget_PDU lPDU = new Widget_PDU(lDevice);
        lPanel.Controls.Add(lPDU);
        lPanel.Controls.Add(new Widget_Error(lDevice));
        lForm.Controls.Add(lPanel);
        lPDU.StartMonitor();
        Application.Run(lForm);
        lDevice.Disconnect();
    }
}
