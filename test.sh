#!/usr/bin/env bash
# Installs the Debian packages the tests need (when missing), builds everything and runs every test.
set -euo pipefail
cd "$(dirname "$0")"

PACKAGES=(gcc libc6-dev)
missing=()
for p in "${PACKAGES[@]}"; do
    dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi

dotnet build DM2WebLib.sln
dotnet test tests/DM2WebLib.Tests --no-build
