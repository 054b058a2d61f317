#!/usr/bin/env bash
# Builds every project of the solution and runs every test (under Mono). Needs the PostgreSQL that
# .ci/pg-up starts, at 127.0.0.1:$ERP_PG_PORT. Ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build ERP.sln -v q -nologo || exit 1
out=$(mktemp)
xvfb-run -a dotnet test ERP.sln --no-build -nologo -m:1 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
passed=$(grep -oE 'Passed: +[0-9]+' "$out" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$out" | awk '{s+=$2} END {print s+0}')
rm -f "$out"
echo "$passed passed, $failed failed"
[ "$rc" = 0 ] && [ "$failed" = 0 ]
