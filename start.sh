#!/bin/bash
# Starts WELRATRA against the stand-ins: ./start.sh DEVICE_CLASS [ADDR=VALUE ...]
# Serial devices get the board stand-in on a pseudo-terminal (text mode for EMC_DEVICE_CLI and
# _6610_OMU, SSI mode for the others) with its registers preset from ADDR=VALUE; the SPI devices
# and MAXQ3103_V2_22 use the FTDI stand-in inside the program.
set -e
cd "$(dirname "$0")"
[ -n "$1" ] || { echo "usage: ./start.sh DEVICE_CLASS [ADDR=VALUE ...]"; exit 1; }
./build.sh
class="$1"; shift
port=/tmp/welratra-board
case "$class" in
    EMC_DEVICE_SPI*|MAXQ3103_V2_22) port=FTDI ;;
    EMC_DEVICE_CLI|_6610_OMU) python3 stubs/board.py "$port" "$@" & board=$! ;;
    *) python3 stubs/board.py "$port" --ssi "$@" & board=$! ;;
esac
trap '[ -n "$board" ] && kill $board 2>/dev/null' EXIT
sleep 1
export LD_PRELOAD="$PWD/stubs/ptyserial.so" MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then run="xvfb-run -a"; fi
$run mono src/bin/Debug/net48/WELRATRA.exe "$class" "$port"
