/*
 * Tests the MAXQ device class against a text-mode Board that xUnit creates once and passes to
 * every test in the class, and the MAXQ3103_V2_22 class over its FTDI connection. The tests cover
 * register and CE reads and writes, the Connect overloads, the call logs written between
 * OpenOutputFile and CloseOutputFile, and scripts recorded between OpenScriptFile and
 * CloseScriptFile that WELREVEX_UTIL.RunScript later compiles and runs on a fresh device. The
 * Board's register memory lasts as long as the fixture, so values written by one test are still
 * there in the next. Every temporary file gets a random name and is deleted in a finally block.
 */
using System;
using System.IO;
using WELREVEX_BASE;
using Xunit;

namespace WELRATRA.Tests
{
    /// <summary>
    /// The board stand-in in text mode, shared by the MAXQ tests; each test uses its own registers.
    /// </summary>
    public sealed class MaxqBoard : IDisposable
    {
        /// <summary>
        /// The false argument selects the text mode the MAXQ speaks. Register 0 holds 1500, which
        /// GetV reads back. 0x1A holds 0x10, which several tests read as a known value. 0x1B holds
        /// all ones, which the int overload reads as -1. The entry prefixed with ']' is the one
        /// GetCE(0x20) returns as 7.
        /// </summary>
        public readonly Board Board = new Board(false, "0=1500", "0x1A=0x10", "0x1B=0xFFFFFFFF", "]0x20=0x7");

        /// <summary>
        /// xUnit calls this once, after the last test of MaxqScriptTests, so the Board's port stays
        /// open across all of them.
        /// </summary>
        public void Dispose()
        {
            Board.Dispose();
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build a single MaxqBoard for this class and hand the same instance
    /// to each test's constructor.
    /// </summary>
    public class MaxqScriptTests : IClassFixture<MaxqBoard>
    {
        /// <summary>
        /// Port name of the shared Board. xUnit builds a new MaxqScriptTests for every test, so
        /// this is copied again each time.
        /// </summary>
        readonly string myPort;

        public MaxqScriptTests(MaxqBoard lBoard)
        {
            myPort = lBoard.Board.Port;
        }

        /// <summary>
        /// A Guid in "N" form gives 32 hex digits with no hyphens, so parallel tests and repeated
        /// runs never share a file. The .cs extension suits the scripts that RunScript compiles.
        /// </summary>
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "welratra-maxq-" + Guid.NewGuid().ToString("N") + ".cs");
        }

        [Fact]
        public void MaxqReadsAndWritesRegistersCeAndReadingsOnTheBoard()
        {
            MAXQ lDevice = new MAXQ();
            lDevice.Connect(myPort);
            try
            {
                uint lData = 0;
                int lSigned = 0;
                double lValue = 0;
                Assert.True(lDevice.GetRegister(0x1A, ref lData));
                Assert.Equal(0x10u, lData);
                // The int overload reinterprets the preset 0xFFFFFFFF as two's complement, giving
                // -1.
                Assert.True(lDevice.GetRegister(0x1B, ref lSigned));
                Assert.Equal(-1, lSigned);
                Assert.True(lDevice.SetRegister(0x11, 0xABCDu));
                // The double overload stores a decimal value. The read at 357 must return exactly
                // -2.5.
                Assert.True(lDevice.SetRegister(0x12, -2.5));
                Assert.True(lDevice.GetRegister(0x11, ref lData));
                Assert.Equal(0xABCDu, lData);
                Assert.True(lDevice.GetRegister(0x12, ref lValue));
                Assert.Equal(-2.5, lValue);
                // the board's decimal point stays a point under a comma locale
                Board.UnderCommaLocale(() =>
                {
                    Assert.True(lDevice.SetRegister(0x13, 1.5));
                    Assert.True(lDevice.GetRegister(0x13, ref lValue));
                    Assert.Equal(1.5, lValue);
                });

                // CE registers: the MAXQ writes '['
                Assert.True(lDevice.GetCE(0x20, ref lSigned));
                // This 7 comes from the fixture's ']0x20=0x7' entry, not from a write in this
                // test.
                Assert.Equal(7, lSigned);
                Assert.True(lDevice.SetCE(0x21, 0x99u));
                Assert.True(lDevice.SetCE(0x22, 1.25));
                Assert.True(lDevice.GetCE(0x21, ref lData));
                Assert.Equal(0x99u, lData);
                Assert.True(lDevice.GetCE(0x22, ref lValue));
                Assert.Equal(1.25, lValue);

                // the readings' addresses are all register 0 on the plain MAXQ: raw in hex, value in decimal
                uint lRaw = 0;
                // With no write to register 0 in this class, the reading is the preset 1500. The
                // raw value comes back as the same integer.
                Assert.Equal(1500.0, lDevice.GetV(0, ref lRaw));
                Assert.Equal(1500u, lRaw);

                // the reply is everything before '>': echo, line break, value line
                Assert.Equal(")1A$\r\n10\r\n", lDevice.SendCommandGetResponse(")1A$\r"));
                // Overwrites register 0x13, which held 1.5 from the comma-locale block. The raw
                // read that follows therefore returns 77 and not 1.5.
                lDevice.SendCommandNoResponse(")13=77\r");
                Assert.Equal(")13$\r\n77\r\n", lDevice.SendCommandGetResponse(")13$\r"));
            }
            finally
            {
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void MaxqConnectsByEveryOverloadAndAClosedPortGivesNoResults()
        {
            MAXQ lDevice = new MAXQ();
            int lOpened = 0;
            // The handler counts one call per Connect that opens the port.
            lDevice.iOpened += delegate { lOpened++; };
            lDevice.Connect(myPort, 9600);
            lDevice.Disconnect();
            // Connect(19200) follows without a Disconnect. The count of 4 at 406 shows that a
            // Connect on an already open device still raises iOpened.
            lDevice.Connect(myPort);
            // This overload and the bare Connect() name no port, yet the read at 408 reaches the
            // Board, so they reuse the port given earlier.
            lDevice.Connect(19200);
            lDevice.Disconnect();
            lDevice.Connect();
            Assert.True(lDevice.IsOpen);
            Assert.Equal(4, lOpened);
            uint lData = 0;
            Assert.True(lDevice.GetRegister(0x1A, ref lData));
            Assert.Equal(0x10u, lData);

            // closed: false or empty, nothing read, nothing written
            lDevice.Disconnect();
            // Sentinels. The failed reads must leave both ref values untouched, which 419 and 420
            // check.
            lData = 5;
            double lValue = 5;
            Assert.False(lDevice.GetRegister(0x1A, ref lData));
            Assert.False(lDevice.GetRegister(0x1A, ref lValue));
            Assert.False(lDevice.SetRegister(0x1A, 0x20u));
            Assert.False(lDevice.GetCE(0x20, ref lData));
            Assert.Equal(5u, lData);
            Assert.Equal(5.0, lValue);
            // On a closed MAXQ, GetV returns 0.0 instead of throwing.
            Assert.Equal(0.0, lDevice.GetV());
            Assert.Equal("", lDevice.SendCommandGetResponse(")1A$\r"));
            // A failed call on a closed port does not stop a later Connect() from reaching the
            // Board again.
            lDevice.Connect();
            Assert.True(lDevice.GetRegister(0x1A, ref lData));
            Assert.Equal(0x10u, lData);
            lDevice.Disconnect();
        }

        [Fact]
        public void MaxqLogFileHoldsTheCallsMade()
        {
            string lLog = TempFile();
            MAXQ lDevice = new MAXQ();
            lDevice.Connect(myPort);
            try
            {
                uint lData = 0;
                // Each later call is logged as one C# statement, with myDevice as the receiver
                // because no SetID was made. Lines end with '\n' alone, so splitting on '\n'
                // leaves a trailing empty entry.
                lDevice.OpenOutputFile(lLog);
                lDevice.SetRegister(0x23, 0x12u);
                // The log shows data = 0 here although 0x12 is read. The MAXQ log records the
                // value passed in before the read.
                lDevice.GetRegister(0x23, ref lData);
                lDevice.SetCE(0x24, 1.5);
                // The bare GetV is logged as GetV(0), followed by its own reads of register 0:
                // first through the uint overload, then the double one.
                lDevice.GetV();
                lDevice.CloseOutputFile();
                // Checked only after the log is closed, so the assertion itself adds nothing to
                // the file.
                Assert.Equal(0x12u, lData);
                Assert.Equal(new[]
                {
                    "myDevice.OpenOutputFile(@\"" + lLog + "\");",
                    "myDevice.SetRegister(0x023/*35*/,\t0x00000012/*18*/);",
                    "{ uint data = 0x00000000/*0*/; myDevice.GetRegister(0x023/*35*/,\tref data); }",
                    "myDevice.SetCE(0x024/*36*/,\t1.5);",
                    "myDevice.GetV(0);",
                    "{ uint data = 0x00000000/*0*/; myDevice.GetRegister(0x000/*0*/,\tref data); }",
                    "{ double data = 0; myDevice.GetRegister(0x000/*0*/,\tref data); }",
                    "myDevice.CloseOutputFile();",
                    ""
                }, File.ReadAllText(lLog).Split('\n'));
            }
            finally
            {
                lDevice.Disconnect();
                File.Delete(lLog);
            }
        }

        [Fact]
        public void Maxq3103LogFileHoldsTheCallsMade()
        {
            string lLog = TempFile();
            MAXQ3103_V2_22 lDevice = new MAXQ3103_V2_22();
            try
            {
                uint lData = 0;
                // Opened before Connect, so Connect is the first logged line. Unlike MAXQ,
                // OpenOutputFile and CloseOutputFile add no lines of their own.
                lDevice.OpenOutputFile(lLog);
                lDevice.Connect();
                lDevice.SetRegister(0x3A4, 1472000);
                // Here the logged data is 0x00167600, the value read and not the 0 passed in.
                // GetI(1) is logged as a single line, without the register reads behind it.
                lDevice.GetRegister(0x3A4, ref lData);
                lDevice.GetI(1);
                lDevice.Disconnect();
                lDevice.CloseOutputFile();
                Assert.Equal(new[]
                {
                    "myMAXQ3103_V2_22.Connect();",
                    "myMAXQ3103_V2_22.SetRegister(0x3A4/*932*/,\t0x00167600/*1472000*/);",
                    "{ uint data = 0x00167600/*1472000*/; myMAXQ3103_V2_22.GetRegister(0x3A4/*932*/,\tref data); }",
                    "myMAXQ3103_V2_22.GetI(1);",
                    "myMAXQ3103_V2_22.Disconnect();",
                    ""
                }, File.ReadAllText(lLog).Split('\n'));
            }
            finally
            {
                File.Delete(lLog);
            }
        }

        [Fact]
        public void MaxqRecordedScriptReplayedThroughWelrevexUtilWritesTheBoard()
        {
            string lScript = TempFile();
            MAXQ lDevice = new MAXQ();
            try
            {
                // Opened before Connect, so the recorded Connect(myPort) is what attaches the
                // fresh device to the Board on replay.
                lDevice.OpenScriptFile(lScript);
                lDevice.Connect(myPort);
                lDevice.SetRegister(0x31, 0x55u);
                lDevice.SetRegister(0x32, 2.5);
                lDevice.SetCE(0x33, 0x66u);
                uint lRead = 0;
                lDevice.GetRegister(0x31, ref lRead);

                // a script still being recorded has no closing braces: it does not compile, and
                // none of its calls runs
                Assert.Throws<InvalidOperationException>(() => new WELREVEX_UTIL().RunScript(new MAXQ(), lScript));

                // Closing adds the closing braces, after which the script compiles.
                lDevice.Disconnect();
                lDevice.CloseScriptFile();
                // Connect() with no port still reaches the Board. The three zero writes are not
                // recorded, so they give the replay something to restore.
                lDevice.Connect();
                lDevice.SetRegister(0x31, 0u);
                lDevice.SetRegister(0x32, 0u);
                lDevice.SetCE(0x33, 0u);
                lDevice.Disconnect();

                // a new device: the script connects it to the board and writes
                new WELREVEX_UTIL().RunScript(new MAXQ(), lScript);

                lDevice.Connect();
                uint lData = 0;
                double lValue = 0;
                Assert.True(lDevice.GetRegister(0x31, ref lData));
                Assert.Equal(0x55u, lData);
                Assert.True(lDevice.GetRegister(0x32, ref lValue));
                Assert.Equal(2.5, lValue);
                Assert.True(lDevice.GetCE(0x33, ref lData));
                Assert.Equal(0x66u, lData);
            }
            finally
            {
                lDevice.Disconnect();
                File.Delete(lScript);
            }
        }

        [Fact]
        public void Maxq3103RecordedScriptReplayedThroughWelrevexUtilWritesTheChip()
        {
            string lScript = TempFile();
            MAXQ3103_V2_22 lDevice = new MAXQ3103_V2_22();
            try
            {
                // The recording holds Connect, two writes, GetV, a read and Disconnect. The
                // registers are 0x3A4 (V, 1472000 / 6400 = 230) and 0x3BC (PF, 50000 × 1e-5 =
                // 0.5).
                lDevice.OpenScriptFile(lScript);
                lDevice.Connect();
                lDevice.SetRegister(0x3A4, 1472000);
                lDevice.SetRegister(0x3BC, 50000);
                lDevice.GetV();
                uint lRead = 0;
                lDevice.GetRegister(0x3A4, ref lRead);
                lDevice.Disconnect();
                lDevice.CloseScriptFile();
                // lDevice stays connected through the replay. The replay's own Disconnect belongs
                // to the new instance and does not close this one.
                lDevice.Connect();
                lDevice.SetRegister(0x3A4, 0);
                lDevice.SetRegister(0x3BC, 0);

                new WELREVEX_UTIL().RunScript(new MAXQ3103_V2_22(), lScript);

                // The replayed writes on the other instance are visible here, because both reach
                // the same chip memory.
                Assert.Equal(230.0, lDevice.GetV());
                Assert.Equal(0.5, lDevice.GetPF());
            }
            finally
            {
                lDevice.Disconnect();
                File.Delete(lScript);
            }
        }

        [Fact]
        public void ScriptHeaderAndClosingBracesOnlyForScripts()
        {
            string lScript = TempFile();
            string lLog = TempFile();
            try
            {
                // MAXQ: the header names the device class and the ID; a log opened after a script
                // gets no braces, whichever close call ends it
                MAXQ lMaxq = new MAXQ();
                // The ID becomes the receiver name in logged lines and the parameter name in the
                // script header.
                lMaxq.SetID("lMaxq");
                lMaxq.OpenScriptFile(lScript);
                lMaxq.CloseScriptFile();
                lMaxq.OpenOutputFile(lLog);
                // CloseScriptFile also ends the log that was opened after the script closed. Only
                // the open call is written to it, with no braces.
                lMaxq.CloseScriptFile();
                // An empty body: nothing was recorded between open and close. Reopening the same
                // paths below replaces these contents rather than appending to them.
                Assert.Equal("using WELRATRA;\npublic class WelrevexScript\n{\n\tpublic static void RunScript(WELRATRA.MAXQ lMaxq)\n\t{\n\t}\n}\n",
                    File.ReadAllText(lScript));
                Assert.Equal("lMaxq.OpenOutputFile(@\"" + lLog + "\");\n", File.ReadAllText(lLog));

                // MAXQ3103: a script closed by CloseOutputFile still gets its braces, a log none
                MAXQ3103_V2_22 lChip = new MAXQ3103_V2_22();
                lChip.OpenScriptFile(lScript);
                // CloseOutputFile closes the open script and still writes its closing braces.
                lChip.CloseOutputFile();
                lChip.OpenOutputFile(lLog);
                lChip.CloseScriptFile();
                Assert.Equal("using WELRATRA;\npublic class WelrevexScript\n{\n\tpublic static void RunScript(WELRATRA.MAXQ3103_V2_22 myMAXQ3103_V2_22)\n\t{\n\t}\n}\n",
                    File.ReadAllText(lScript).Replace("\r\n", "\n"));
                // Empty because MAXQ3103 does not log OpenOutputFile. Reopening the file truncated
                // the MAXQ log line that was there before.
                Assert.Equal("", File.ReadAllText(lLog));
            }
            finally
            {
                File.Delete(lScript);
                File.Delete(lLog);
            }
        }
    }
}
