using System.Collections.Generic;

namespace WELREVEX_BASE
{
    /// <summary>
    /// Stand-in for the FTDI 2232D USB-SPI bridge, its driver and the chip behind it; there is no
    /// hardware here. Each frame written is taken as a whole chip select cycle, and its answer
    /// waits in myReply for ReadWrite and Read. Frames by their first byte:
    /// 0x01 6610 register, 0x03 6610 paged register, 0x07 6610 lock/unlock, 0x2_ MAXQ3103 read,
    /// 0xA_ MAXQ3103 write. Any other first byte (the 0xff dummy byte) is ignored.
    /// </summary>
    public class FTDI_2232D
    {
        /// <summary>
        /// Paged register 74, address 1, takes the erase command; flash is pages 0 to 63.
        /// </summary>
        private const int FLASH_CONTROL_PAGE = 74;
        private const int FLASH_CONTROL_ADDR = 1;
        private const uint FLASH_ERASE = 0x570000;
        private const int FLASH_PAGES = 64;

        /// <summary>
        /// The lock/unlock frame: these nine bytes unlock the flash, any other 0x07 frame locks it.
        /// </summary>
        private static readonly byte[] UNLOCK_KEY = { 0x07, 0xf9, 0xe6, 0xbd, 0x8e, 0x16, 0x2f, 0x59, 0x26 };

        // The chip's memory is static, so it outlives a reconnect and a new bridge object.
        // 6610 registers 0 to 63, 6610 pages 0 to 127 of 64 words, MAXQ3103 12-bit addresses.
        private static uint[] myRegisters = new uint[64];
        private static uint[,] myPages = new uint[128, 64];
        private static uint[] myMaxqRegisters = new uint[4096];
        private static bool myUnlocked = false;

        private bool myIsOpen;
        private string myID;
        private Queue<byte> myReply;

        public FTDI_2232D()
        {
            myIsOpen = false;
            myID = "FTDI_2232D";
            myReply = new Queue<byte>();
        }

        public bool IsOpen
        {
            get { return myIsOpen; }
        }

        public void Connect()
        {
            Connect(true);
        }

        /// <summary>
        /// lFast picks the SPI clock on the bridge; the stand-in has no clock, so both open alike.
        /// </summary>
        public void Connect(bool lFast)
        {
            myIsOpen = true;
        }

        public void Disconnect()
        {
            myIsOpen = false;
            myReply.Clear();
        }

        public void SetID(string lID)
        {
            myID = lID;
        }

        public string GetDeviceID()
        {
            return myID;
        }

        public void Write(byte[] lTx, uint lTxCount)
        {
            if (myIsOpen)
            {
                Transfer(lTx, lTxCount);
            }
        }

        /// <summary>
        /// The chip sees the bytes whatever the chip select; the callers send only the dummy byte
        /// this way.
        /// </summary>
        public void Write(uint lCS, byte[] lTx, uint lTxCount)
        {
            Write(lTx, lTxCount);
        }

        public uint ReadWrite(byte[] lTx, uint lTxCount, ref byte[] lRx, uint lRxCount)
        {
            if (!myIsOpen)
            {
                return 0;
            }
            Transfer(lTx, lTxCount);
            return Read(ref lRx, lRxCount);
        }

        /// <summary>
        /// Returns the count read: the rest of the last frame's answer, up to lRxCount bytes.
        /// </summary>
        public uint Read(ref byte[] lRx, uint lRxCount)
        {
            uint lCount = 0;
            while (myIsOpen && (lCount < lRxCount) && (myReply.Count > 0))
            {
                lRx[lCount] = myReply.Dequeue();
                lCount++;
            }
            return lCount;
        }

        /// <summary>
        /// The chip's side of one frame of lTxCount bytes.
        /// </summary>
        private void Transfer(byte[] lTx, uint lTxCount)
        {
            myReply.Clear();
            if (lTx[0] == 0x01)
            {
                // Register: address in bits 7..2, bit 1 set for a write; 24-bit data, most
                // significant byte first.
                int lAddress = lTx[1] >> 2;
                if ((lTx[1] & 2) != 0)
                {
                    myRegisters[lAddress] = GetWord(lTx, 2, 3);
                }
                else
                {
                    PutWord(myRegisters[lAddress], 3);
                }
            }
            else if (lTx[0] == 0x03)
            {
                // Paged register: bit 7 of the page byte marks the 24-bit pages (64 to 75 go out as
                // 0xC0 to 0xCB); without it the words are 16 bits.
                int lPage = lTx[1] & 0x7f;
                int lWidth = ((lTx[1] & 0x80) != 0) ? 3 : 2;
                int lAddress = lTx[2] >> 2;
                if ((lTx[2] & 2) != 0)
                {
                    uint lData = GetWord(lTx, 3, lWidth);
                    // Flash takes no write while locked.
                    if ((lPage >= FLASH_PAGES) || myUnlocked)
                    {
                        myPages[lPage, lAddress] = lData;
                    }
                    if ((lPage == FLASH_CONTROL_PAGE) && (lAddress == FLASH_CONTROL_ADDR) && (lData == FLASH_ERASE) && myUnlocked)
                    {
                        // The erase is done at once, so the busy bit never shows.
                        for (int lFlashPage = 0; lFlashPage < FLASH_PAGES; lFlashPage++)
                        {
                            for (int lWord = 0; lWord < 64; lWord++)
                            {
                                myPages[lFlashPage, lWord] = 0xffff;
                            }
                        }
                    }
                }
                else
                {
                    PutWord(myPages[lPage, lAddress], lWidth);
                }
            }
            else if (lTx[0] == 0x07)
            {
                myUnlocked = (lTxCount == UNLOCK_KEY.Length);
                for (int i = 0; myUnlocked && (i < UNLOCK_KEY.Length); i++)
                {
                    myUnlocked = (lTx[i] == UNLOCK_KEY[i]);
                }
            }
            else if ((lTx[0] & 0xf0) == 0x20)
            {
                // MAXQ3103 read: 0x41, then the four data bytes least significant first.
                int lAddress = ((lTx[0] & 0x0f) << 8) | lTx[1];
                uint lData = myMaxqRegisters[lAddress];
                myReply.Enqueue(0x41);
                for (int i = 0; i < 4; i++)
                {
                    myReply.Enqueue((byte)(lData >> (8 * i)));
                }
            }
            else if ((lTx[0] & 0xf0) == 0xa0)
            {
                // MAXQ3103 write: the data least significant first; two 0x41 bytes acknowledge.
                int lAddress = ((lTx[0] & 0x0f) << 8) | lTx[1];
                uint lData = 0;
                for (int i = 0; i < 4; i++)
                {
                    lData |= (uint)lTx[2 + i] << (8 * i);
                }
                myMaxqRegisters[lAddress] = lData;
                myReply.Enqueue(0x41);
                myReply.Enqueue(0x41);
            }
        }

        /// <summary>
        /// A word of lWidth bytes at lStart, most significant first.
        /// </summary>
        private uint GetWord(byte[] lTx, int lStart, int lWidth)
        {
            uint lData = 0;
            for (int i = lStart; i < lStart + lWidth; i++)
            {
                lData = (lData << 8) | lTx[i];
            }
            return lData;
        }

        private void PutWord(uint lData, int lWidth)
        {
            for (int i = lWidth - 1; i >= 0; i--)
            {
                myReply.Enqueue((byte)(lData >> (8 * i)));
            }
        }
    }
}
