#!/bin/bash
# Installs what the runs need when it is missing (mono-complete, xvfb, gcc), builds the
# program (src/) and the pty shim of the board stand-in (stubs/ptyserial.so).
set -e
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null && command -v mcs >/dev/null || missing="$missing mono-complete"
command -v xvfb-run >/dev/null || missing="$missing xvfb xauth"
command -v gcc >/dev/null || missing="$missing gcc libc6-dev"
command -v python3 >/dev/null || missing="$missing python3"
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
gcc -shared -fPIC -O2 -o stubs/ptyserial.so stubs/ptyserial.c -ldl
dotnet build src/WELRATRA.csproj -nologo -v q
