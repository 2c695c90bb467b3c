#!/usr/bin/env bash
# Builds the whole solution and runs the xunit tests under Mono (windows under Xvfb).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build BrilaZo.slnx -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# A HOME of its own: Mono's file dialog remembers its last folder in ~/.mono and hangs when that folder is gone.
home=$(mktemp -d)
trap 'rm -rf "$home"' EXIT
HOME="$home" timeout 1200 xvfb-run -a mono "$runner" tests/bin/Debug/net48/BrilaZo.Tests.dll -parallel none "$@"
