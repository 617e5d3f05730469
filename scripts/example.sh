#!/usr/bin/env bash
# Builds and runs the example (example/) against a throwaway PostgreSQL (scripts/db.sh), then stops it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build example/NetTrmp.Example.csproj
source scripts/db.sh
dotnet run --project example/NetTrmp.Example.csproj --no-build
