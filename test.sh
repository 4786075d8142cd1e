#!/usr/bin/env bash
# Builds every part and runs the tests, installing what the build needs first.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build QuameFen.sln -nologo -v q
dotnet test QuameFen.sln --no-build -nologo -v q
