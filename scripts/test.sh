#!/usr/bin/env bash
# The test command: starts everything (scripts/start.sh: database, build, service), runs the tests, stops the service.
set -euo pipefail
cd "$(dirname "$0")/.."
scripts/start.sh
trap scripts/stop.sh EXIT
dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj -nologo
