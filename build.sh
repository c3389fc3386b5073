#!/usr/bin/env bash
# Builds every project of All.sln, then runs the tests under Mono; prints any failure and ends with "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")"
dotnet build All.sln -c Release -nologo -v q -clp:ErrorsOnly
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
export MONO_IOMAP=all
mkdir -p TestResults
set +e
tests=$(grep -o '"tests\\[^"]*\.csproj"' All.sln | tr -d '"' | tr '\\' / | sed 's#/\([^/]*\)\.csproj$#/bin/Release/net48/\1.dll#')
mono "$runner" $tests -noshadow -nologo -parallel none -xml TestResults/results.xml
code=$?
set -e
read -r passed failed < <(grep -o '<assembly [^>]*' TestResults/results.xml | awk '{ for (i = 1; i <= NF; i++) { split($i, kv, "="); gsub(/"/, "", kv[2]); n[kv[1]] += kv[2] } } END { print n["passed"] + 0, n["failed"] + n["errors"] + 0 }')
[ "$failed" -eq 0 ] || sed -n '/result="Fail"\|<error /,/<\/failure>/p' TestResults/results.xml
echo "$passed passed, $failed failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ]
