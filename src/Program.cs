using System;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// The start: WELRATRA.exe DEVICE_CLASS [PORT] opens the named device's window, connected to
    /// PORT when one is given.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Type lType = (args.Length > 0) ? typeof(Program).Assembly.GetType("WELRATRA." + args[0]) : null;
            if (lType == null || !(typeof(EMC_DEVICE).IsAssignableFrom(lType) || lType == typeof(MAXQ3103_V2_22)))
            {
                Console.Error.WriteLine("usage: WELRATRA.exe DEVICE_CLASS [PORT]   (DEVICE_CLASS: an EMC_DEVICE class or MAXQ3103_V2_22)");
                return 1;
            }
            Application.EnableVisualStyles();
            if (lType == typeof(MAXQ3103_V2_22))
            {
                // the FTDI bridge takes no port name
                MAXQ3103_V2_22 lMAXQ3103 = new MAXQ3103_V2_22();
                if (args.Length > 1)
                {
                    lMAXQ3103.Connect();
                }
                lMAXQ3103.ShowDialog();
                return 0;
            }
            EMC_DEVICE lDevice = (EMC_DEVICE)Activator.CreateInstance(lType);
            if (args.Length > 1)
            {
                lDevice.Connect(args[1]);
            }
            lDevice.ShowDialog();
            return 0;
        }
    }
}
