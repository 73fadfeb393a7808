/*
 * Exercises the text-mode CLI, the OMU and the COM layer against a simulated board reached through
 * a serial port name. One shared SerialTextBoard fixture supplies preset registers, and each test
 * connects its own device object, touches only its own registers and mostly disconnects in a
 * finally block so the port is free again. Tests that change board-wide state, such as
 * auto-reporting or SSI framing, build a private Board instead. Many checks read the connection
 * monitor, which logs each exchange as TX and RX lines and is drained by the read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace WELRATRA.Tests
{
    /// <summary>
    /// The board stand-in in text mode, shared by the CLI, OMU and COM tests; each test uses its own
    /// registers. The OMU's map: V 0x21/0x20, I 0x22, P 0x23, S 0x24, Q 0x25, T 0x10.
    /// </summary>
    public sealed class SerialTextBoard : IDisposable
    {
        /// <summary>
        /// The false first argument selects text mode; the SSI test passes true. Each string
        /// presets one register as address=value. The ']' prefix presets CE register 5 rather than
        /// CPU register 5, which is why GetCE(5) reads 0x1234 while GetRegister32(5) reads 0.
        /// </summary>
        public readonly Board Board = new Board(false, "0x1A=0x10", "0x2B=0xFFFFFFFE", "]5=0x1234",
            "0x21=230", "0x20=231", "0x22=5", "0x23=1150", "0x24=1151", "0x25=20", "0x10=3",
            "0x27C=8000", "0x27D=1000");

        public void Dispose()
        {
            // xUnit disposes the fixture once, after every test in the class has run.
            Board.Dispose();
        }
    }

    /// <summary>
    /// A CLI board whose replies never reach the prompt, as while it streams reports.
    /// </summary>
    class StreamingCli : EMC_DEVICE_CLI
    {
        /// <summary>
        /// Always 'x', so a reply never ends in the '&gt;' prompt the CLI waits for.
        /// </summary>
        public override int ReadChar()
        {
            return 'x';
        }
    }

    public class SerialTextTests : IClassFixture<SerialTextBoard>
    {
        /// <summary>
        /// Port name of the shared fixture board, reused by every test that does not build its own
        /// board.
        /// </summary>
        readonly string myPort;

        public SerialTextTests(SerialTextBoard lBoard)
        {
            myPort = lBoard.Board.Port;
        }

        [Fact]
        public void CliReadsAndWritesRegistersInHexAndDecimal()
        {
            EMC_DEVICE_CLI lCli = new EMC_DEVICE_CLI();
            lCli.Connect(myPort);
            try
            {
                uint lData = 0;
                double lValue = 0;
                Assert.True(lCli.GetRegister32(0x1A, ref lData));
                Assert.Equal(0x10u, lData);
                Assert.True(lCli.GetRegister32(0x2B, ref lData));
                Assert.Equal(0xFFFFFFFEu, lData);
                // 0x30 is not preset, so the write cannot disturb values other tests expect.
                Assert.True(lCli.SetRegister32(0x30, 0xABCDEF));
                Assert.True(lCli.GetRegister32(0x30, ref lData));
                Assert.Equal(0xABCDEFu, lData);

                // decimal reads are signed; writes round to three decimals and keep their sign
                Assert.True(lCli.GetRegister(0x2B, ref lValue));
                // 0xFFFFFFFE read as a signed 32-bit value is -2.
                Assert.Equal(-2.0, lValue);
                Assert.True(lCli.SetRegister(0x31, 1.23456));
                Assert.True(lCli.GetRegister(0x31, ref lValue));
                // 1.23456 rounded to three decimals gives 1.235.
                Assert.Equal(1.235, lValue);
                Assert.True(lCli.SetRegister(0x32, -2.5));
                Assert.True(lCli.GetRegister(0x32, ref lValue));
                Assert.Equal(-2.5, lValue);
                // The raw hex read of the same register gives 1, so decimal and hex views of one
                // register differ.
                Assert.True(lCli.GetRegister32(0x31, ref lData));
                Assert.Equal(1u, lData);

                // the board's decimal point stays a point under a comma locale
                Board.UnderCommaLocale(() =>
                {
                    // Runs the lambda under a culture whose decimal separator is a comma, so a
                    // formatter that follows the culture would send "1,5".
                    Assert.True(lCli.SetRegister(0x33, 1.5));
                    Assert.True(lCli.GetRegister(0x33, ref lValue));
                    Assert.Equal(1.5, lValue);
                });
            }
            finally
            {
                lCli.Disconnect();
            }
        }

        [Fact]
        public void CliReadsAndWritesCeRegistersApartFromTheCpuRegisters()
        {
            EMC_DEVICE_CLI lCli = new EMC_DEVICE_CLI();
            lCli.Connect(myPort);
            try
            {
                uint lData = 0;
                int lSigned = 0;
                double lValue = 0;
                Assert.True(lCli.GetCE(5, ref lData));
                Assert.Equal(0x1234u, lData);
                // CPU register 5 is unset and reads 0, showing the CE and CPU address spaces are
                // separate.
                Assert.True(lCli.GetRegister32(5, ref lData));
                Assert.Equal(0u, lData);
                Assert.True(lCli.SetCE(6, 0xCAFEu));
                Assert.True(lCli.GetCE(6, ref lData));
                Assert.Equal(0xCAFEu, lData);
                // SetCE and GetCE have uint, int and double overloads; -1 goes through the int
                // pair and comes back signed.
                Assert.True(lCli.SetCE(7, -1));
                Assert.True(lCli.GetCE(7, ref lSigned));
                Assert.Equal(-1, lSigned);
                Assert.True(lCli.SetCE(8, 1.5));
                Assert.True(lCli.GetCE(8, ref lValue));
                Assert.Equal(1.5, lValue);
                // a negative value goes out with its own sign alone
                lCli.ClearConnectionMonitor();
                Assert.True(lCli.SetCE(9, -2.5));
                Assert.Contains("TX:]9=-2.5\r", lCli.ReadExistingMonitor());
            }
            finally
            {
                lCli.Disconnect();
            }
        }

        [Fact]
        public void CliSaveFlashParametersStopsTheEngineSavesBothAreasAndRestartsIt()
        {
            EMC_DEVICE_CLI lCli = new EMC_DEVICE_CLI();
            lCli.Connect(myPort);
            try
            {
                lCli.ClearConnectionMonitor();
                Assert.True(lCli.SaveFlashParameters());
                // Splitting on '\n' and trimming drops the '\r', and keeping only TX lines ignores
                // echoes and prompts.
                string[] lSent = lCli.ReadExistingMonitor().Split('\n').Select(l => l.Trim())
                    .Where(l => l.StartsWith("TX:")).ToArray();
                // The order is checked too: CE0 first, both save commands, then CE1.
                Assert.Equal(new[] { "TX:CE0", "TX:]U", "TX:)U", "TX:CE1" }, lSent);
            }
            finally
            {
                lCli.Disconnect();
            }
            // replies that never reach the prompt are no success
            StreamingCli lStreaming = new StreamingCli();
            lStreaming.Connect(myPort);
            try
            {
                Assert.False(lStreaming.SaveFlashParameters());
            }
            finally
            {
                lStreaming.Disconnect();
            }
        }

        [Fact]
        public void CliGettersReadTheOmuMapInDecimal()
        {
            // the OMU is a CLI board; its getters are the CLI's
            _6610_OMU lOmu = new _6610_OMU();
            lOmu.Connect(myPort);
            try
            {
                // 0x26 is not preset, so it is written first for the first PF read.
                Assert.True(lOmu.SetRegister(0x26, 0.95));
                Assert.Equal(230.0, lOmu.GetV(0));
                // Phase 0 maps to 0x21 and phase 3 to 0x20 in the OMU's map.
                Assert.Equal(231.0, lOmu.GetV(3));
                Assert.Equal(5.0, lOmu.GetI(0));
                Assert.Equal(1150.0, lOmu.GetP(0));
                Assert.Equal(1151.0, lOmu.GetS(0));
                Assert.Equal(20.0, lOmu.GetQ(0));
                Assert.Equal(0.95, lOmu.GetPF(0));
                // the third PF is register 0x16, not T's 0x10
                Assert.True(lOmu.SetRegister(0x16, 0.9));
                Assert.Equal(0.9, lOmu.GetPF(2));
                // T is held as an offset from 22
                Assert.Equal(25.0, lOmu.GetT());

                // an unmapped quantity reads 0; a phase past the tables throws after the retries
                Assert.Equal(0.0, lOmu.GetCF(0));
                // Phase 4 is inside the tables but unmapped for V, so it reads 0 instead of
                // throwing.
                Assert.Equal(0.0, lOmu.GetV(4));
                Assert.Throws<IndexOutOfRangeException>(() => lOmu.GetV(16));
            }
            finally
            {
                lOmu.Disconnect();
            }
        }

        [Fact]
        public void OmuReadsRegistersAndMeasuresTime()
        {
            _6610_OMU lOmu = new _6610_OMU();
            lOmu.Connect(myPort);
            try
            {
                uint lData = 0;
                // The uint overload of GetRegister reads the preset 8000 and 1000 used by GetT
                // below.
                Assert.True(lOmu.GetRegister(0x27C, ref lData));
                Assert.Equal(8000u, lData);
                Assert.True(lOmu.GetRegister(0x27D, ref lData));
                Assert.Equal(1000u, lData);

                // T = 2048 * M / (NMAX / 8 + M), after the limits are set and the command is done
                uint lNMAX = 0;
                uint lM = 0;
                // NMAX = 8000 and M = 1000 give 2048 * 1000 / (1000 + 1000) = 1024.
                Assert.Equal(1024.0, lOmu.GetT(ref lNMAX, ref lM));
                Assert.Equal(8000u, lNMAX);
                Assert.Equal(1000u, lM);
                // These are the register values GetT leaves behind; the test checks them as
                // written.
                Assert.True(lOmu.GetRegister32(0x278, ref lData));
                Assert.Equal(0x1FFFu, lData);
                Assert.True(lOmu.GetRegister32(0x279, ref lData));
                Assert.Equal(0x4000u, lData);
                Assert.True(lOmu.GetRegister(0x27B, ref lData));
                Assert.Equal(0xBu, lData);
            }
            finally
            {
                lOmu.Disconnect();
            }
        }

        [Fact]
        public void CliSetConnectionStateTogglesReportingAndConnectDetectsIt()
        {
            // its own board: reporting left on would disturb the other tests
            using (Board lBoard = new Board(false, "0x1A=0x1F"))
            {
                EMC_DEVICE_CLI lCli = new EMC_DEVICE_CLI();
                lCli.Connect(lBoard.Port);
                try
                {
                    uint lData = 0;
                    // A freshly connected board answers interactively.
                    Assert.Equal(EMC_DEVICE_COM.INTERACTIVE, lCli.GetConnectionState());
                    Assert.Equal(EMC_DEVICE_COM.AUTOREPORT, lCli.SetConnectionState(EMC_DEVICE_COM.AUTOREPORT));
                    // the state already requested: no second toggle
                    Assert.Equal(EMC_DEVICE_COM.AUTOREPORT, lCli.SetConnectionState(EMC_DEVICE_COM.AUTOREPORT));
                    // no poll: the connection's DataReceived fills the auto-report queue
                    Thread.Sleep(300);
                    // Reports are returned as hex text of the received bytes.
                    string lReports = lCli.ReadExistingLineAuto();
                    // "1F\r\n" in hex
                    Assert.Contains("31460D0A", lReports);
                    Assert.EndsWith("\n", lReports);

                    // a board reporting at connect
                    lCli.Connect(lBoard.Port);
                    Assert.Equal(EMC_DEVICE_COM.AUTOREPORT, lCli.GetConnectionState());
                    Assert.Equal(EMC_DEVICE_COM.INTERACTIVE, lCli.SetConnectionState(EMC_DEVICE_COM.INTERACTIVE));
                    // Back in interactive mode, ordinary register reads work again and see the
                    // private board's 0x1F.
                    Assert.True(lCli.GetRegister32(0x1A, ref lData));
                    Assert.Equal(0x1Fu, lData);
                    // An explicit probe agrees with the state set above.
                    Assert.Equal(EMC_DEVICE_COM.INTERACTIVE, lCli.DetermineConnectionState());
                }
                finally
                {
                    lCli.Disconnect();
                }
            }
        }

        [Fact]
        public void ComMonitorLogsATextCommandAsTxAndRxLines()
        {
            EMC_DEVICE_CLI lCli = new EMC_DEVICE_CLI();
            lCli.Connect(myPort);
            try
            {
                uint lData = 0;
                lCli.ClearConnectionMonitor();
                Assert.True(lCli.GetRegister32(0x1A, ref lData));
                // The monitor shows the sent command, then the board's echo, the hex value and the
                // '>' prompt.
                Assert.Equal("\r\nTX:)1A$\r\r\nRX:)1A$\r\n10\r\n>", lCli.ReadExistingMonitor());
                // The previous read drained the monitor, so nothing remains.
                Assert.Equal("", lCli.ReadExistingMonitor());
            }
            finally
            {
                lCli.Disconnect();
            }
        }

        [Fact]
        public void ComUploadsAnIntelHexFileToTheBootloader()
        {
            // Two data records and the Intel HEX end-of-file record, each with a valid checksum.
            string[] lRecords = { ":020000000102FB", ":0400100012345678D8", ":00000001FF" };
            // The temp file is removed in the finally block even when an assertion fails.
            string lPath = Path.GetTempFileName();
            File.WriteAllLines(lPath, lRecords);
            EMC_DEVICE_COM lDevice = new EMC_DEVICE_COM();
            lDevice.Connect(myPort);
            try
            {
                lDevice.ClearConnectionMonitor();
                using (StreamReader lFile = new StreamReader(lPath))
                {
                    Assert.True(lDevice.SendBootLoaderFile(lFile));
                }
                // A successful upload leaves the connection in bootloader state.
                Assert.Equal(EMC_DEVICE_COM.BOOTLOADER, lDevice.GetConnectionState());
                // each record sent once and answered 'P'
                Assert.Equal(string.Concat(lRecords.Select(r => "\r\nTX:" + r + "\r\nRX:0x50 ")), lDevice.ReadExistingMonitor());

                // a record that fails again after the restart from the first ends the upload
                File.WriteAllLines(lPath, new[] { lRecords[0], ":020000000102FC", lRecords[2] });
                using (StreamReader lFile = new StreamReader(lPath))
                {
                    Assert.False(lDevice.SendBootLoaderFile(lFile));
                }
                Assert.Equal(string.Concat(Enumerable.Repeat("\r\nTX:" + lRecords[0] + "\r\nRX:0x50 ", 2)), lDevice.ReadExistingMonitor());

                // records the code refuses before sending: no file, bad checksum, no colon, bad length
                Assert.False(lDevice.SendBootLoaderFile(null));
                Assert.False(lDevice.SendHexRecord(":020000000102FC"));
                Assert.False(lDevice.SendHexRecord("020000000102FB"));
                Assert.False(lDevice.SendHexRecord(":0200000001FB"));
                // None of the refused calls wrote anything to the port.
                Assert.Equal("", lDevice.ReadExistingMonitor());
            }
            finally
            {
                lDevice.Disconnect();
                File.Delete(lPath);
            }
        }

        [Fact]
        public void ClosedPortReportsDisconnectedAndEveryReadFails()
        {
            _6610_OMU lOmu = new _6610_OMU();
            // The process id keeps the path unique, so Connect fails and the device stays closed.
            lOmu.Connect("/tmp/welratra-no-such-port-" + Process.GetCurrentProcess().Id);
            uint lData = 7;
            double lValue = 7;
            Assert.False(lOmu.IsOpen);
            Assert.Equal("DISCONNECTED", lOmu.GetConnectionStatus());
            Assert.Equal(-1, lOmu.ReadByte());
            Assert.Equal("", lOmu.SendCommandGetResponse(")1A\r"));
            Assert.False(lOmu.GetRegister32(0x1A, ref lData));
            Assert.False(lOmu.GetRegister(0x1A, ref lData));
            Assert.False(lOmu.GetRegister(0x1A, ref lValue));
            Assert.False(lOmu.GetCE(5, ref lData));
            // Failed reads leave the ref arguments unchanged, still 7.
            Assert.Equal(7u, lData);
            Assert.Equal(7.0, lValue);
            Assert.False(lOmu.SetRegister32(0x1A, 1));
            Assert.False(lOmu.SetRegister(0x1A, 1.5));
            Assert.False(lOmu.SaveFlashParameters());
            // GetV swallows the failure and reports 0 instead of throwing.
            Assert.Equal(0.0, lOmu.GetV(0));
        }

        [Fact]
        public void HelpersSignExtendKeepLengthRulesAndRecordTheLastError()
        {
            // Bit 23 set: the top byte is filled with ones; with bit 23 clear the value is
            // unchanged.
            Assert.Equal(0xFF800000u, new EMC_DEVICE().SignExtend24(0x800000));
            Assert.Equal(0xFFFFFFFFu, new EMC_DEVICE().SignExtend24(0xFFFFFF));
            Assert.Equal(0x7FFFFFu, new EMC_DEVICE().SignExtend24(0x7FFFFF));

            EMC_DEVICE_COM lDevice = new EMC_DEVICE_COM();
            byte[] lBuffer = new byte[4];
            int lLength = 4;
            // A zero length succeeds even on a closed device; a negative length is refused.
            Assert.True(lDevice.SendCommand(lBuffer, 0));
            Assert.False(lDevice.SendCommand(lBuffer, -1));
            Assert.True(lDevice.SendCommand(""));
            Assert.False(lDevice.SendCommand(new char[4], -1));
            // A real 4-byte send fails because the device is not open.
            Assert.False(lDevice.SendCommand(lBuffer, 4));
            // None of these refusals recorded an error.
            Assert.Equal("No Error", lDevice.GetErrorText());
            DateTime lBefore = DateTime.Now;
            // On a closed device GetResponse zeroes the length and records the method name joined
            // to the message, with no exception and a time at or after the call.
            Assert.False(lDevice.GetResponse(ref lBuffer, ref lLength));
            Assert.Equal(0, lLength);
            Assert.Equal("GetResponseDevice Not Open", lDevice.GetErrorText());
            Assert.Null(lDevice.GetErrorExc());
            Assert.True(lDevice.GetErrorTime() >= lBefore);
            // A closed device yields an empty reply rather than an exception.
            Assert.Equal("", lDevice.SendCommandGetResponse(")1A\r"));

            // the string command through the byte layer, the reply up to the read timeout
            lDevice.Connect(myPort);
            try
            {
                // The reply is collected until this read timeout; the SSI test shows a silent read
                // takes at least this long.
                lDevice.response_delay_max = 200;
                // The reply carries the board's echo, the hex value and the prompt.
                Assert.Equal(")1A\r\n10\r\n>", lDevice.SendCommandGetResponse(")1A\r"));
            }
            finally
            {
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void ComExchangesFramesLogsThemInHexAndTimesOutOnSilence()
        {
            // a board in SSI mode: byte frames and the hex monitor
            using (Board lBoard = new Board(true, "0x1A=0x1234"))
            {
                EMC_DEVICE_COM lDevice = new EMC_DEVICE_COM();
                lDevice.Connect(lBoard.Port);
                try
                {
                    Assert.Equal(EMC_DEVICE_COM.INTERACTIVE, lDevice.GetConnectionState());
                    lDevice.response_delay_max = 200;
                    lDevice.ClearConnectionMonitor();
                    // READ_16 of register 0x1A; the reply is shorter than the buffer
                    byte[] lFrame = { 0xAA, 0x07, 0xA3, 0x1A, 0x00, 0xE2, 0xB0 };
                    int lLength = lFrame.Length;
                    Assert.True(lDevice.SendCommandGetResponse(ref lFrame, ref lLength));
                    // The length is rewritten to the 5 bytes received.
                    Assert.Equal(5, lLength);
                    // The two data bytes carry the preset 0x1234 low byte first.
                    Assert.Equal(new byte[] { 0xAA, 0x05, 0x34, 0x12, 0x0B }, lFrame.Take(5).ToArray());
                    // The SSI monitor logs bytes as hex with a 0x prefix on the first byte.
                    Assert.Equal("\r\nTX:0xAA 07 A3 1A 00 E2 B0 \r\nRX:0xAA 05 34 12 0B ", lDevice.ReadExistingMonitor());

                    // a byte that opens no frame: the board stays silent and the reads time out
                    Assert.True(lDevice.SendCommand(new byte[] { 0x55 }, 1));
                    Stopwatch lWatch = Stopwatch.StartNew();
                    // Silence is not a failure: the call succeeds with zero bytes after the
                    // timeout.
                    Assert.True(lDevice.GetResponse(ref lFrame, ref lLength));
                    Assert.Equal(0, lLength);
                    Assert.True(lWatch.ElapsedMilliseconds >= 200);
                    // Nothing is pending afterwards, so ReadByte reports -1.
                    Assert.Equal(-1, lDevice.ReadByte());
                }
                finally
                {
                    lDevice.Disconnect();
                }
            }
        }
    }
}
