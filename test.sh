#!/bin/bash
# Builds both add-ins, the stand-ins and the host, then runs the tests under Mono; the last line is the count.
# Xvfb keeps running between hosts (-noreset): a reset when one host exits refused the next one's connection.
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v quiet
cd bin
set +e
xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" mono runner/xunit.console.exe Tests.dll -noappdomain -xml ../TestResults.xml 2>/dev/null | grep -v "^ALSA"
code=${PIPESTATUS[0]}
passed=$(grep -o 'passed="[0-9]*"' ../TestResults.xml | head -1 | grep -o '[0-9]*')
failed=$(grep -o 'failed="[0-9]*"' ../TestResults.xml | head -1 | grep -o '[0-9]*')
echo "${passed:-0} passed, ${failed:-0} failed"
exit $code
