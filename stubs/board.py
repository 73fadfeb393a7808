#!/usr/bin/env python3
# Stand-in for the serial boards WELRATRA talks to through a serial port: the text boards
# (EMC_DEVICE_CLI, _6610_OMU, MAXQ) and the SSI boards (EMC_DEVICE_SSI and its subclasses). There
# is no board and no serial port here: it answers on a pseudo-terminal from its own register memory.
#
# usage: python3 stubs/board.py PATH [--ssi] [--address N] [ADDR=VALUE ...]
#   PATH         path the pseudo-terminal is linked at (an existing link is replaced)
#   --ssi        answer SSI frames instead of text commands
#   --address N  the SSI board address (default 1)
#   ADDR=VALUE   a register's start value (else 0); 0x.. is hex, else decimal;
#                ]ADDR=VALUE sets a CE register of the text mode
# It runs until killed; SIGTERM or Ctrl+C removes the link. Mono's SerialPort opens the link only
# with stubs/ptyserial.so preloaded (LD_PRELOAD), see ptyserial.c.
#
# Text mode: every byte is echoed (but Ctrl+Z); a line ends at '\r'; the reply after the echo is
# "\n", the value line when there is one, then ">".
#   )A$  )A      register A read in hex          )A?     read in decimal ("+12", "-3", "+1.5";
#                                                        a hex value reads as signed 32 bits)
#   )A=V         write hex V                     )A=+D   )A=-D  write decimal D
#   ]A.. [A..    the same on the CE registers (CLI boards write ']', MAXQ writes '[')
#   ]U )U CE0 CE1  acknowledged                  I       an info line; anything else "?"
#   Ctrl+Z       auto-reporting on/off: a line of all ')' register values in hex every 100 ms
#   )27B=40B     the OMU time measurement command: done at once, 27B then reads B
# SSI mode: frames 0xAA, length (whole frame), commands, checksum (all bytes sum to 0):
#   A3 lo hi SET_ADDRESS; E1/E2/E3 READ_8/16/24; D1/D2/D3 + data WRITE_8/16/24 (low byte first);
#   C0 disconnect target; C1..CE select target 1..14; CF n select target n.
#   Replies: reads 0xAA, length, data (low byte first), checksum; else 0xAD; bad checksum 0xBD;
#   unknown command 0xBC. After a disconnect, or while another address is selected, it is silent.
#   A 24-bit 0xACnn00 written to register 0 is an access command: nn 00/01 erase calibration page
#   0/1 (flash words nn*64.. and the saved calibration), 02 save calibration (a copy of the
#   registers), 07 flash write (flash[reg 254] = reg 255), 0E run code (restart: registers back to
#   their start values and the saved calibration).
# Both modes: an Intel-hex record (':' when no line or frame is open, not echoed) is answered 'P'
# when its checksum holds, 'R' when not.

import os
import select
import signal
import sys
import time
import tty

REPORT_PERIOD = 0.1
COMMAND_ADDR = 0
FLASH_ADDR_REG = 254
FLASH_DATA_REG = 255
FLASH_PAGE_WORDS = 64


class Board:
    def __init__(self, lFd, lSSI, lAddress, lStart, lStartCE):
        self.myFd = lFd
        self.mySSI = lSSI
        self.myAddress = lAddress
        self.myStart = lStart
        self.myRegisters = dict(lStart)
        self.myCE = dict(lStartCE)
        self.myLine = ""            # text command being typed
        self.myRecord = None        # hex record being received
        self.myFrame = bytearray()  # SSI frame being received
        self.mySelected = True
        self.myPointer = 0          # SSI register address
        self.myFlash = {}           # flash words written; missing ones read erased (0xFFFF)
        self.myCalibration = {}
        self.myAuto = False
        self.myLastReport = 0.0

    def send(self, lData):
        if isinstance(lData, str):
            lData = lData.encode("latin-1")
        os.write(self.myFd, lData)

    def receive(self, lByte):
        if self.myRecord is not None:
            self.record_byte(lByte)
        elif self.mySSI:
            self.ssi_byte(lByte)
        else:
            self.text_byte(lByte)

    def tick(self):
        if self.myAuto and time.time() - self.myLastReport >= REPORT_PERIOD:
            self.myLastReport = time.time()
            lValues = [hex_value(self.myRegisters[a]) for a in sorted(self.myRegisters)]
            self.send(" ".join("%X" % v for v in lValues) + "\r\n")

    # Intel-hex record: ':', count, address, type, data, checksum; its length follows from count.
    def record_byte(self, lByte):
        self.myRecord += chr(lByte)
        if len(self.myRecord) < 3:
            return
        try:
            lCount = int(self.myRecord[1:3], 16)
            if len(self.myRecord) < 11 + 2 * lCount:
                return
            lGood = sum(bytes.fromhex(self.myRecord[1:])) & 0xFF == 0
        except ValueError:
            lGood = False
        self.myRecord = None
        self.send("P" if lGood else "R")

    # Text mode
    def text_byte(self, lByte):
        if lByte == 0x1A:
            self.myAuto = not self.myAuto
            return
        if lByte == ord(":") and self.myLine == "":
            self.myRecord = ":"
            return
        self.send(bytes([lByte]))
        if lByte == 13:
            lValue = self.text_command(self.myLine.strip())
            self.myLine = ""
            self.send("\n" + ("" if lValue is None else lValue + "\r\n") + ">")
        elif lByte != 10:
            self.myLine += chr(lByte)

    def text_command(self, lLine):
        if lLine in ("", "]U", ")U", "CE0", "CE1"):
            return None
        if lLine == "I":
            return "WELRATRA board stand-in, text mode, %d registers, %d CE registers" % (
                len(self.myRegisters), len(self.myCE))
        if lLine[:1] not in (")", "]", "["):
            return "?"
        lSpace = self.myRegisters if lLine[0] == ")" else self.myCE
        lAddress, lWrite, lValue = lLine[1:].partition("=")
        try:
            if lWrite:
                lAddress = int(lAddress, 16)
                if lValue.startswith(("+", "-")):
                    lSpace[lAddress] = float(lValue.lstrip("+"))
                    if lSpace[lAddress] == int(lSpace[lAddress]):
                        lSpace[lAddress] = int(lSpace[lAddress]) & 0xFFFFFFFF
                else:
                    lSpace[lAddress] = int(lValue, 16) & 0xFFFFFFFF
                if lSpace is self.myRegisters and lAddress == 0x27B:
                    # the OMU's command register: bit 10 starts the time measurement and clears
                    # when it is done
                    lSpace[lAddress] = hex_value(lSpace[lAddress]) & ~0x400
                return None
            if lAddress.endswith("?"):
                lData = lSpace.get(int(lAddress[:-1], 16), 0)
                if isinstance(lData, int) and lData >= 0x80000000:
                    lData -= 0x100000000
                return ("+" if lData >= 0 else "") + repr(lData)
            return "%X" % hex_value(lSpace.get(int(lAddress.rstrip("$"), 16), 0))
        except ValueError:
            return "?"

    # SSI mode
    def ssi_byte(self, lByte):
        if not self.myFrame:
            if lByte == 0xAA:
                self.myFrame.append(lByte)
            elif lByte == ord(":"):
                self.myRecord = ":"
            return
        self.myFrame.append(lByte)
        if len(self.myFrame) >= 2 and len(self.myFrame) >= self.myFrame[1]:
            lFrame = bytes(self.myFrame)
            self.myFrame = bytearray()
            self.ssi_frame(lFrame)

    def ssi_frame(self, lFrame):
        if sum(lFrame) & 0xFF:
            if self.mySelected:
                self.send(b"\xbd")
            return
        lReply = self.mySelected
        lData = bytearray()
        lUnknown = False
        i = 2
        while i < len(lFrame) - 1:
            lCommand = lFrame[i]
            i += 1
            if 0xC0 <= lCommand <= 0xCF:
                lTarget = lCommand - 0xC0
                if lCommand == 0xCF:
                    lTarget = lFrame[i]
                    i += 1
                # a disconnect is still acknowledged by the board it releases
                lReply = (lTarget == 0 and self.mySelected) or lTarget == self.myAddress
                self.mySelected = lTarget == self.myAddress
            elif not self.mySelected:
                continue
            elif lCommand == 0xA3:
                self.myPointer = lFrame[i] | (lFrame[i + 1] << 8)
                i += 2
            elif 0xE1 <= lCommand <= 0xE3:
                lValue = self.myRegisters.get(self.myPointer, 0)
                lData += hex_value(lValue).to_bytes(4, "little")[:lCommand - 0xE0]
            elif 0xD1 <= lCommand <= 0xD3:
                lSize = lCommand - 0xD0
                self.ssi_write(self.myPointer, int.from_bytes(lFrame[i:i + lSize], "little"))
                i += lSize
            else:
                lUnknown = True
                break
        if not lReply:
            return
        if lUnknown:
            self.send(b"\xbc")
        elif lData:
            lOut = bytearray([0xAA, len(lData) + 3]) + lData
            self.send(lOut + bytes([-sum(lOut) & 0xFF]))
        else:
            self.send(b"\xad")

    def ssi_write(self, lAddress, lValue):
        self.myRegisters[lAddress] = lValue
        if lAddress != COMMAND_ADDR or lValue >> 16 != 0xAC:
            return
        lOperation = (lValue >> 8) & 0xFF
        if lOperation in (0x00, 0x01):
            for a in range(lOperation * FLASH_PAGE_WORDS, (lOperation + 1) * FLASH_PAGE_WORDS):
                self.myFlash.pop(a, None)
            self.myCalibration = {}
        elif lOperation == 0x02:
            self.myCalibration = dict(self.myRegisters)
        elif lOperation == 0x07:
            lFlashAddress = self.myRegisters.get(FLASH_ADDR_REG, 0)
            self.myFlash[lFlashAddress] = self.myRegisters.get(FLASH_DATA_REG, 0) & 0xFFFF
        elif lOperation == 0x0E:
            self.myRegisters = dict(self.myStart)
            self.myRegisters.update(self.myCalibration)


def hex_value(lValue):
    # a register written in decimal holds a float; read in hex it gives its whole part
    return int(lValue) & 0xFFFFFFFF


def main(lArgs):
    lSSI = False
    lAddress = 1
    lStart = {}
    lStartCE = {}
    lPath = None
    while lArgs:
        lArg = lArgs.pop(0)
        if lArg == "--ssi":
            lSSI = True
        elif lArg == "--address":
            lAddress = int(lArgs.pop(0), 0)
        elif "=" in lArg:
            lKey, lValue = lArg.split("=", 1)
            lSpace = lStartCE if lKey[:1] in ("]", "[") else lStart
            lSpace[int(lKey.lstrip("])["), 0)] = int(lValue, 0)
        elif lPath is None:
            lPath = lArg
        else:
            sys.exit("usage: board.py PATH [--ssi] [--address N] [ADDR=VALUE ...]")
    if lPath is None:
        sys.exit("usage: board.py PATH [--ssi] [--address N] [ADDR=VALUE ...]")

    lMaster, lSlave = os.openpty()
    tty.setraw(lSlave)
    if os.path.lexists(lPath):
        os.unlink(lPath)
    os.symlink(os.ttyname(lSlave), lPath)

    def stop(lSignal, lFrame):
        if os.path.islink(lPath):
            os.unlink(lPath)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    # the slave stays open here too, so the master does not fail while no program has it open
    lBoard = Board(lMaster, lSSI, lAddress, lStart, lStartCE)
    while True:
        if select.select([lMaster], [], [], REPORT_PERIOD)[0]:
            for lByte in os.read(lMaster, 4096):
                lBoard.receive(lByte)
        lBoard.tick()


if __name__ == "__main__":
    main(sys.argv[1:])
