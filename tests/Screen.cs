using System;
using System.Windows.Forms;

namespace WELRATRA.Tests
{
    /// <summary>
    /// Opens a window the way the program does (its modal ShowDialog), runs a check on it from
    /// inside its message loop, then closes it.
    /// </summary>
    public static class Screen
    {
        public static void Run(Action lShow, Action<Form> lCheck)
        {
            Exception lError = null;
            Timer lTimer = new Timer();
            lTimer.Interval = 200;
            lTimer.Tick += delegate
            {
                lTimer.Stop();
                Form lForm = Application.OpenForms[Application.OpenForms.Count - 1];
                try { lCheck(lForm); }
                catch (Exception e) { lError = e; }
                lForm.Close();
            };
            lTimer.Start();
            lShow();
            lTimer.Dispose();
            if (lError != null)
            {
                throw new Exception("check failed: " + lError.Message, lError);
            }
        }

        public static T Find<T>(Control lRoot, string lName) where T : Control
        {
            Control[] lFound = lRoot.Controls.Find(lName, true);
            return lFound.Length > 0 ? (T)lFound[0] : null;
        }
    }
}
