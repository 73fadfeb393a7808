/*
 * Drives Program.Main from its command line: a device class name and a board port open a device
 * window, whose title and tab order are checked. No argument, an unknown name or a widget name
 * make it return 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WELRATRA.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheDeviceWindowWithInfoFirstAndOneTabPerWidget()
        {
            using (Board lBoard = new Board(true))
            {
                Screen.Run(() => Program.Main(new[] { "EMC_DEVICE_SSI_6610_SAG", lBoard.Port }), lForm =>
                {
                    TabControl lTabs = ((FORM_EMC_DEVICE)lForm).tabControl1;
                    // The title is the namespace-qualified class name, a colon, then the port.
                    Assert.Equal("WELRATRA.EMC_DEVICE_SSI_6610_SAG:" + lBoard.Port, lForm.Text);
                    string[] lTexts = lTabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
                    // 13 widget slots, 2 of them null
                    Assert.Equal(new[] { "Info", "SSI", "Scale" }, lTexts.Take(3).ToArray());
                    // 13 slots less the 2 null ones leaves 11 widget tabs, and Info makes 12.
                    Assert.Equal(12, lTexts.Length);
                });
            }
        }

        [Fact]
        public void StartWithoutOrWithAnUnknownClassPrintsUsageAndFails()
        {
            Assert.Equal(1, Program.Main(new string[0]));
            Assert.Equal(1, Program.Main(new[] { "NO_SUCH_DEVICE" }));
            // A widget name fails the same way as an unknown one.
            Assert.Equal(1, Program.Main(new[] { "Widget_SSI" }));
        }
    }
}
