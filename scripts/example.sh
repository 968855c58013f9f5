#!/usr/bin/env bash
# Runs the MESUtils example: scripts/example.sh INI_FILE PSN
# Starts the MES stand-in on 127.0.0.1:8086 (for FactoryCode=1) and MariaDB (for FactoryCode=2).
set -e
source "$(dirname "${BASH_SOURCE[0]}")/setup.sh"
INI=$(realpath "$1")
cd "$ROOT"
if ! python3 -c "import socket; socket.create_connection(('127.0.0.1', 8086), 1)" 2>/dev/null; then
    nohup python3 stubs/mes_server.py 8086 >/dev/null 2>&1 &
    sleep 1
fi
dotnet build examples/MESUtilsExample/MESUtilsExample.csproj >/dev/null
mono examples/MESUtilsExample/bin/Debug/net48/MESUtilsExample.exe "$INI" "$2"
