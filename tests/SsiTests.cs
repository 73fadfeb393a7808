using System;
using Xunit;

namespace WELRATRA.Tests
{
    /// <summary>
    /// The SSI boards and the register maps and scaled readings of the SSI device classes, each
    /// class connected to the board stand-in in SSI mode. Expected readings are
    /// worked out by hand from the class code and the preset registers.
    /// </summary>
    public class SsiTests
    {
        static T Connected<T>(T lDevice, Board lBoard) where T : EMC_DEVICE_SSI
        {
            lDevice.Connect(lBoard.Port);
            return lDevice;
        }

        static uint Read24(EMC_DEVICE_SSI lDevice, int lAddress)
        {
            uint lValue = 0;
            Assert.True(lDevice.GetRegister24(lAddress, ref lValue));
            return lValue;
        }

        // an SSI device whose link flips a bit of every reply's checksum byte
        class CorruptingSsi : EMC_DEVICE_SSI
        {
            public override bool GetResponse(ref byte[] rsp, ref int rsp_len)
            {
                bool lResult = base.GetResponse(ref rsp, ref rsp_len);
                rsp[rsp_len - 1] ^= 0x01;
                return lResult;
            }
        }

        [Fact]
        public void AReplyWithABadChecksumIsRefused()
        {
            using (Board lBoard = new Board(true, "0x10=0x123456"))
            {
                EMC_DEVICE_SSI lDevice = Connected(new CorruptingSsi(), lBoard);
                uint lValue = 0;
                Assert.False(lDevice.GetRegister24(0x10, ref lValue));
                Assert.False(lDevice.GetRegister16(0x10, ref lValue));
                Assert.False(lDevice.GetRegister8(0x10, ref lValue));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void RegistersReadAndWriteIn8_16And24Bits()
        {
            using (Board lBoard = new Board(true, "0x10=0x123456", "0x1234=0xABCDEF"))
            {
                EMC_DEVICE_SSI lDevice = Connected(new EMC_DEVICE_SSI(), lBoard);
                uint lValue = 0;
                // the low bytes of the register, least significant first in the reply
                Assert.True(lDevice.GetRegister8(0x10, ref lValue));
                Assert.Equal(0x56u, lValue);
                Assert.True(lDevice.GetRegister16(0x10, ref lValue));
                Assert.Equal(0x3456u, lValue);
                Assert.Equal(0x123456u, Read24(lDevice, 0x10));
                // an address above 0xFF needs its high byte
                Assert.Equal(0xABCDEFu, Read24(lDevice, 0x1234));
                Assert.True(lDevice.SetAddress(0x1234));

                Assert.True(lDevice.SetRegister8(0x20, 0xA5));
                Assert.Equal(0xA5u, Read24(lDevice, 0x20));
                Assert.True(lDevice.SetRegister16(0x21, 0xBEEF));
                Assert.Equal(0xBEEFu, Read24(lDevice, 0x21));
                Assert.True(lDevice.SetRegister24(0x1234, 0x654321));
                Assert.Equal(0x654321u, Read24(lDevice, 0x1234));
                // bits above the 24 are not sent
                Assert.True(lDevice.SetRegister24(0x22, 0x1ABCDEF));
                Assert.Equal(0xABCDEFu, Read24(lDevice, 0x22));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void SetTargetSelectsTheBoardAndDisconnectOrAnAbsentTargetSilencesIt()
        {
            // board address 20 takes the extended select (0xCF, address)
            using (Board lBoard = new Board(true, "--address", "20", "0x10=0x123456"))
            {
                EMC_DEVICE_SSI lDevice = Connected(new EMC_DEVICE_SSI(), lBoard);
                uint lValue = 0;
                Assert.Equal(0x123456u, Read24(lDevice, 0x10));
                // no board answers to 3, and the selected one lets go
                Assert.False(lDevice.SetTarget(3));
                Assert.False(lDevice.GetRegister24(0x10, ref lValue));
                Assert.True(lDevice.SetTarget(20));
                Assert.Equal(0x123456u, Read24(lDevice, 0x10));

                Assert.True(lDevice.DisconnectTarget());
                Assert.False(lDevice.GetRegister24(0x10, ref lValue));
                Assert.True(lDevice.SetTarget(20));
                Assert.Equal(0x123456u, Read24(lDevice, 0x10));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void AccessCommandsFlashWriteAndCodeLoaderInit()
        {
            using (Board lBoard = new Board(true, "0x30=0x111111"))
            {
                EMC_DEVICE_SSI_6610_LMU lDevice = Connected(new EMC_DEVICE_SSI_6610_LMU(), lBoard);
                // a saved calibration comes back when the code restarts
                Assert.True(lDevice.SetRegister(0x30, 0x222222u));
                Assert.True(lDevice.AccessCommandSaveCalibration());
                Assert.True(lDevice.SetRegister(0x30, 0x333333u));
                Assert.True(lDevice.AccessCommandRunCode());
                Assert.Equal(0x222222u, Read24(lDevice, 0x30));

                // flash address to 254, data to 255, then the flash write command to COMMAND_ADDR 0
                Assert.True(lDevice.SetFlash16(0x41, 0xBEEF));
                Assert.Equal(0x41u, Read24(lDevice, 254));
                Assert.Equal(0xBEEFu, Read24(lDevice, 255));
                Assert.Equal(0xAC0700u, Read24(lDevice, 0));
                Assert.True(lDevice.AccessCommandEraseCalibration(1));
                Assert.Equal(0xAC0100u, Read24(lDevice, 0));

                // the loader erases the calibration pages, writes its image and restarts the code
                Assert.True(lDevice.SetRegister(0x30, 0x444444u));
                Assert.True(lDevice.AccessCommandSaveCalibration());
                Assert.True(lDevice.CodeLoaderInit());
                Assert.Equal(0x111111u, Read24(lDevice, 0x30));
                lDevice.Disconnect();
                // on a closed link the loader reports its failed writes
                Assert.False(lDevice.CodeLoaderInit());
            }
            // the plain SSI class has no command address
            Assert.False(new EMC_DEVICE_SSI().AccessCommandSaveCalibration());
        }

        [Fact]
        public void LmuScalesReadingsByItsScaleRegistersAndKeepsESCALEOnTheBoard()
        {
            // word addresses times 3: VSCALE 131, ISCALE 132, ESCALE 137 (+1 word), V 43/49, I 63,
            // P 75, PF 101, T 105, LF 109, CF 139, EPP 143, EPN 146; the firmware date in word 1.
            // VSCALE 4000 and ISCALE 3600 make VSCALE*ISCALE*2^46 = 4000*3600, so ESCALE is the
            // register pair itself: 3 * 2 + 0x400000 / 2^23 = 6.5.
            using (Board lBoard = new Board(true, "3=0x5C31", "393=4000", "396=3600", "411=0x400000", "414=3",
                "129=0x200000", "147=0x100000", "189=0x8000", "225=0xFFFFFE", "303=0xC00000", "315=0xFFF000",
                "327=0x3C0000", "417=0x20000", "429=0xFFFFF6", "438=4"))
            {
                EMC_DEVICE_SSI_6610_LMU lDevice = Connected(new EMC_DEVICE_SSI_6610_LMU(), lBoard);
                Assert.Equal("6610+LMU Released 12,31,2005", lDevice.GetDeviceInfo());
                Assert.Equal(0x200000 * 4000.0 / 8388608.0, lDevice.GetV(0));
                Assert.Equal(0x100000 * 4000.0 / 8388608.0, lDevice.GetV(2));
                Assert.Equal(0x8000 * 3600.0 / 8388608.0, lDevice.GetI(1));
                // phase C has no current register
                Assert.Equal(0.0, lDevice.GetI(2));
                // P is signed, over VSCALE * ISCALE * 2^23
                Assert.Equal(-2 * 4000.0 * 3600.0 / 8388608.0, lDevice.GetP(0));
                Assert.Equal(-1.0, lDevice.GetPF(0));
                Assert.Equal(-4.0, lDevice.GetT());
                Assert.Equal(60.0, lDevice.GetLF());
                Assert.Equal(2.0, lDevice.GetCF(0));

                Assert.Equal(6.5, lDevice.GetESCALE());
                Assert.Equal(-65.0, lDevice.GetEPP(0));
                Assert.Equal(26.0, lDevice.GetEPN(0));
                // 5.25 goes out as 2 (times 2) and 1.25 * 2^23
                lDevice.SetESCALE(5.25);
                Assert.Equal(2u, Read24(lDevice, 414));
                Assert.Equal(0xA00000u, Read24(lDevice, 411));
                Assert.Equal(21.0, lDevice.GetEPN(0));
                lDevice.Disconnect();
            }
            Assert.Equal("Device not Connected", new EMC_DEVICE_SSI_6610_LMU().GetDeviceInfo());
        }

        [Fact]
        public void SagReadsTheLmuRegisterMap()
        {
            // V 44, Q 82, S 80, CF 140, EQN 164, ES 170 (word addresses times 3); ESCALE 0 * 2 + 1.0
            using (Board lBoard = new Board(true, "393=4000", "396=3600", "411=0x800000", "132=0x100000",
                "240=0xFFFFFC", "246=8", "420=0x8000", "492=9", "510=7"))
            {
                EMC_DEVICE_SSI_6610_SAG lDevice = Connected(new EMC_DEVICE_SSI_6610_SAG(), lBoard);
                Assert.Equal(0x100000 * 4000.0 / 8388608.0, lDevice.GetV(1));
                Assert.Equal(8 * 4000.0 * 3600.0 / 8388608.0, lDevice.GetQ(1));
                Assert.Equal(-4 * 4000.0 * 3600.0 / 8388608.0, lDevice.GetS(2));
                Assert.Equal(0.5, lDevice.GetCF(1));
                Assert.Equal(9.0, lDevice.GetEQN(1));
                Assert.Equal(7.0, lDevice.GetES(1));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void PpmReadsESCALEInWordsAndItsFundamentalsAndHarmonicsRaw()
        {
            using (Board lBoard = new Board(true, "522=4000", "519=3600", "411=0", "412=100", "414=200",
                "159=0x200000", "162=0x123456", "168=0x000102", "252=0x000321", "372=0xFFFFFF",
                "297=0x654321", "174=0x11", "258=0x22", "387=0x33", "300=0x44"))
            {
                EMC_DEVICE_SSI_78630_PPM lDevice = Connected(new EMC_DEVICE_SSI_78630_PPM(), lBoard);
                // the fourth measurement is the total
                Assert.Equal(0x200000 * 4000.0 / 8388608.0, lDevice.GetV(3));
                // ESCALE's second word is a word (3 bytes) on, at 414
                Assert.Equal(400.0, lDevice.GetESCALE());
                Assert.Equal((double)0x123456, lDevice.GetFV(0));
                Assert.Equal((double)0x000102, lDevice.GetFV(2));
                Assert.Equal((double)0x000321, lDevice.GetFI(1));
                Assert.Equal((double)0xFFFFFF, lDevice.GetFP(0));
                Assert.Equal((double)0x654321, lDevice.GetFQ(2));
                Assert.Equal((double)0x11, lDevice.GetHV(1));
                Assert.Equal((double)0x22, lDevice.GetHI(0));
                Assert.Equal((double)0x33, lDevice.GetHP(2));
                Assert.Equal((double)0x44, lDevice.GetHQ(0));
                // the total has no fundamental
                Assert.False(lDevice.SupportsGetFV(3));
                Assert.Equal(0.0, lDevice.GetFV(3));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void PsuAp1ScalesByItsScaleRegistersAndReadsQSTRaw()
        {
            // scale registers ISCALE 0x11D, VSCALE 0x120, PSCALE 0x123, PFSCALE 0x126, LFSCALE 0x129
            using (Board lBoard = new Board(true, "0x11D=3", "0x120=2", "0x123=5", "0x126=7", "0x129=11",
                "0x12C=13", "0x1B=1000", "0x1E=100", "0x21=40", "0x24=41", "0x27=9", "0x2A=6",
                "0x18=0x123456", "0x15=0x654321", "0x12=0xFFFF38"))
            {
                EMC_DEVICE_SSI_6610_PSU_AP1 lDevice = Connected(new EMC_DEVICE_SSI_6610_PSU_AP1(), lBoard);
                Assert.Equal(2000.0, lDevice.GetV(0));
                Assert.Equal(300.0, lDevice.GetI(0));
                Assert.Equal(200.0, lDevice.GetP(0));
                Assert.Equal(205.0, lDevice.GetP(1));
                Assert.Equal(63.0, lDevice.GetPF(0));
                Assert.Equal(66.0, lDevice.GetLF());
                Assert.Equal((double)0x123456, lDevice.GetQ(0));
                Assert.Equal((double)0x654321, lDevice.GetS(0));
                Assert.Equal((double)0xFFFF38, lDevice.GetT());
                // no CF register
                Assert.False(lDevice.SupportsGetCF(0));
                Assert.Equal(0.0, lDevice.GetCF(0));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void Apjp2bb30DividesTLFAndPFByScaleRegistersAndVIPByFixedDivisors()
        {
            // the V, I and P scale registers hold 7: the fixed divisors 1000, 10000, 1000 are used
            using (Board lBoard = new Board(true, "0x11D=7", "0x120=7", "0x123=7", "0x126=1000", "0x129=100",
                "0x12C=10", "0x12=0xFFFF38", "0x2A=6000", "0x27=0xFFFC18", "0x1B=230000", "0x1E=52000",
                "0x21=1150000", "0x24=0x800000", "0x18=0xF85EE0", "0x15=1260000"))
            {
                EMC_6610_APJP2BB30 lDevice = Connected(new EMC_6610_APJP2BB30(), lBoard);
                // T and PF are signed 24 bits
                Assert.Equal(-20.0, lDevice.GetT());
                Assert.Equal(60.0, lDevice.GetLF());
                Assert.Equal(-1.0, lDevice.GetPF(0));
                Assert.Equal(230.0, lDevice.GetV(0));
                Assert.Equal(5.2, lDevice.GetI(0), 12);
                Assert.Equal(1150.0, lDevice.GetP(0));
                // P and Q are signed 24 bits too
                Assert.Equal(-0x800000 / 1000.0, lDevice.GetP(1));
                Assert.Equal(-500.0, lDevice.GetQ(0));
                Assert.Equal(1260.0, lDevice.GetS(0));
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void TorvavoDcMultipliesRawRegistersByItsFixedScales()
        {
            using (Board lBoard = new Board(true, "0x500=253", "0x502=6000", "0x508=230000", "0x504=1500",
                "0x50c=345000", "0x514=12000", "0x510=346000", "0x538=998", "0x53a=141", "0x53c=450",
                "0x518=5000", "0x528=2000", "0x520=10", "0x530=20", "0x548=12000", "0x544=2500"))
            {
                EMC_DEVICE_TORVAVO_6613_PSU_DC_SDK20 lDevice = Connected(new EMC_DEVICE_TORVAVO_6613_PSU_DC_SDK20(), lBoard);
                Assert.Equal(25.3, lDevice.GetT(), 9);
                Assert.Equal(60.0, lDevice.GetLF(), 9);
                Assert.Equal(230.0, lDevice.GetV(0), 9);
                Assert.Equal(1.5, lDevice.GetI(0), 9);
                Assert.Equal(345.0, lDevice.GetP(0), 9);
                Assert.Equal(12.0, lDevice.GetQ(0), 9);
                Assert.Equal(346.0, lDevice.GetS(0), 9);
                Assert.Equal(0.998, lDevice.GetPF(0), 9);
                Assert.Equal(1.41, lDevice.GetCF(0), 9);
                Assert.Equal(45.0, lDevice.GetPH(0), 9);
                Assert.Equal(5.0, lDevice.GetEPP(0), 9);
                Assert.Equal(2.0, lDevice.GetEQP(0), 9);
                Assert.Equal(0.01, lDevice.GetEPN(0), 9);
                Assert.Equal(0.02, lDevice.GetEQN(0), 9);
                Assert.Equal(12.0, lDevice.GetDCV(), 9);
                Assert.Equal(2.5, lDevice.GetDCI(), 9);
                // one measurement only
                Assert.False(lDevice.SupportsGetDCV(1));
                Assert.Equal(0.0, lDevice.GetDCV(1));
                lDevice.Disconnect();
            }
        }
    }
}
