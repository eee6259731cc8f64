#!/bin/bash
# Builds the whole suite and runs the tests under mono; the last line is "N passed, N failed".
set -e
cd "$(dirname "$0")"
ROOT=$PWD
dotnet build Lorrorio.sln -nologo -v q -clp:ErrorsOnly
stubs/win32/build.sh
source ./env.sh
RUNNER=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
timeout 1800 mono "$RUNNER" "$ROOT/bin/Lorrorio.Tests.dll" -noshadow -parallel none -xml "$ROOT/bin/TestResults.xml" | tee "$ROOT/bin/TestResults.txt"
rc=${PIPESTATUS[0]}
set -e
total=$(grep -o 'total="[0-9]*"' "$ROOT/bin/TestResults.xml" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$ROOT/bin/TestResults.xml" | head -1 | tr -dc 0-9)
errors=$(grep -o 'errors="[0-9]*"' "$ROOT/bin/TestResults.xml" | head -1 | tr -dc 0-9)
skipped=$(grep -o 'skipped="[0-9]*"' "$ROOT/bin/TestResults.xml" | head -1 | tr -dc 0-9)
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ]
