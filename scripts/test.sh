#!/usr/bin/env bash
# Installs what is missing, starts the services and stand-ins, builds everything and runs all tests.
set -e
source "$(dirname "${BASH_SOURCE[0]}")/setup.sh"
cd "$ROOT"
export MONO_IOMAP=all
dotnet build SUA.slnx
xvfb-run -a dotnet test SUA.slnx --no-build
