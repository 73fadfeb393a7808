#!/bin/bash
# Builds the program and its tests, then runs every test with xunit's console runner under mono
# in a virtual display (WinForms needs one), the board stand-in's pty shim preloaded.
# Ends with one line: N passed, N failed
set -o pipefail
cd "$(dirname "$0")/.."
./build.sh || exit 1
dotnet build tests/WELRATRA.Tests.csproj -nologo -v q || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
export LD_PRELOAD="$PWD/stubs/ptyserial.so" MONO_IOMAP=all WELRATRA_ROOT="$PWD"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/WELRATRA.Tests.dll -parallel none -noshadow "$@" | tee /tmp/welratra-tests.log
status=$?
summary=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" /tmp/welratra-tests.log | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$summary" ] || { total=0; errors=1; failed=0; skipped=0; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$status" -eq 0 ] && [ "$((failed + errors))" -eq 0 ]
