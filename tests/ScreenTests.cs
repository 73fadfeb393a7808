/*
 * Opens each device window through the device's own ShowDialog, inside Screen.Run, with the device
 * connected to a Board built with preset registers or to the FTDI_2232D link. Inside each check,
 * Page selects a tab and returns its widget, Get walks down by control names, and Click, Text and
 * Menu press buttons, read texts and find menu items. Every expected text is traced from a preset
 * register through the device's scaling. Pump runs the message loop until a window's own timer has
 * updated a control. AnswerFileDialog is armed before a menu click that opens a modal file dialog,
 * and types a file name into that dialog once it is showing. Tests that build a Board dispose it
 * with using, and files are removed after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WELRATRA.Tests
{
    /// <summary>
    /// The device windows and their pages and the standalone controls, opened
    /// as the program opens them (the device's own ShowDialog) on a device connected to the board
    /// stand-in or the FTDI stand-in. Each page is found on its tab, its buttons pressed with
    /// PerformClick and its text checked against the stand-in's registers.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// Formats with the current culture's default double formatting, so expected texts for
        /// computed values match without writing their digits by hand.
        /// </summary>
        static string Format(double lValue)
        {
            return string.Format("{0}", lValue);
        }

        // The widget on the tab of this text, its tab selected so that its buttons can be pressed
        static Control Page(Form lForm, string lTab)
        {
            // Only windows of FORM_EMC_DEVICE have tabControl1. First throws if no tab carries
            // this text.
            TabControl lTabs = ((FORM_EMC_DEVICE)lForm).tabControl1;
            TabPage lPage = lTabs.TabPages.Cast<TabPage>().First(p => p.Text == lTab);
            lTabs.SelectedTab = lPage;
            // Assumes each tab holds its widget as its first child.
            return lPage.Controls[0];
        }

        // A control by its names from lRoot down; a direct child first, as names repeat deeper
        static T Get<T>(Control lRoot, params string[] lNames) where T : Control
        {
            // With no names this returns lRoot itself. A name matching nothing yields null, and
            // any further name then throws a NullReferenceException.
            Control lControl = lRoot;
            foreach (string lName in lNames)
            {
                // Example: Text(lPower, "myLoads_0", "textBoxGetV") first finds the phase column,
                // then the box inside it. Each phase's identically named box is reached only
                // through its own column.
                lControl = lControl.Controls[lName] ?? Screen.Find<Control>(lControl, lName);
            }
            return (T)lControl;
        }

        static string Text(Control lRoot, params string[] lNames)
        {
            return Get<Control>(lRoot, lNames).Text;
        }

        static void Click(Control lRoot, params string[] lNames)
        {
            // The cast throws if the named control is not a Button.
            Get<Button>(lRoot, lNames).PerformClick();
        }

        static ToolStripItem Menu(Form lForm, string lName)
        {
            // Takes the first MenuStrip among the window's direct children and searches every menu
            // level by item name. First throws if no item matches.
            return MenuItems(lForm.Controls.OfType<MenuStrip>().First().Items).First(i => i.Name == lName);
        }

        /// <summary>
        /// Depth-first: each item comes before its drop-down children. Items other than
        /// ToolStripMenuItem are yielded but not opened.
        /// </summary>
        static IEnumerable<ToolStripItem> MenuItems(ToolStripItemCollection lItems)
        {
            foreach (ToolStripItem lItem in lItems)
            {
                yield return lItem;
                if (lItem is ToolStripMenuItem)
                {
                    foreach (ToolStripItem lChild in MenuItems(((ToolStripMenuItem)lItem).DropDownItems))
                    {
                        yield return lChild;
                    }
                }
            }
        }

        static string Status(Form lForm)
        {
            // These windows show their connection state as the text of this menu item.
            return Menu(lForm, "statusToolStripMenuItem").Text;
        }

        // Lets the window's own timers run until lDone holds (at most 5 s)
        static void Pump(Func<bool> lDone)
        {
            // A wall-clock deadline. On timeout Pump returns without error, and the assertion
            // after it reports the failure.
            DateTime lEnd = DateTime.Now.AddSeconds(5);
            while (!lDone() && DateTime.Now < lEnd)
            {
                // The check runs inside a tick on the UI thread, so the window's timers fire only
                // when messages are processed here.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Depth-first over every descendant, parents before their children, used to search a file
        /// dialog's control tree.
        /// </summary>
        static IEnumerable<Control> All(Control lRoot)
        {
            foreach (Control lControl in lRoot.Controls)
            {
                yield return lControl;
                foreach (Control lChild in All(lControl))
                {
                    yield return lChild;
                }
            }
        }

        // Answers the next file dialog with lFileName as a user does: types the name, presses
        // Save or Open. Mono's dialog makes thumbnails on a thread that must end before it closes.
        static void AnswerFileDialog(string lFileName)
        {
            // Must be started before the click that opens the dialog, because that click blocks in
            // the dialog's ShowDialog. The tick then runs inside the dialog's own message loop.
            System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer();
            lTimer.Interval = 1500;
            lTimer.Tick += delegate
            {
                // One-shot: stopped and disposed on its first tick.
                lTimer.Stop();
                lTimer.Dispose();
                // The last open form is taken to be the dialog that just opened.
                Form lDialog = Application.OpenForms[Application.OpenForms.Count - 1];
                try
                {
                    // The only editable combo box, with DropDown style, is taken as the file-name
                    // field.
                    All(lDialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = lFileName;
                    All(lDialog).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                }
                catch
                {
                    // If either control is missing the dialog is closed, and the blocked menu
                    // click returns instead of hanging the test.
                    lDialog.Close();
                }
            };
            lTimer.Start();
        }

        static string TempFile(string lName)
        {
            // The process id keeps concurrent test processes from sharing a file. File.Delete
            // removes any leftover file and does not throw if none exists.
            string lPath = Path.Combine(Path.GetTempPath(), string.Format("welratra-screen-{0}-{1}", System.Diagnostics.Process.GetCurrentProcess().Id, lName));
            File.Delete(lPath);
            return lPath;
        }

        [Fact]
        public void EveryDeviceClassOpensItsWindowWithInfoFirstAndItsOwnPages()
        {
            // the classes StartTests does not open; not connected, every page still
            // builds and the status says so
            string lCom = "Power Energies Scale Direct {0} Monitor";
            string lLmu = "SSI Device Scale Config Command Calibration Power Energies Fundamentals MinMax Alarms Monitor";
            Dictionary<Type, string> lWindows = new Dictionary<Type, string>
            {
                { typeof(EMC_DEVICE_CLI), string.Format(lCom, "CLI") },
                { typeof(_6610_OMU), string.Format(lCom, "CLI") },
                { typeof(EMC_DEVICE_SSI), string.Format(lCom, "SSI") },
                { typeof(EMC_DEVICE_SSI_6610), string.Format(lCom, "SSI") },
                { typeof(EMC_DEVICE_SSI_6610_PSU_AP1), string.Format(lCom, "SSI") },
                { typeof(EMC_6610_APJP2BB30), string.Format(lCom, "SSI") },
                { typeof(EMC_DEVICE_TORVAVO_6613_PSU_DC_SDK20), string.Format(lCom, "SSI") },
                { typeof(EMC_DEVICE_SSI_6610_LMU), lLmu },
                { typeof(EMC_DEVICE_SSI_78630_PPM), "SSI Direct Scale Command Power Fundamentals Monitor" },
                // no pages of their own
                { typeof(EMC_DEVICE_SPI), "" },
                { typeof(EMC_DEVICE_SPI_6610), "" },
            };
            foreach (KeyValuePair<Type, string> lWindow in lWindows)
            {
                // Needs a public parameterless constructor. No device is connected, so every page
                // is built against a closed device.
                EMC_DEVICE lDevice = (EMC_DEVICE)Activator.CreateInstance(lWindow.Key);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    string lTabs = string.Join(" ", ((FORM_EMC_DEVICE)lForm).tabControl1.TabPages.Cast<TabPage>().Select(p => p.Text));
                    // For the SPI classes the empty list trims to just "Info".
                    Assert.Equal(("Info " + lWindow.Value).Trim(), lTabs);
                    // The window title is the device's ID.
                    Assert.Equal(lDevice.GetID(), lForm.Text);
                    Assert.Equal("DISCONNECTED", Status(lForm));
                });
            }
        }

        [Fact]
        public void CliWindowSendsCommandsAndItsMenuConnectsAndDisconnects()
        {
            // The false argument selects text mode for the CLI.
            using (Board lBoard = new Board(false, "0x1A=0x1234"))
            {
                EMC_DEVICE_CLI lDevice = new EMC_DEVICE_CLI();
                lDevice.Connect(lBoard.Port);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    // the reply after the echo, up to the prompt
                    Control lCli = Page(lForm, "CLI");
                    Get<TextBox>(lCli, "textBoxCommand").Text = ")1A$";
                    Click(lCli, "buttonSendCommand");
                    // The box shows the echo, the reply line, and the ">" prompt that ends the
                    // reply.
                    Assert.Equal(")1A$\r\n1234\r\n>", Text(lCli, "textBoxInfo"));
                    Get<TextBox>(lCli, "textBoxCommand").Text = ")1B=FF";
                    Click(lCli, "buttonSendCommand");
                    // A write is echoed with no value line. GetRegister32 then confirms that the
                    // CLI's write reached register 0x1B.
                    Assert.Equal(")1B=FF\r\n>", Text(lCli, "textBoxInfo"));
                    uint lValue = 0;
                    Assert.True(lDevice.GetRegister32(0x1B, ref lValue));
                    Assert.Equal(0xFFu, lValue);
                    Get<TextBox>(lCli, "textBoxCommand").Text = "Q";
                    Click(lCli, "buttonSendCommand");
                    // A command the board does not know is answered with "?".
                    Assert.Equal("Q\r\n?\r\n>", Text(lCli, "textBoxInfo"));
                    Click(lCli, "buttonInfo");
                    Assert.StartsWith("I\r\nWELRATRA board stand-in, text mode", Text(lCli, "textBoxInfo"));
                    Assert.EndsWith("\r\n>", Text(lCli, "textBoxInfo"));

                    // the menu against the board, then against a port that is gone
                    string lConnected = "CONNECTED:" + lBoard.Port;
                    Assert.Equal(lConnected, Status(lForm));
                    Menu(lForm, "disconnectToolStripMenuItem").PerformClick();
                    Assert.Equal("DISCONNECTED", Status(lForm));
                    Menu(lForm, "connectToolStripMenuItem").PerformClick();
                    Assert.Equal(lConnected, Status(lForm));
                    Assert.True(lDevice.GetRegister32(0x1A, ref lValue));
                    Assert.Equal(0x1234u, lValue);
                    Menu(lForm, "disconnectToolStripMenuItem").PerformClick();
                    // Disposing the Board while the window is open removes its port, so the menu's
                    // Connect fails and the status stays DISCONNECTED.
                    lBoard.Dispose();
                    Menu(lForm, "connectToolStripMenuItem").PerformClick();
                    Assert.Equal("DISCONNECTED", Status(lForm));
                });
            }

            // the menu through the FTDI stand-in
            EMC_DEVICE_SPI_6610 lSpi = new EMC_DEVICE_SPI_6610();
            Screen.Run(() => lSpi.ShowDialog(), lForm =>
            {
                Assert.Equal("DISCONNECTED", Status(lForm));
                Menu(lForm, "connectToolStripMenuItem").PerformClick();
                Assert.Equal("CONNECTED:FTDI_2232D", Status(lForm));
                Menu(lForm, "disconnectToolStripMenuItem").PerformClick();
                Assert.Equal("DISCONNECTED", Status(lForm));
            });
        }

        [Fact]
        public void LmuReadingPagesShowTheBoardRegistersAndNAWhereThereIsNone()
        {
            // word addresses times 3: VSCALE 393 (0.5), ISCALE 396 (0.25), ESCALE 411 and 414 (2.5),
            // V 129/132, I 186/189, P 225, PF 303, EPP 429
            using (Board lBoard = new Board(true, "393=0x400000", "396=0x200000", "411=0x400000", "414=1",
                "129=460", "132=240", "186=20", "189=8", "225=2", "303=0x200000", "429=4"))
            {
                // Board(true, ...) is the mode the SSI devices use. Each scale register is read as
                // a fraction of 2^23, so 0x400000 gives 0.5 and 0x200000 gives 0.25.
                EMC_DEVICE_SSI_6610_LMU lDevice = new EMC_DEVICE_SSI_6610_LMU();
                lDevice.Connect(lBoard.Port);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    // a column per phase, read as the window opens; Update All reads again
                    Control lPower = Page(lForm, "Power");
                    // Volts are 460 × 0.5 = 230, and amps on the next line are 20 × 0.25 = 5.
                    Assert.Equal("230", Text(lPower, "myLoads_0", "textBoxGetV"));
                    Assert.Equal("5", Text(lPower, "myLoads_0", "textBoxGetI"));
                    // Power is raw × VSCALE × ISCALE × 2^23, so 2 × 1048576. PF 0x200000 reads as
                    // 0.5.
                    Assert.Equal(Format(2 * 0.5 * 0.25 * 8388608.0), Text(lPower, "myLoads_0", "textBoxGetP"));
                    Assert.Equal("0.5", Text(lPower, "myLoads_0", "textBoxGetPF"));
                    // Phase B gives 240 × 0.5 = 120 volts and 8 × 0.25 = 2 amps.
                    Assert.Equal("120", Text(lPower, "myLoads_1", "textBoxGetV"));
                    Assert.Equal("2", Text(lPower, "myLoads_1", "textBoxGetI"));
                    // phase C has no current register, and the LMU no phase angle
                    Assert.Equal("NA", Text(lPower, "myLoads_2", "textBoxGetI"));
                    Assert.Equal("NA", Text(lPower, "myLoads_0", "textBoxGetPH"));
                    // 480 × 0.5 shows as 240 only after Measure reads the registers again.
                    Assert.True(lDevice.SetRegister(129, 480u));
                    Click(lPower, "buttonMeasure");
                    Assert.Equal("240", Text(lPower, "myLoads_0", "textBoxGetV"));

                    // EPP of phase A only; the LMU cannot clear its accumulators
                    double lESCALE = (2 * 1 + 0x400000 / 8388608.0) * 0x400000 * 0x200000 / (4000.0 * 3600.0);
                    Control lEnergies = Page(lForm, "Energies");
                    Assert.Equal(Format(4 * lESCALE), Text(lEnergies, "groupBoxMeasurement0", "textBoxGetEPP"));
                    Assert.Equal("0", Text(lEnergies, "groupBoxMeasurement0", "textBoxGetEPN"));
                    Assert.Equal("NA", Text(lEnergies, "groupBoxMeasurement0", "textBoxGetEV"));
                    Assert.Equal("NA", Text(lEnergies, "groupBoxMeasurement2", "textBoxGetEPP"));
                    Click(lEnergies, "buttonClear");
                    Assert.Equal("FAIL", Text(lEnergies, "textBoxResponse"));

                    // the LMU keeps no fundamentals and no min/max
                    Assert.Equal("NA", Text(Page(lForm, "Fundamentals"), "groupBoxMeasurement0", "textBoxGetFV"));
                    Control lMinMax = Page(lForm, "MinMax");
                    Assert.Equal("NA", Text(lMinMax, "groupBoxMeasurement0", "textBoxGetMaxV"));
                    Click(lMinMax, "buttonStart");
                    Assert.Equal("FAIL", Text(lMinMax, "textBoxResponse"));

                    // scales from the board, fixed ones from the class
                    Control lScale = Page(lForm, "Scale");
                    Click(lScale, "buttonGetAll");
                    // The scales are printed with the #.####E+0 format: 0.5 as 5E-1, and the power
                    // scale 1048576 as 1.0486E+6.
                    Assert.Equal("5E-1", Text(lScale, "textBoxGetV"));
                    Assert.Equal("2.5E-1", Text(lScale, "textBoxGetI"));
                    Assert.Equal("1.0486E+6", Text(lScale, "textBoxGetP"));
                    Assert.Equal(string.Format("{0:#.####E+0}", lESCALE), Text(lScale, "textBoxGetE"));
                    // The line-frequency scale does not come from the board. It is the 1/65536
                    // this class always uses.
                    Assert.Equal("1.5259E-5", Text(lScale, "textBoxGetLF"));
                    // 0x800000 is 2^23, a VSCALE of 1, shown as 1E+0 once Get V reads it again.
                    Assert.True(lDevice.SetRegister(393, 0x800000u));
                    Click(lScale, "buttonGetV");
                    Assert.Equal("1E+0", Text(lScale, "textBoxGetV"));
                });
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void LmuDeviceCommandAndMonitorPagesTalkToTheBoard()
        {
            // the firmware date 0x5C31 in register 3; VSCALE (393) and phase A's V (129)
            using (Board lBoard = new Board(true, "3=0x5C31", "393=0x400000", "129=460"))
            {
                EMC_DEVICE_SSI_6610_LMU lDevice = new EMC_DEVICE_SSI_6610_LMU();
                lDevice.Connect(lBoard.Port);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    Control lDevicePage = Page(lForm, "Device");
                    // The released text is built from register 3's preset.
                    Assert.Equal("6610+LMU Released 12,31,2005", Text(lDevicePage, "textBoxInfo"));
                    Assert.Equal("CONNECTED:" + lBoard.Port, Text(lDevicePage, "textBoxStatus"));

                    // one reading's frames, in hex, once the page's timer has run
                    Control lMonitor = Page(lForm, "Monitor");
                    // Cleared first so that the box holds only the frames of the next read.
                    Click(lMonitor, "buttonClear");
                    Assert.Equal("", Text(lMonitor, "textBoxMonitor"));
                    // A single VSCALE read from the Scale page. The Monitor page shows its request
                    // and reply in hex only after its timer runs, hence the Pump.
                    Click(Page(lForm, "Scale"), "buttonGetV");
                    Pump(() => Text(lMonitor, "textBoxMonitor").Contains("RX:"));
                    Assert.Equal("\r\nTX:0xAA 07 A3 89 01 E3 3F \r\nRX:0xAA 06 00 00 40 10 ", Text(lMonitor, "textBoxMonitor"));

                    // each command lands in register 0; a saved calibration outlives a restart
                    uint lValue = 0;
                    Control lCommand = Page(lForm, "Command");
                    // Holds 480 at the time of the save. 500 is written after it, so a Run Code
                    // that brings back 480 shows the saved value was reloaded.
                    Assert.True(lDevice.SetRegister(129, 480u));
                    Click(lCommand, "buttonSaveCalibration");
                    Assert.Equal("PASS: Save Calibration", Text(lCommand, "textBoxResponse"));
                    Assert.True(lDevice.GetRegister(0, ref lValue));
                    // Each command button leaves its own word in register 0, and that word is read
                    // back after each press.
                    Assert.Equal(0xAC0200u, lValue);
                    Assert.True(lDevice.SetRegister(129, 500u));
                    Click(lCommand, "buttonRunCode");
                    Assert.Equal("PASS: Run Code", Text(lCommand, "textBoxResponse"));
                    Assert.True(lDevice.GetRegister(129, ref lValue));
                    Assert.Equal(480u, lValue);
                    Click(lCommand, "buttonEraseCalibration0");
                    Assert.Equal("PASS: Erase Calibration Page 0", Text(lCommand, "textBoxResponse"));
                    Assert.True(lDevice.GetRegister(0, ref lValue));
                    Assert.Equal(0xAC0000u, lValue);
                    Click(lCommand, "buttonEraseCalibration1");
                    Assert.True(lDevice.GetRegister(0, ref lValue));
                    Assert.Equal(0xAC0100u, lValue);
                    Click(lCommand, "buttonFlashWrite");
                    Assert.Equal("PASS: Flash Write", Text(lCommand, "textBoxResponse"));
                    Assert.True(lDevice.GetRegister(0, ref lValue));
                    Assert.Equal(0xAC0700u, lValue);

                    // without the board both pages say so
                    lDevice.Disconnect();
                    Assert.Equal("DISCONNECTED", Status(lForm));
                    Click(lCommand, "buttonSaveCalibration");
                    Assert.Equal("FAIL: Save Calibration", Text(lCommand, "textBoxResponse"));
                    // Page is fetched again so that the Device tab is selected before Refresh is
                    // pressed.
                    lDevicePage = Page(lForm, "Device");
                    Click(lDevicePage, "buttonRefresh");
                    Assert.Equal("Device not Connected", Text(lDevicePage, "textBoxInfo"));
                    Assert.Equal("DISCONNECTED", Text(lDevicePage, "textBoxStatus"));
                });
            }
        }

        [Fact]
        public void PpmFundamentalsPageShowsItsRegistersRaw()
        {
            // FV 162, HV 171, FI 249 of the first measurement; the fourth has none
            using (Board lBoard = new Board(true, "162=0x1234", "171=5", "249=0x10"))
            {
                EMC_DEVICE_SSI_78630_PPM lDevice = new EMC_DEVICE_SSI_78630_PPM();
                lDevice.Connect(lBoard.Port);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    Control lPage = Page(lForm, "Fundamentals");
                    // The Fundamentals page shows raw words in decimal: 0x1234 is 4660, 0x10 is
                    // 16, and 0x100 after the write is 256.
                    Assert.Equal("4660", Text(lPage, "groupBoxMeasurement0", "textBoxGetFV"));
                    Assert.Equal("16", Text(lPage, "groupBoxMeasurement0", "textBoxGetFI"));
                    Assert.Equal("5", Text(lPage, "groupBoxMeasurement0", "textBoxGetHV"));
                    // The PPM has no HS register, and the fourth measurement has none of these
                    // registers, so both show NA.
                    Assert.Equal("NA", Text(lPage, "groupBoxMeasurement0", "textBoxGetHS"));
                    Assert.Equal("NA", Text(lPage, "groupBoxMeasurement3", "textBoxGetFV"));
                    Assert.True(lDevice.SetRegister(162, 0x100u));
                    Click(lPage, "buttonMeasure");
                    Assert.Equal("256", Text(lPage, "groupBoxMeasurement0", "textBoxGetFV"));
                });
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void SsiAndDirectPagesSelectTheBoardAndReadAndWriteItsRegisters()
        {
            // a board at address 2, selected until another address is
            using (Board lBoard = new Board(true, "--address", "2", "0x10=0x123456"))
            {
                EMC_DEVICE_SSI_6610 lDevice = new EMC_DEVICE_SSI_6610();
                lDevice.Connect(lBoard.Port);
                // a silent board ends each read after this many ms
                lDevice.response_delay_max = 200;
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    Control lDirect = Page(lForm, "Direct");
                    // Hex boxes take digits without a 0x prefix.
                    Get<TextBox>(lDirect, "hextBoxAddress").Text = "10";
                    Click(lDirect, "buttonGet");
                    Assert.Equal("123456", Text(lDirect, "hextBoxValue"));
                    Assert.Equal("PASS: Register 0x10 read", Text(lDirect, "textBoxResponse"));
                    Get<TextBox>(lDirect, "hextBoxAddress").Text = "20";
                    Get<TextBox>(lDirect, "hextBoxValue").Text = "ABCDEF";
                    Click(lDirect, "buttonSet");
                    Assert.Equal("PASS: Register 0x20 written", Text(lDirect, "textBoxResponse"));
                    uint lValue = 0;
                    Assert.True(lDevice.GetRegister24(0x20, ref lValue));
                    Assert.Equal(0xABCDEFu, lValue);
                    // "GG" is not hex. The format error is reported and nothing is written.
                    Get<TextBox>(lDirect, "hextBoxValue").Text = "GG";
                    Click(lDirect, "buttonSet");
                    Assert.Equal("Input Data Format Error", Text(lDirect, "textBoxResponse"));

                    // a bad address, an absent target, then the scan finds address 2
                    Control lSsi = Page(lForm, "SSI");
                    Get<TextBox>(lSsi, "hextBoxSetDeviceAddress").Text = "ZZ";
                    Click(lSsi, "buttonSetTarget");
                    Assert.Equal("Input Data Format Error", Text(lSsi, "textBoxResponse"));
                    Get<TextBox>(lSsi, "hextBoxSetDeviceAddress").Text = "01";
                    // After a failed select of 0x01 the board at 2 no longer answers, as the read
                    // at 1059 shows.
                    Click(lSsi, "buttonSetTarget");
                    Assert.Equal("FAIL: Device 0x01 not found", Text(lSsi, "textBoxResponse"));
                    lDirect = Page(lForm, "Direct");
                    Get<TextBox>(lDirect, "hextBoxAddress").Text = "10";
                    Click(lDirect, "buttonGet");
                    Assert.Equal("FAIL: Register 0x10 not read", Text(lDirect, "textBoxResponse"));
                    lSsi = Page(lForm, "SSI");
                    // The scan finds the board and stores its address in device_address.
                    Click(lSsi, "buttonScan");
                    Assert.Equal("PASS: Device 0x02 selected", Text(lSsi, "textBoxResponse"));
                    Assert.Equal(2, lDevice.device_address);
                    Assert.True(lDevice.GetRegister24(0x10, ref lValue));
                    Click(lSsi, "buttonReleaseTarget");
                    Assert.Equal("PASS: Device De-Selected", Text(lSsi, "textBoxResponse"));
                    // Released, so the board stops answering register reads.
                    Assert.False(lDevice.GetRegister24(0x10, ref lValue));

                    // a page with no device fails its release and finds nothing in a scan
                    Widget_SSI lNone = new Widget_SSI();
                    // Added to the window so its buttons are visible and enabled, which
                    // PerformClick needs.
                    lForm.Controls.Add(lNone);
                    Click(lNone, "buttonReleaseTarget");
                    Assert.Equal("FAIL", Text(lNone, "textBoxResponse"));
                    Click(lNone, "buttonScan");
                    Assert.Equal("No Device Selected", Text(lNone, "textBoxResponse"));
                });
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void SagAlarmsPageMirrorsTheAlarmRegistersAsCheckBoxes()
        {
            // STATUS 78 (bits 0, 2, 23), MASK7 15 (bits 1, 8)
            using (Board lBoard = new Board(true, "78=0x800005", "15=0x102"))
            {
                EMC_DEVICE_SSI_6610_SAG lDevice = new EMC_DEVICE_SSI_6610_SAG();
                lDevice.Connect(lBoard.Port);
                Screen.Run(() => lDevice.ShowDialog(), lForm =>
                {
                    Control lAlarms = Page(lForm, "Alarms");
                    Click(lAlarms, "buttonGetSTATUS");
                    // 0x800005 sets bits 0, 2 and 23 of STATUS. A ticked bit is also coloured red.
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxSTATUS0").Checked);
                    Assert.Equal(Color.Red, Get<CheckBox>(lAlarms, "checkBoxSTATUS0").BackColor);
                    Assert.False(Get<CheckBox>(lAlarms, "checkBoxSTATUS1").Checked);
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxSTATUS2").Checked);
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxSTATUS23").Checked);
                    // STATUS is read-only
                    Assert.Null(Screen.Find<Button>(lAlarms, "buttonSetSTATUS"));

                    Click(lAlarms, "buttonGetMASK7");
                    // 0x102 sets bits 1 and 8 of MASK7.
                    Assert.False(Get<CheckBox>(lAlarms, "checkBoxMASK7_0").Checked);
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxMASK7_1").Checked);
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxMASK7_8").Checked);

                    // STICKY starts with bits 0 to 2 ticked; a set writes the ticked bits
                    uint lValue = 0;
                    Click(lAlarms, "buttonSetSTICKY");
                    Assert.True(lDevice.GetRegister(21, ref lValue));
                    // Written with no ticks changed, so 7 is bits 0 to 2 of the starting state.
                    Assert.Equal(7u, lValue);
                    Get<CheckBox>(lAlarms, "checkBoxMASK0_4").Checked = true;
                    Click(lAlarms, "buttonSetMASK0");
                    Assert.True(lDevice.GetRegister(6, ref lValue));
                    // Exactly 0x10: the other MASK0 boxes start unticked, and ticking bit 4 is the
                    // only change.
                    Assert.Equal(0x10u, lValue);
                    Assert.True(Get<CheckBox>(lAlarms, "checkBoxMASK0_4").Checked);

                    // the SAG's own register pages are direct register pages
                    Control lSagCnt = Page(lForm, "SagCnt");
                    // 0x4E is 78, the STATUS register preset to 0x800005.
                    Get<TextBox>(lSagCnt, "hextBoxAddress").Text = "4E";
                    Click(lSagCnt, "buttonGet");
                    Assert.Equal("800005", Text(lSagCnt, "hextBoxValue"));
                });
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void Maxq3103WindowConnectsReadsWritesLogsAndRunsAScript()
        {
            // on the FTDI stand-in (its chip memory is shared: every register read is
            // written here first)
            string lLog = TempFile("maxq3103.log");
            string lScript = TempFile("maxq3103-script.cs");
            MAXQ3103_V2_22 lChip = new MAXQ3103_V2_22();
            Screen.Run(() => lChip.ShowDialog(), lForm =>
            {
                // This window's title is the class's default ID.
                Assert.Equal("myMAXQ3103_V2_22", lForm.Text);
                Assert.Equal("DISCONNECTED", Status(lForm));
                Click(lForm, "buttonUpdate");
                // Without a connection the readings show "Error".
                Assert.Equal("Error", Text(lForm, "textBoxReading0"));
                Menu(lForm, "connectToolStripMenuItem").PerformClick();
                // This device's status names no port.
                Assert.Equal("CONNECTED", Status(lForm));

                // Armed first, because the menu click below blocks until the save dialog closes.
                // The log then records this window's calls.
                AnswerFileDialog(lLog);
                Menu(lForm, "openOutputFileToolStripMenuItem").PerformClick();
                // V 1472000 / 6400, I 1280000 and 2560000 / 256000, P and Q negated over 128000
                Get<TextBox>(lForm, "hextBoxAddress").Text = "3A4";
                Get<TextBox>(lForm, "hextBoxValue").Text = "167600";
                Click(lForm, "buttonSet");
                Assert.Equal("PASS: Register 0x3A4 written", Text(lForm, "textBoxResponse"));
                Assert.True(lChip.SetRegister(0x39C, 1280000));
                Assert.True(lChip.SetRegister(0x394, 2560000));
                Assert.True(lChip.SetRegister(0x3B0, 0xFFFF0000));
                // Signed, 0xFFFFFF00 is -256. Negated and divided by 128000 it gives the Q reading
                // 0.002, and P gives 65536 / 128000 = 0.512.
                Assert.True(lChip.SetRegister(0x3B4, 0xFFFFFF00));
                // S is 256000 / 128000 = 2. PF 50000 × 1e-5 is compared through Format, which
                // computes the expected text the same way.
                Assert.True(lChip.SetRegister(0x3B8, 256000));
                Assert.True(lChip.SetRegister(0x3BC, 50000));
                Click(lForm, "buttonUpdate");
                Assert.Equal("230", Text(lForm, "textBoxReading0"));
                Assert.Equal("5", Text(lForm, "textBoxReading1"));
                Assert.Equal("10", Text(lForm, "textBoxReading2"));
                Assert.Equal("0.512", Text(lForm, "textBoxReading3"));
                Assert.Equal(Format(256 / 128000.0), Text(lForm, "textBoxReading4"));
                Assert.Equal("2", Text(lForm, "textBoxReading5"));
                Assert.Equal(Format(50000 * 0.00001), Text(lForm, "textBoxReading6"));
                Get<TextBox>(lForm, "hextBoxAddress").Text = "39C";
                Click(lForm, "buttonGet");
                // 1280000 is 0x138800, shown padded to eight hex digits.
                Assert.Equal("00138800", Text(lForm, "hextBoxValue"));
                Assert.Equal("PASS: Register 0x39C read", Text(lForm, "textBoxResponse"));
                Get<TextBox>(lForm, "hextBoxAddress").Text = "XYZ";
                Click(lForm, "buttonGet");
                Assert.Equal("Input Data Format Error", Text(lForm, "textBoxResponse"));
                Menu(lForm, "closeOutputFileToolStripMenuItem").PerformClick();
                // Readable only after Close Output File. Update's readings are logged as well,
                // which is where the GetV line comes from.
                string lLogged = File.ReadAllText(lLog);
                Assert.Contains("myMAXQ3103_V2_22.SetRegister(0x3A4/*932*/,\t0x00167600/*1472000*/);\n", lLogged);
                Assert.Contains("myMAXQ3103_V2_22.GetV();\n", lLogged);
                Assert.Contains("{ uint data = 0x00138800/*1280000*/; myMAXQ3103_V2_22.GetRegister(0x39C/*924*/,\tref data); }\n", lLogged);

                // a write recorded as a script, undone, then done again by running the script
                AnswerFileDialog(lScript);
                Menu(lForm, "openScriptFileToolStripMenuItem").PerformClick();
                Get<TextBox>(lForm, "hextBoxAddress").Text = "123";
                Get<TextBox>(lForm, "hextBoxValue").Text = "DEADBEEF";
                Click(lForm, "buttonSet");
                Menu(lForm, "closeScriptFileToolStripMenuItem").PerformClick();
                // Undoes the recorded DEADBEEF write after the script is closed, so the write is
                // not recorded. The run below must bring it back.
                Assert.True(lChip.SetRegister(0x123, 0));
                AnswerFileDialog(lScript);
                Menu(lForm, "runScriptToolStripMenuItem").PerformClick();
                uint lValue = 0;
                Assert.True(lChip.GetRegister(0x123, ref lValue));
                Assert.Equal(0xDEADBEEFu, lValue);
                // a log is no script: the run says why it failed
                AnswerFileDialog(lLog);
                Menu(lForm, "runScriptToolStripMenuItem").PerformClick();
                Assert.StartsWith("FAIL: ", Text(lForm, "textBoxResponse"));

                Menu(lForm, "disconnectToolStripMenuItem").PerformClick();
                Assert.Equal("DISCONNECTED", Status(lForm));
                Get<TextBox>(lForm, "hextBoxAddress").Text = "39C";
                Click(lForm, "buttonGet");
                // With the port closed, Get shows the read's own error text.
                Assert.Equal("FAIL: No Data Recieved: Expected 1 byte", Text(lForm, "textBoxResponse"));
            });
            // Deleted only after the window has closed. TempFile already removed any old copies
            // before the test.
            File.Delete(lLog);
            File.Delete(lScript);
        }

        [Fact]
        public void MetrologyAndPduControlsShowTheLmuReadingsPerPhase()
        {
            // as the example hosts them: VSCALE 0.5, ISCALE 0.25, V 129/132, I 186, LF 327
            using (Board lBoard = new Board(true, "393=0x400000", "396=0x200000", "129=460", "132=240",
                "186=20", "327=0x3C0000"))
            {
                EMC_DEVICE_SSI_6610_LMU lDevice = new EMC_DEVICE_SSI_6610_LMU();
                lDevice.Connect(lBoard.Port);
                using (Form lHost = new Form())
                {
                    Widget_Metrology lMetrology = new Widget_Metrology(lDevice);
                    Widget_PDU lPDU = new Widget_PDU(lDevice);
                    // Places the PDU below the metrology widget so that both can be seen in the
                    // host form.
                    lPDU.Location = new Point(0, lMetrology.Height);
                    lHost.Controls.Add(lMetrology);
                    lHost.Controls.Add(lPDU);
                    Screen.Run(() => lHost.ShowDialog(), lForm =>
                    {
                        // phases 0 to 2; no phase angle on the LMU, so its button is off
                        Assert.Equal(2m, Get<NumericUpDown>(lMetrology, "numericUpDownPhase").Maximum);
                        Assert.False(Get<Button>(lMetrology, "buttonGetPH").Enabled);
                        Click(lMetrology, "buttonGetAll");
                        Assert.Equal("230", Text(lMetrology, "textBoxGetV"));
                        Assert.Equal("5", Text(lMetrology, "textBoxGetI"));
                        // 0x3C0000 / 65536 = 60, with volts 460 × 0.5 = 230 and amps 20 × 0.25 =
                        // 5.
                        Assert.Equal("60", Text(lMetrology, "textBoxGetLF"));
                        Get<NumericUpDown>(lMetrology, "numericUpDownPhase").Value = 1;
                        Click(lMetrology, "buttonGetV");
                        // Phase 1's V register 132 holds 240, which at a VSCALE of 0.5 gives 120.
                        Assert.Equal("120", Text(lMetrology, "textBoxGetV"));
                        // with no device no reading can be asked for
                        Widget_Metrology lNone = new Widget_Metrology(null);
                        lForm.Controls.Add(lNone);
                        // Built with a null device, the widget disables its read buttons.
                        Assert.False(Get<Button>(lNone, "buttonGetV").Enabled);
                        Assert.False(Get<Button>(lNone, "buttonGetAll").Enabled);

                        // a column per phase, filled by the monitor's timer
                        lPDU.StartMonitor();
                        // Waits until the monitor's timer has filled phase 0's voltage box, at
                        // most 5 s.
                        Pump(() => Text(lPDU, "groupBoxPH0", "groupBoxVR", "textBoxVR") != "");
                        lPDU.StopMonitor();
                        Assert.Equal("230 Volts", Text(lPDU, "groupBoxPH0", "groupBoxVR", "textBoxVR"));
                        Assert.Equal("5 Amps", Text(lPDU, "groupBoxPH0", "groupBoxIR", "textBoxIR"));
                        Assert.Equal("120 Volts", Text(lPDU, "groupBoxPH1", "groupBoxVR", "textBoxVR"));
                        // Phase C has no current register here, yet the PDU shows "0 Amps" where
                        // the LMU's Power page shows NA.
                        Assert.Equal("0 Amps", Text(lPDU, "groupBoxPH2", "groupBoxIR", "textBoxIR"));
                        // the LMU has no relays: each reads off and refuses a switch
                        Assert.Equal("Relay OFF", Text(lPDU, "groupBoxPH1", "widget_Relay1", "textBoxRelay"));
                        Click(lPDU, "groupBoxPH1", "widget_Relay1", "buttonOn");
                        Assert.Equal("FAIL", Text(lPDU, "groupBoxPH1", "widget_Relay1", "textBoxRelay"));
                    });
                }
                lDevice.Disconnect();
            }
        }

        /// <summary>
        /// A CLI board whose port fails each write, the one way a device records an exception.
        /// </summary>
        class FailingPortCli : EMC_DEVICE_CLI
        {
            /// <summary>
            /// Every write throws. SendCommand catches the exception, returns false and records it
            /// as the device's last error.
            /// </summary>
            public override bool Write(byte[] cmd, int cmd_len)
            {
                throw new IOException("port gone");
            }
        }

        [Fact]
        public void ErrorControlShowsTheLastFailedCall()
        {
            // Only a real port to open is needed. No write reaches it, so no registers are preset.
            using (Board lBoard = new Board(false))
            {
                FailingPortCli lDevice = new FailingPortCli();
                lDevice.Connect(lBoard.Port);
                using (Form lHost = new Form())
                {
                    Widget_Error lError = new Widget_Error(lDevice);
                    lHost.Controls.Add(lError);
                    Screen.Run(() => lHost.ShowDialog(), lForm =>
                    {
                        Assert.Equal("No Error", Text(lError, "textBoxErrorText"));
                        Assert.Equal("", Text(lError, "textBoxErrorExc"));

                        Assert.False(lDevice.SendCommand(new byte[] { 0x49, 0x0D }, 2));
                        Click(lError, "buttonUpdate");
                        // The error text is the failing call's name, "Exception:" and the
                        // exception's message.
                        Assert.Equal("SendCommandException:port gone", Text(lError, "textBoxErrorText"));
                        // The picker shows GetErrorTime, compared to the second through the
                        // sortable "s" format.
                        Assert.Equal(lDevice.GetErrorTime().ToString("s"), Get<DateTimePicker>(lError, "dateTimePicker1").Value.ToString("s"));
                        string lException = Text(lError, "textBoxErrorExc");
                        Assert.StartsWith("SOURCE: ", lException);
                        Assert.Contains("\r\nMESSAGE: port gone\r\n", lException);
                        Assert.Contains("STACK: ", lException);

                        // a failure without an exception clears the last one shown
                        lDevice.Disconnect();
                        // On a closed device GetResponse returns "" and records its name followed
                        // by "Device Not Open".
                        Assert.Equal("", lDevice.GetResponse());
                        Click(lError, "buttonUpdate");
                        Assert.Equal("GetResponseDevice Not Open", Text(lError, "textBoxErrorText"));
                        Assert.Equal("", Text(lError, "textBoxErrorExc"));
                    });
                }
            }
        }
    }
}
