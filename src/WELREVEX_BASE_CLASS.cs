using System;
using System.Threading;
using System.Windows.Forms;

namespace WELREVEX_BASE
{
    /// <summary>
    /// Base of every device: an ID and the window that shows the device.
    /// </summary>
    public class WELREVEX_BASE_CLASS
    {
        protected Form myForm;
        protected string myID;

        public WELREVEX_BASE_CLASS()
        {
            myForm = null;
            myID = GetType().Name;
        }

        // Create the form and register its events; derived classes create their own window
        protected virtual void CreateForm()
        {
            myForm = new Form();
            myForm.Disposed += new EventHandler(myForm_Disposed);
        }

        // A disposed form is forgotten, so the next Show creates a new one
        protected virtual void myForm_Disposed(object sender, EventArgs e)
        {
            myForm = null;
        }

        public virtual void SetID(string lID)
        {
            myID = lID;
        }

        public virtual string GetID()
        {
            return myID;
        }

        public void Wait(int lms)
        {
            if (lms > 0)
            {
                Thread.Sleep(lms);
            }
        }

        public virtual void ShowDialog()
        {
            if (myForm == null)
            {
                CreateForm();
            }
            myForm.ShowDialog();
        }
    }
}
