#!/usr/bin/env bash
# Builds every part, stub, example and the tests, then runs all tests under Mono (Windows Forms under Xvfb).
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build All.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none 2>&1 | tee /tmp/xunit-out.txt
rc=${PIPESTATUS[0]}
set -e
awk -F'[:,]' '/Tests  Total:/ { t=$2+0; e=$4+0; f=$6+0; s=$8+0; printf "%d passed, %d failed, %d skipped\n", t-e-f-s, e+f, s }' /tmp/xunit-out.txt
exit $rc
