#!/usr/bin/env bash
# Installs the Debian packages the tests need (when missing), builds everything and runs every test.
set -euo pipefail
cd "$(dirname "$0")"

PACKAGES=(
    7zip
    libgdiplus
    gcc
    libc6-dev
    samba-ad-dc
    ldb-tools
    slapd
    libldap-2.5-0
)
missing=()
for p in "${PACKAGES[@]}"; do
    dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    # The directory tests run slapd on a config of their own: the package sets none up.
    echo "slapd slapd/no_configuration boolean true" | debconf-set-selections
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi

dotnet build DM2WebLib.sln
dotnet test tests/DM2WebLib.Tests --no-build
