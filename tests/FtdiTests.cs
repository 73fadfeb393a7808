using System;
using WELREVEX_BASE;
using Xunit;

namespace WELRATRA.Tests
{
    /// <summary>
    /// The SPI 6610 and MAXQ3103 classes on the FTDI stand-in. Its chip memory is shared by every
    /// test in the run, so each test writes the values it reads.
    /// </summary>
    public class FtdiTests
    {
        /// <summary>
        /// The chip's side seen through a second bridge: one frame in, its answer out.
        /// </summary>
        static byte[] Chip(params byte[] lFrame)
        {
            FTDI_2232D lBridge = new FTDI_2232D();
            lBridge.Connect();
            byte[] lAnswer = new byte[8];
            uint lCount = lBridge.ReadWrite(lFrame, (uint)lFrame.Length, ref lAnswer, 8);
            Array.Resize(ref lAnswer, (int)lCount);
            return lAnswer;
        }

        [Fact]
        public void SpiConnectsByEveryOverloadAndReportsItsStatus()
        {
            EMC_DEVICE_SPI_6610 lDevice = new EMC_DEVICE_SPI_6610();
            Action[] lConnects =
            {
                () => lDevice.Connect("COM7", 9600),
                () => lDevice.Connect("COM7"),
                () => lDevice.Connect(115200),
                () => lDevice.Connect(),
                () => lDevice.Connect(false)
            };
            uint lValue = 0x100;
            foreach (Action lConnect in lConnects)
            {
                lConnect();
                Assert.True(lDevice.IsOpen);
                Assert.Equal("CONNECTED:FTDI_2232D", lDevice.GetConnectionStatus());
                uint lData = 0;
                Assert.True(lDevice.SetRegister24(7, lValue));
                lDevice.DummyWrite(3);
                Assert.True(lDevice.GetRegister24(7, ref lData));
                Assert.Equal(lValue, lData);
                lDevice.Disconnect();
                Assert.False(lDevice.IsOpen);
                Assert.Equal("DISCONNECTED", lDevice.GetConnectionStatus());
                lValue++;
            }

            // closed: a second Disconnect and a dummy byte have no link to act on
            lDevice.Disconnect();
            lDevice.DummyWrite(4);
            Assert.Equal("DISCONNECTED", lDevice.GetConnectionStatus());
        }

        [Fact]
        public void Spi6610ReadsAndWritesRegistersPagesFlashAndStatus()
        {
            EMC_DEVICE_SPI_6610 lDevice = new EMC_DEVICE_SPI_6610();
            lDevice.Connect();
            uint lData = 0;
            Assert.True(lDevice.SetRegister24(5, 0x123456));
            Assert.True(lDevice.SetRegister24(6, 0xABCDEF));
            Assert.True(lDevice.GetRegister24(5, ref lData));
            Assert.Equal(0x123456u, lData);
            Assert.True(lDevice.GetRegister24(6, ref lData));
            Assert.Equal(0xABCDEFu, lData);

            Assert.True(lDevice.SetPagedRegister(70, 3, 0x345678));
            Assert.True(lDevice.SetPagedRegister(90, 3, 0x9ABC));
            Assert.True(lDevice.GetPagedRegister(70, 3, ref lData));
            Assert.Equal(0x345678u, lData);
            Assert.True(lDevice.GetPagedRegister(90, 3, ref lData));
            Assert.Equal(0x9ABCu, lData);

            // status in page 74, address 0: bit 18 busy, bit 23 SPI error
            lDevice.SetPagedRegister(74, 0, 1u << 18);
            Assert.True(lDevice.FlashBusy());
            Assert.False(lDevice.SPIERR());
            lDevice.SetPagedRegister(74, 0, 1u << 23);
            Assert.False(lDevice.FlashBusy());
            Assert.True(lDevice.SPIERR());
            lDevice.SetPagedRegister(74, 0, 0);

            // flash: plain after an unlock, Safe, Vote; the mass erase leaves every word 0xFFFF
            lDevice.UnlockFPI();
            Assert.True(lDevice.SetFlash(200, 0x1111));
            Assert.True(lDevice.SetFlashSafe(5, 9, 0x2222));
            Assert.True(lDevice.GetFlash(3, 8, ref lData));
            Assert.Equal(0x1111u, lData);
            Assert.True(lDevice.GetFlashSafe(329, ref lData));
            Assert.Equal(0x2222u, lData);
            Assert.True(lDevice.GetFlashVote(200, ref lData));
            Assert.Equal(0x1111u, lData);
            Assert.True(lDevice.MassErase());
            Assert.True(lDevice.GetFlashSafe(3, 8, ref lData));
            Assert.Equal(0xFFFFu, lData);
            Assert.True(lDevice.GetFlash(329, ref lData));
            Assert.Equal(0xFFFFu, lData);

            // closed: nothing read or written; FlashBusy keeps its preset busy bit
            lDevice.Disconnect();
            lData = 5;
            Assert.False(lDevice.GetRegister24(5, ref lData));
            Assert.False(lDevice.SetRegister24(5, 1));
            Assert.False(lDevice.GetPagedRegister(70, 3, ref lData));
            Assert.False(lDevice.SetPagedRegister(70, 3, 1));
            Assert.False(lDevice.GetFlashSafe(200, ref lData));
            Assert.False(lDevice.SetFlashSafe(200, 1));
            Assert.Equal(5u, lData);
            Assert.True(lDevice.FlashBusy());
            Assert.False(lDevice.SPIERR());
            // nor do the erase and the vote wait for it
            Assert.False(lDevice.MassErase());
            Assert.False(lDevice.GetFlashVote(200, ref lData));
        }

        [Fact]
        public void Spi6610FramesCarryAddressBitsDataMostSignificantFirstAndThePageWidth()
        {
            EMC_DEVICE_SPI_6610 lDevice = new EMC_DEVICE_SPI_6610();
            lDevice.Connect();
            try
            {
                uint lData = 0;
                // register 9 is read as 0x01 0x24; only the low 24 bits are written
                Assert.True(lDevice.SetRegister24(9, 0x12345678));
                Assert.Equal(new byte[] { 0x34, 0x56, 0x78 }, Chip(0x01, 0x24));
                // register 63, the last that fits, is written as 0x01 0xFE
                Chip(0x01, 0xFE, 0xAB, 0xCD, 0xEF);
                Assert.True(lDevice.GetRegister24(63, ref lData));
                Assert.Equal(0xABCDEFu, lData);

                // page 75 goes out as 0xCB with three bytes, page 76 as 0x4C with two; address 3
                // as 0x0C, or 0x0E to write
                Assert.True(lDevice.SetPagedRegister(75, 3, 0x123456));
                Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, Chip(0x03, 0xCB, 0x0C));
                Chip(0x03, 0x4C, 0x0E, 0x9A, 0xBC);
                Assert.True(lDevice.GetPagedRegister(76, 3, ref lData));
                Assert.Equal(0x9ABCu, lData);

                // pages 64 to 75 keep 24 bits, the rest 16 (page 63 is flash: unlocked first)
                lDevice.UnlockFPI();
                int[] lPages = { 63, 64, 75, 76 };
                uint[] lExpected = { 0xCDEF, 0xABCDEF, 0xABCDEF, 0xCDEF };
                foreach (int lPage in lPages)
                {
                    Assert.True(lDevice.SetPagedRegister(lPage, 5, 0xABCDEF));
                }
                for (int i = 0; i < lPages.Length; i++)
                {
                    Assert.True(lDevice.GetPagedRegister(lPages[i], 5, ref lData));
                    Assert.Equal(lExpected[i], lData);
                }
            }
            finally
            {
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void Spi6610FlashTakesWritesOnlyWhileUnlockedAndWrapsToSixtyFourPages()
        {
            EMC_DEVICE_SPI_6610 lDevice = new EMC_DEVICE_SPI_6610();
            lDevice.Connect();
            try
            {
                uint lData = 0;
                // address 200 is page 3, word 8; page 67 and word 72 wrap to the same word; the
                // word is 16 bits
                lDevice.UnlockFPI();
                Assert.True(lDevice.SetFlash(3, 8, 0x12345));
                Assert.True(lDevice.GetFlash(200, ref lData));
                Assert.Equal(0x2345u, lData);
                Assert.True(lDevice.GetFlash(67, 72, ref lData));
                Assert.Equal(0x2345u, lData);

                // locked: a plain write is lost, a Safe one unlocks first
                lDevice.LockFPI();
                Assert.True(lDevice.SetFlash(200, 0x1111));
                Assert.True(lDevice.GetFlash(200, ref lData));
                Assert.Equal(0x2345u, lData);
                Assert.True(lDevice.SetFlashSafe(200, 0x3333));
                Assert.True(lDevice.GetFlash(200, ref lData));
                Assert.Equal(0x3333u, lData);
                lDevice.LockFPI();
                Assert.True(lDevice.SetFlash(3, 8, 0x4444));
                Assert.True(lDevice.GetFlash(200, ref lData));
                Assert.Equal(0x3333u, lData);
            }
            finally
            {
                lDevice.Disconnect();
            }
        }

        [Fact]
        public void Maxq3103ReadsRegistersAndReadingsOverTheFtdiLink()
        {
            MAXQ3103_V2_22 lChip = new MAXQ3103_V2_22();
            int lOpened = 0;
            lChip.iOpened += delegate { lOpened++; };
            lChip.Connect();
            try
            {
                Assert.True(lChip.IsOpen);
                Assert.Equal(1, lOpened);
                Assert.True(lChip.SetRegister(0x3A4, 1472000));
                Assert.True(lChip.SetRegister(0x39C, 1280000));
                Assert.True(lChip.SetRegister(0x394, 640000));
                Assert.True(lChip.SetRegister(0x3B0, 0xFFFF0000));
                Assert.True(lChip.SetRegister(0x3B4, 256000));
                Assert.True(lChip.SetRegister(0x3B8, 0xFFFF0000));
                Assert.True(lChip.SetRegister(0x3BC, 0xFFFF3CB0));
                uint lData = 0;
                Assert.True(lChip.GetRegister(0x3A4, ref lData));
                Assert.Equal(1472000u, lData);
                Assert.True(lChip.GetRegister(0x3BC, ref lData));
                Assert.Equal(0xFFFF3CB0u, lData);

                // V / 6400, I / 256000, P and Q signed, negated, / 128000, S signed / 128000,
                // PF signed * 1e-5
                Assert.Equal(230.0, lChip.GetV());
                Assert.Equal(5.0, lChip.GetI(0));
                Assert.Equal(2.5, lChip.GetI(1));
                Assert.Equal(0.512, lChip.GetP());
                Assert.Equal(-2.0, lChip.GetQ());
                Assert.Equal(-0.512, lChip.GetS());
                Assert.Equal(-0.5, lChip.GetPF(), 12);
                // a source other than 0 or 1 reads nothing
                Assert.Equal(0.0, lChip.GetI(2));

                // closed: nothing comes back, the getters throw
                lChip.Disconnect();
                Assert.False(lChip.IsOpen);
                Assert.Throws<Exception>(() => lChip.GetV());
                Assert.Throws<Exception>(() => lChip.GetRegister(0x3A4, ref lData));
                lChip.Connect();
                Assert.Equal(2, lOpened);
                Assert.Equal(230.0, lChip.GetV());
            }
            finally
            {
                lChip.Disconnect();
            }
        }

        [Fact]
        public void Maxq3103FramesCarryATwelveBitAddressAndDataLeastSignificantFirstAfter0x41()
        {
            MAXQ3103_V2_22 lChip = new MAXQ3103_V2_22();
            lChip.Connect();
            try
            {
                uint lData = 0;
                // register 0x123 is read as 0x21 0x23; the answer is 0x41, then the data
                Assert.True(lChip.SetRegister(0x123, 0x12345678));
                Assert.Equal(new byte[] { 0x41, 0x78, 0x56, 0x34, 0x12 }, Chip(0x21, 0x23));
                // written by the chip's side: the marker is skipped, a 0x41 in the data is kept
                Chip(0xA1, 0x24, 0x41, 0x00, 0x41, 0x80);
                Assert.True(lChip.GetRegister(0x124, ref lData));
                Assert.Equal(0x80410041u, lData);

                // address bits above 12 are dropped: 0x1125 is 0x125
                Assert.True(lChip.SetRegister(0x125, 0));
                Assert.True(lChip.SetRegister(0x1125, 7));
                Assert.True(lChip.GetRegister(0x125, ref lData));
                Assert.Equal(7u, lData);
            }
            finally
            {
                lChip.Disconnect();
            }
        }

        [Fact]
        public void Maxq3103GainWordsConvertBothWays()
        {
            MAXQ3103_V2_22 lChip = new MAXQ3103_V2_22();
            // mantissa in the low 24 bits over 2^exponent in the top 8
            Assert.Equal(1.5, lChip.gain_2_double(0x17C00000));
            Assert.Equal(3.0, lChip.gain_2_double(0x16C00000));
            Assert.Equal(5.0, lChip.gain_2_double(5));
            Assert.Equal(0x17C00000u, lChip.double_2_gain(1.5));
            Assert.Equal(0x16C00000u, lChip.double_2_gain(3.0));
            // 0.1 * 2^27 = 13421772.8, the fraction dropped
            Assert.Equal(0x1BCCCCCCu, lChip.double_2_gain(0.1));

            // out of range: zero or less gives 1, above 0xFFFFFF gives 0xFFFFFF, too small throws
            Assert.Equal(1u, lChip.double_2_gain(0));
            Assert.Equal(1u, lChip.double_2_gain(-2.0));
            Assert.Equal(0xFFFFFFu, lChip.double_2_gain(1e9));
            Assert.Throws<Exception>(() => lChip.double_2_gain(1e-80));
        }
    }
}
