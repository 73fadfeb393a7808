#!/bin/bash
# Runs the example on the board stand-in (SSI mode) with an LMU's scale and reading registers
# preset: VSCALE 400 and ISCALE 20 (registers 0x189, 0x18C), phase A's V 4823450 and I 2097152
# (0x81, 0xBA), which the LMU reads as 230 V and 5 A.
set -e
cd "$(dirname "$0")/.."
./build.sh
dotnet build examples/Example.csproj -nologo -v q
python3 stubs/board.py /tmp/welratra-example --ssi 0x189=400 0x18C=20 0x81=4823450 0xBA=2097152 &
board=$!
trap 'kill $board 2>/dev/null' EXIT
sleep 1
export LD_PRELOAD="$PWD/stubs/ptyserial.so"
if [ -z "$DISPLAY" ]; then run="xvfb-run -a"; fi
$run mono examples/bin/Debug/net48/Example.exe /tmp/welratra-example
