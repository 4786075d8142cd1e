#!/usr/bin/env bash
# Builds every part and runs the tests, installing what the build needs first.
set -euo pipefail
cd "$(dirname "$0")"
# The Android resource build (README "Android resources") needs Debian's aapt and the framework resources.
{ command -v aapt >/dev/null && [ -f /usr/share/android-framework-res/framework-res.apk ]; } || (apt-get update && apt-get install -y aapt android-framework-res)
dotnet build QuameFen.sln -nologo -v q
dotnet test QuameFen.sln --no-build -nologo -v q
