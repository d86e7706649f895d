#!/usr/bin/env bash
# The test command: starts everything (scripts/start.sh: database, build, service), runs the tests, stops the service.
set -euo pipefail
cd "$(dirname "$0")/.."
scripts/start.sh
trap scripts/stop.sh EXIT
# Mono's test host can crash while loading assemblies; such a run (not a failing test) is run once more.
dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj -nologo 2>&1 | tee run/test.log || {
  grep -q 'Test host process crashed' run/test.log || exit 1
  dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj -nologo
}
