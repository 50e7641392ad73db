#!/usr/bin/env bash
# Installs what the build needs (Mono), builds every project and runs the tests under Mono.
set -uo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null 2>&1; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel >/dev/null || exit 1
fi
export MONO_IOMAP=all
dotnet build PrintStand.slnx -nologo -v q -clp:ErrorsOnly || exit 1
log=$(mktemp)
dotnet test PrintStand.slnx --no-build -nologo 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
# One plain closing line for the whole run.
echo "tests: $passed passed, $failed failed"
rm -f "$log"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
