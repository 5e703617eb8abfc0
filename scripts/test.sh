#!/usr/bin/env bash
# Builds everything, starts what the tests need (scripts/start.sh) and runs all the tests.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
bash scripts/start.sh
export LANG=pt_BR.UTF-8 MONO_IOMAP=all
dotnet test tests/ObroLor.Tests/ObroLor.Tests.csproj --no-build -nologo -v q --logger "console;verbosity=normal"
