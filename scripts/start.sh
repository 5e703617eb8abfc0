#!/usr/bin/env bash
# Starts the whole program on loopback: MariaDB with db/, the outside-service stand-ins, and both web apps.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
mkdir -p .run
bash scripts/db.sh
dotnet build ObroLor.sln -v q -nologo
bash scripts/stubs.sh
bash scripts/web.sh
