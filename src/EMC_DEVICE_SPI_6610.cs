/*
 * Drives a device over SPI on chip selects 3 and 4, adding register, paged-register and flash
 * access to the base SPI connection. Every transaction writes a framed command, then a one-byte
 * dummy write: on chip select 3 after reads, 4 after writes. Flash and status access go through
 * paged registers. The flash helpers fold flat addresses into 64-word pages, and the Safe and Vote
 * variants send the nine-byte unlock sequence before each access. The vote reader repeats triple
 * reads until they agree and paged register 74 reports no SPI error; MassErase polls the busy bit
 * in that same register.
 */
using WELREVEX_BASE;

namespace WELRATRA
{
    #region Direct SPI Class cs=3 and cs=4
    public class EMC_DEVICE_SPI_6610 : EMC_DEVICE_SPI
    {
        #region FLASH REGISTERS

        /// <summary>
        /// Status bits in the 24-bit value of paged register 74, address 0, as read by FlashBusy
        /// (bit 18) and SPIERR (bit 23).
        /// </summary>
        private const uint FLASH_BUSY = (1u << 18);
        private const uint SPI_ERR = (1u << 23);

        #endregion
        #region private_settings
        protected int COMMAND_ADDR;
        #endregion

        /// <summary>
        /// Marks the protocol as SPI and turns on both base-class 24-bit register flags.
        /// </summary>
        public EMC_DEVICE_SPI_6610()
        {
            COMMAND_ADDR = 0;
            myProtocol = "SPI";
            AllowGetRegister24 = true;
            AllowSetRegister24 = true;
        }
        #region DEDICATED METHODS

        /// <summary>
        /// Sends nine bytes from a 256-byte buffer as one write, followed by the dummy write on
        /// chip select 4; does nothing without a connection.
        /// </summary>
        public void UnlockFPI()
        {
            if (myConnection != null)
            {
                try
                {
                    uint NumofBytes = 9;
                    byte[] data = new byte[256];
                    data[0] = 7;
                    data[1] = 0xf9;
                    data[2] = 0xe6;
                    data[3] = 0xbd;
                    data[4] = 0x8e;
                    data[5] = 0x16;
                    data[6] = 0x2f;
                    data[7] = 0x59;
                    data[8] = 0x26;

                    myConnection.Write(data, NumofBytes);
                    DummyWrite(4);
                }
                catch
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Sends the same first three bytes as UnlockFPI with the other six zeroed, followed by the
        /// same dummy write.
        /// </summary>
        public void LockFPI()
        {
            if (myConnection != null)
            {
                try
                {
                    uint NumofBytes = 9;
                    byte[] data = new byte[256];
                    data[0] = 7;
                    data[1] = 0xf9;
                    data[2] = 0xe6;
                    data[3] = 0x00;
                    data[4] = 0x00;
                    data[5] = 0x00;
                    data[6] = 0x00;
                    data[7] = 0x00;
                    data[8] = 0x00;

                    myConnection.Write(data, NumofBytes);
                    DummyWrite(4);
                }
                catch
                {
                    throw;
                }
            }

        }

        /// <summary>
        /// Unlocks, then reads paged register 74, address 0; page 74 lies in 64–75, so the read
        /// returns 3 bytes and bit 18 is within the returned value.
        /// </summary>
        public bool FlashBusy()
        {
            try
            {
                UnlockFPI();
                uint readval = FLASH_BUSY;
                GetPagedRegister(74, 0, ref readval);
                if ((readval & FLASH_BUSY) != 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                throw;
            }
        }

        public bool MassErase()
        {
            try
            {
                UnlockFPI();
                // Writes the erase command to paged register 74, address 1. The call then blocks,
                // polling address 0 until the busy bit clears. With no link it returns false.
                if (!SetPagedRegister(74, 1, 0x570000)) return false;
                do { }
                while (FlashBusy());
                return true;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Splits a flat word address into page and offset; for example 130 gives page 2, offset 2.
        /// </summary>
        public bool GetFlash(int addr, ref uint data)
        {
            try
            {
                return GetFlash(addr / 64, addr % 64, ref data);
            }
            catch
            {
                throw;
            }
        }
        public bool GetFlash(int page, int addr, ref uint data)
        {
            try
            {
                // Both values are reduced modulo 64, so pages 64–75 are never reached here and
                // flash reads always use the 2-byte word width; page 66 becomes page 2.
                return GetPagedRegister(page % 64, addr % 64, ref data);
            }
            catch
            {
                throw;
            }
        }
        public bool SetFlash(int addr, uint data)
        {
            try
            {
                return SetFlash(addr / 64, addr % 64, data);
            }
            catch
            {
                throw;
            }
        }
        public bool SetFlash(int page, int addr, uint data)
        {
            try
            {
                // Keeps the low 16 bits, matching the 2-byte width that every page below 64 uses.
                data &= 0xffff;
                return SetPagedRegister(page % 64, addr % 64, data);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Unlocks before the access; the plain GetFlash and SetFlash overloads send no unlock.
        /// </summary>
        public bool GetFlashSafe(int addr, ref uint data)
        {
            try
            {
                UnlockFPI();
                return GetFlash(addr, ref data);
            }
            catch
            {
                throw;
            }
        }
        public bool SetFlashSafe(int addr, uint data)
        {
            try
            {
                UnlockFPI();
                return SetFlash(addr, data);
            }
            catch
            {
                throw;
            }
        }
        public bool GetFlashSafe(int page, int addr, ref uint data)
        {
            try
            {
                UnlockFPI();
                return GetFlash(page, addr, ref data);
            }
            catch
            {
                throw;
            }
        }
        public bool SetFlashSafe(int page, int addr, uint data)
        {
            try
            {
                UnlockFPI();
                return SetFlash(page, addr, data);
            }
            catch
            {
                throw;
            }
        }

        public bool GetFlashVote(int addr, ref uint data)
        {
            try
            {
                return GetFlashVote(addr / 64, addr % 64, ref data);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the same modulo-64 folding as GetFlash before voting.
        /// </summary>
        public bool GetFlashVote(int page, int addr, ref uint data)
        {
            return GetPagedVote(page % 64, addr % 64, ref data);
        }

        /// <summary>
        /// Unlike GetFlashVote, the page is not reduced modulo 64: 4700 gives page 73, offset 28, a
        /// 3-byte register, while GetFlashVote(4700) reads page 9 with 2 bytes.
        /// </summary>
        public bool GetPagedVote(int addr, ref uint data)
        {
            return GetPagedVote(addr / 64, addr % 64, ref data);
        }

        /// <summary>
        /// Reads the same register three times, each after its own unlock. It returns only when all
        /// three reads match and no SPI error is flagged, or false when there is no link to read.
        /// There is no retry limit.
        /// </summary>
        public bool GetPagedVote(int page, int addr, ref uint data)
        {
            // Seeded with three different values so the loop body runs at least once.
            uint[] readval = new uint[3];
            readval[0] = 0;
            readval[1] = 1;
            readval[2] = 2;
            try
            {
                while ((readval[0] != readval[1]) || (readval[0] != readval[2]))
                {
                    UnlockFPI();
                    // Only the first read's result is checked for a missing connection; the other
                    // two reads go through the same connection.
                    if (!GetPagedRegister(page, addr, ref readval[0])) return false;
                    UnlockFPI();
                    GetPagedRegister(page, addr, ref readval[1]);
                    UnlockFPI();
                    GetPagedRegister(page, addr, ref readval[2]);
                    // SPIERR unlocks and reads register 74 again, so each round costs four unlocks
                    // and four paged reads; on an error the seeds are restored to force another
                    // round.
                    if (SPIERR())
                    {
                        readval[0] = 0;
                        readval[1] = 1;
                        readval[2] = 2;
                    }
                }
                // data is assigned only after the reads agree. Other failures surface as
                // exceptions.
                data = readval[0];
                return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region EMC_DEVICE METHODS (overrides);
        /// <summary>
        /// Always uses the 3-byte transfer of GetRegister24.
        /// </summary>
        public override bool GetRegister(int address, ref uint data)
        {
            return GetRegister24(address, ref data);
        }

        public override bool GetRegister24(int address, ref uint data)
        {
            if (myConnection != null)
            {
                try
                {
                    uint numofBytesToWrite = 2;
                    byte[] writedata = new byte[256];
                    uint numofBytestoread = 3;
                    byte[] readdata = new byte[256];
                    writedata[0] = 0x01;
                    // The register address goes in bits 7–2, with bit 1 clear for a read; the byte
                    // cast keeps only the low 8 bits, so addresses 0–63 are distinct and 64 wraps
                    // to 0.
                    writedata[1] = (byte)(address << 2);

                    myConnection.ReadWrite(writedata, numofBytesToWrite, ref readdata, numofBytestoread);
                    DummyWrite(3);

                    // Assembles the three returned bytes most significant first: 0x12, 0x34, 0x56
                    // becomes 0x123456.
                    data = 0;
                    data += (uint)(readdata[0] << 16);
                    data += (uint)(readdata[1] << 8);
                    data += (uint)(readdata[2]);
                    return true;
                }
                catch
                {
                    throw;
                }
            }
            return false;
        }

        public override bool SetRegister(int address, uint data)
        {
            return SetRegister24(address, data);
        }
        public override bool SetRegister24(int address, uint data)
        {
            if (myConnection != null)
            {
                try
                {
                    uint numofBytesToWrite = 5;
                    byte[] writedata = new byte[256];
                    writedata[0] = 0x01;
                    // Sets bit 1 of the address byte to mark a write: address 3 gives 0x0E, where
                    // the read uses 0x0C.
                    writedata[1] = (byte)((address << 2) + 2);
                    // Sends the low 24 bits most significant first; higher bits of data are
                    // dropped.
                    writedata[2] = (byte)((data >> 16) & 0xff);
                    writedata[3] = (byte)((data >> 8) & 0xff);
                    writedata[4] = (byte)(data & 0xff);
                    myConnection.Write(writedata, numofBytesToWrite);
                    DummyWrite(4);
                    return true;
                }
                catch
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a paged register through command byte 0x03, sending page and address bytes, then
        /// reading back 2 or 3 bytes as chosen by GetWordWidth; returns false without a connection.
        /// </summary>
        public virtual bool GetPagedRegister(int page, int address, ref uint data)
        {
            if (myConnection != null)
            {
                try
                {
                    uint numofBytesToWrite = 3;
                    byte[] writedata = new byte[256];
                    uint numofBytestoread = 3;
                    byte[] readdata = new byte[256];
                    writedata[0] = 0x03;
                    // Adds 0x80 to pages 64–75, the same range GetWordWidth treats as 3 bytes
                    // wide; page 74 becomes 0xCA.
                    writedata[1] = (byte)((((page <= 75) && (page >= 64)) ? (0x80) : 00) + page);
                    writedata[2] = (byte)(address << 2);
                    // 2-byte pages read two bytes and assemble them high byte first, e.g. 0xAB,
                    // 0xCD gives 0xABCD.
                    if (GetWordWidth(page) == 2)
                    {
                        numofBytestoread = 2;
                        myConnection.ReadWrite(writedata, numofBytesToWrite, ref readdata, numofBytestoread);
                        DummyWrite(3);
                        data = 0;
                        data += (uint)(readdata[0] << 8);
                        data += (uint)(readdata[1]);
                        return true;
                    }
                    numofBytestoread = 3;
                    myConnection.ReadWrite(writedata, numofBytesToWrite, ref readdata, numofBytestoread);
                    DummyWrite(3);

                    data = 0;
                    data += (uint)(readdata[0] << 16);
                    data += (uint)(readdata[1] << 8);
                    data += (uint)(readdata[2]);
                    return true;

                }
                catch
                {
                    throw;
                }
            }
            return false;
        }
        public virtual bool SetPagedRegister(int page, int address, uint data)
        {
            if (myConnection != null)
            {
                try
                {
                    uint numofBytesToWrite = 6;
                    byte[] writedata = new byte[256];
                    writedata[0] = 0x03;
                    // Same page byte as GetPagedRegister; the address byte gains bit 1 to mark a
                    // write.
                    writedata[1] = (byte)((((page <= 75) && (page >= 64)) ? (0x80) : 00) + page);
                    writedata[2] = (byte)((address << 2) + 2);
                    // For 2-byte pages only the low 16 bits are sent, in a 5-byte frame; 3-byte
                    // pages send the low 24 bits in 6 bytes.
                    if (GetWordWidth(page) == 2)
                    {
                        numofBytesToWrite = 5;
                        writedata[3] = (byte)((data >> 8) & 0xff);
                        writedata[4] = (byte)(data & 0xff);
                        myConnection.Write(writedata, numofBytesToWrite);
                        DummyWrite(4);
                        return true;
                    }
                    numofBytesToWrite = 6;
                    writedata[3] = (byte)((data >> 16) & 0xff);
                    writedata[4] = (byte)((data >> 8) & 0xff);
                    writedata[5] = (byte)(data & 0xff);
                    myConnection.Write(writedata, numofBytesToWrite);
                    DummyWrite(4);
                    return true;
                }
                catch
                {
                    throw;
                }
            }
            return false;
        }







        #endregion

        /// <summary>
        /// Returns 3 only for pages 64 through 75 inclusive; every other page, including negative
        /// ones, is 2 bytes wide.
        /// </summary>
        private int GetWordWidth(int page)
        {
            if ((page > 75) || (page < 64))
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// Unlocks and reads register 74, address 0, reporting bit 23; GetPagedVote calls it after
        /// each triple read.
        /// </summary>
        public bool SPIERR()
        {
            try
            {
                uint readval = 0;
                UnlockFPI();
                GetPagedRegister(74, 0, ref readval);
                if ((readval & SPI_ERR) != 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                throw;
            }
        }


    }

    #endregion
}
