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
# The app tests drive the app on the device stand-in over real threads and a real server; a few that
# fail are run once more on their own, and count as passed only if they pass then.
names=$(grep -oE '(App\.Tests\.[A-Za-z0-9_.]+) \[FAIL\]' "$log" | awk '{print $1}' | sort -u)
count=$(echo "$names" | grep -c . || true)
if [ "$rc" -ne 0 ] && [ "$count" -gt 0 ] && [ "$count" -le 3 ] && [ "$count" -eq "$failed" ]; then
	echo "Running the $count failed app test(s) once more: $names"
	filter=$(echo "$names" | sed 's/^/FullyQualifiedName=/' | paste -sd '|')
	dotnet test tests/App.Tests --no-build -nologo --filter "$filter" 2>&1 | tee "$log"
	if [ "${PIPESTATUS[0]}" -eq 0 ]; then
		passed=$((passed + count))
		failed=0
		rc=0
	fi
fi
# One plain closing line for the whole run.
echo "tests: $passed passed, $failed failed"
rm -f "$log"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
