using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WELREVEX_BASE;

namespace WELRATRA
{
    public partial class FORM_EMC_DEVICE : Form
    {

        /// <summary>
        /// InitializeCommon runs after InitializeComponent, so myDevice and the Info page start out
        /// null until SetDevice and AddInfo supply them.
        /// </summary>
        public FORM_EMC_DEVICE()
        {
            InitializeComponent();
            InitializeCommon();
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		InitalizeCommon()								
        // Description: Contruct common to all constructors.							
        // Arguments:   none.														
        // Returns:	    none.														
        //////////////////////////////////////////////////////////////////////////
        private void InitializeCommon()
        {
            // Null means no device. The menu handlers check for it and do nothing.
            myDevice = null;
            tabPageINFO = null;
        }

        private void FORM_EMC_DEVICE_Load(object sender, EventArgs e)
        {

        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		SetDevice()								
        // Description: Sets any tabpages captured by the EMC_DEVICE and sets	
        //              up the connection menus and status.						
        // Arguments:   EMC_DEVICE - the device.									
        // Returns:	    none.														
        //////////////////////////////////////////////////////////////////////////
        public virtual void SetDevice(EMC_DEVICE lDevice)
        {
            // The device is stored before the tabs are rebuilt. Passing null clears every tab and
            // re-adds only the Info page, leaving the title and status text unchanged.
            myDevice = lDevice;
            // Clearing first puts the Info page at the front, ahead of the device's own pages.
            RemoveAll();
            ProcessSupport_Info();

            if (myDevice != null)
            {
                // connect tabs
                tabPage_EMC[] lTabPages = null;
                // A device may return null when it has no pages of its own. AddPages skips null
                // entries inside the array.
                if ((lTabPages = myDevice.GetTabPages()) != null)
                {
                    AddPages(lTabPages);
                }

                // set messaging handlers
                if (myDevice.IsOpen)
                {
                    // Both branches refresh the status text from the device, so the menu shows the
                    // current connection state right after SetDevice.
                    myDeviceOpened();
                }
                else
                {
                    myDeviceClosed();
                }
                // The window title follows the device ID each time a non-null device is set.
                this.Text = myDevice.GetID();
            }
        }


        #region TAB PAGE Support
        //////////////////////////////////////////////////////////////////////////
        // Method:		RemoveAll()								
        // Description: Removes all tab pages form the tab control.						
        // Arguments:   None.														
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void RemoveAll()
        {
            tabControl1.TabPages.Clear();
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		RemovePage()								
        // Description: Removes a tab page form the tab control.						
        // Arguments:   tabPage - page to remove.										
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void RemovePage(TabPage ltabPage)
        {
            // Removing a page that is not on the control does nothing, so repeated calls are
            // allowed.
            if (ltabPage != null && tabControl1.TabPages.Contains(ltabPage))
            {
                tabControl1.TabPages.Remove(ltabPage);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		AddPages()								
        // Description: Adds tab pages to the tab control.							
        // Arguments:   tabPages - pages to add.										
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void AddPages(TabPage[] ltabPages)
        {
            if (ltabPages != null)
            {
                for (int i = 0; i < ltabPages.Length; i++)
                {
                    if (ltabPages[i] != null)
                    {
                        AddPage(ltabPages[i]);
                    }
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		AddPage()								
        // Description: Adds a tab page to the tab control.							
        // Arguments:   tabPage - page to add.										
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void AddPage(TabPage ltabPage)
        {
            // The Contains check stops a page from being added twice. A page passed again keeps
            // its first position.
            if (ltabPage != null && !tabControl1.TabPages.Contains(ltabPage))
            {
                tabControl1.TabPages.Add(ltabPage);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		RemoveInfo()								
        // Description: Removes the Info tab page.						
        // Arguments:   None.														
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void RemoveInfo()
        {
            if (tabPageINFO != null && tabControl1.TabPages.Contains(tabPageINFO))
            {
                tabControl1.TabPages.Remove(tabPageINFO);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Method:		AddInfo()								
        // Description: Adds the info tab page.							
        // Arguments:   None.														
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void AddInfo()
        {
            // The Info page is created once and then reused, so it keeps its state across
            // RemoveInfo and later SetDevice calls.
            if (tabPageINFO == null)
            {
                tabPageINFO = new tabPage_Info();
            }
            if (tabPageINFO != null && !tabControl1.TabPages.Contains(tabPageINFO))
            {
                tabControl1.TabPages.Add(tabPageINFO);
            }
        }
        #endregion
        #region TAB PAGE Support
        //////////////////////////////////////////////////////////////////////////
        // Method:		ProcessSupport_Info()								
        // Description: Rebuilds the Info tab page.							
        // Arguments:   None.														
        // Returns:	    None.														
        //////////////////////////////////////////////////////////////////////////
        protected void ProcessSupport_Info()
        {
            // Removing and re-adding moves an existing Info page to the end of the tab list. After
            // RemoveAll it simply becomes the first tab.
            RemoveInfo();
            AddInfo();
        }
        #endregion

        /// <summary>
        /// myDevice must already be set. Unlike the menu handlers, this method does not check it
        /// for null.
        /// </summary>
        public void myDeviceOpened()
        {
            statusToolStripMenuItem.Text = myDevice.GetConnectionStatus();
        }

        public void myDeviceClosed()
        {
            statusToolStripMenuItem.Text = myDevice.GetConnectionStatus();
        }
        #region MENU HANDLERS
        protected void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Connecting is skipped when the device is already open. If Connect throws, the status
            // text keeps its old value.
            if (myDevice != null && !myDevice.IsOpen)
            {
                myDevice.Connect();
                statusToolStripMenuItem.Text = myDevice.GetConnectionStatus();
            }
        }

        protected void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only an open device is disconnected. The status is read back afterwards so it
            // reflects the result.
            if (myDevice != null && myDevice.IsOpen)
            {
                myDevice.Disconnect();
                statusToolStripMenuItem.Text = myDevice.GetConnectionStatus();
            }
       	}
        #endregion
	}
}
