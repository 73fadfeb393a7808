/*
 * Builds the Info tab: a single label with the assembly's name and version, read once by
 * reflection when the page is constructed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace WELRATRA
{
    /// <summary>
    /// The first page of every device window: the program's name and version.
    /// </summary>
    public class tabPage_Info : TabPage
    {
        private Label labelInfo;

        public tabPage_Info()
            : base()
        {
            Text = "Info";
            Name = "tabPageINFO";
            // GetExecutingAssembly names the assembly that holds this class, so the label shows
            // that assembly's version.
            AssemblyName lName = Assembly.GetExecutingAssembly().GetName();
            labelInfo = new Label();
            labelInfo.AutoSize = true;
            labelInfo.Location = new System.Drawing.Point(6, 6);
            labelInfo.Name = "labelInfo";
            labelInfo.Text = string.Format("{0} {1}", lName.Name, lName.Version);
            Controls.Add(labelInfo);
        }
    }
}
