#!/usr/bin/env bash
# The one test command: starts the site (build, database, web server), runs the xunit tests in
# tests/ against it under Mono, and always stops the site again. Exits with the tests' exit code.
set -uo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
LOG=/tmp/wrx-site/test-output.txt
export MONO_IOMAP=all
trap 'bash "$ROOT/scripts/stop-site.sh"' EXIT

bash "$ROOT/scripts/start-site.sh" || exit 1
dotnet test "$ROOT/tests/Welririx.MeterManagement.Water.Tests.csproj" --nologo 2>&1 | tee "$LOG"
RC=${PIPESTATUS[0]}
# dotnet test closes with "Passed!  - Failed: F, Passed: P, Skipped: S, ..."; said once more plainly.
sed -nE 's/^.*(Passed|Failed)! +- Failed: +([0-9]+), Passed: +([0-9]+), Skipped: +([0-9]+).*$/tests: \3 passed, \2 failed, \4 skipped/p' "$LOG" | tail -n 1
grep -q "^No test is available" "$LOG" && echo "tests: 0 passed, 0 failed"
exit "$RC"
