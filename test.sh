#!/usr/bin/env bash
# Builds every part and runs the tests, installing what the build needs first.
set -euo pipefail
cd "$(dirname "$0")"
# The Android resource build (README "Android resources") needs Debian's aapt and the framework resources.
{ command -v aapt >/dev/null && [ -f /usr/share/android-framework-res/framework-res.apk ]; } || (apt-get update && apt-get install -y aapt android-framework-res)
dotnet build QuameFen.sln -nologo -v q
# Each folder of tests/ runs in a process of its own: the host boots the app as one static device, and an app's
# background work outlives its test, as it would outlive a screen on the phone.
rc=0
for part in $(cd tests && ls -d */ | tr -d / | grep -vxE 'bin|obj'); do
  echo "== tests/$part"
  dotnet test tests/QuameFen.Tests.csproj --no-build -nologo -v q --filter "FullyQualifiedName~QuameFen.Tests.$part." || rc=1
done
exit $rc
