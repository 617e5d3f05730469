#!/usr/bin/env bash
# Builds every project and runs all tests against a throwaway PostgreSQL (scripts/db.sh), then stops it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build NetTrmp.Common.slnx
source scripts/db.sh
dotnet test NetTrmp.Common.slnx --no-build "$@"
