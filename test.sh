#!/usr/bin/env bash
# Builds the screen and its tests, then runs the tests under Mono with xunit's console runner.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/Ixlelin.UserPanel.Tests.csproj -nologo -v q || exit 1
PACKAGES=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mkdir -p .run
MONO_IOMAP=all mono "$PACKAGES/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Ixlelin.UserPanel.Tests.dll -noappdomain -parallel none -xml .run/tests.xml
rc=$?
python3 -c "import sys,xml.etree.ElementTree as E; a=E.parse(sys.argv[1]).getroot().find('assembly'); print('tests: %s passed, %s failed' % (a.get('passed'), int(a.get('failed'))+int(a.get('errors'))))" .run/tests.xml || exit 1
exit $rc
