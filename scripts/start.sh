#!/usr/bin/env bash
# Starts SUA: builds it, starts the stand-ins and runs SUA.exe under Mono from the working
# folder run/sua, which holds the program, Signed_driver/, a sample phone under phones/ and
# Config.ini. Under a desktop it opens there; without one, run it in xvfb-run.
set -e
source "$(dirname "${BASH_SOURCE[0]}")/setup.sh"
cd "$ROOT"
dotnet build SUA/SUA.csproj >/dev/null
WORK="$ROOT/run/sua"
mkdir -p "$WORK"
cp -r SUA/bin/Debug/net48/. "$WORK/"
cp -r stubs/Signed_driver "$WORK/"
PHONE="$WORK/phones/Qualcomm HS-USB Diagnostics 9091 (COM12)"
if [ ! -d "$PHONE" ]; then
    mkdir -p "$PHONE/efs"
    echo F019_R012 > "$PHONE/nv71531"
    echo "Alice +1 555 0100" > "$PHONE/efs/contacts.txt"
    echo "Meet at nine." > "$PHONE/efs/notes.txt"
fi
[ -f "$WORK/Config.ini" ] || cat > "$WORK/Config.ini" <<'INI'
[Config]
PatternProgFirehose=^prog_emmc_firehose_\d{4}\S{0,5}(\.mbn)$
PatternRawProgram=^rawprogram_\S+.xml$
PatternPatch=^patch\S+.xml$
PatternQualcomDownloadPort=^Qualcomm\sHS-USB\sQDLoader\s[A-Za-z0-9]{4}\s\(COM\d{1,5}\)$
PatternQualcomDiagPort=^Qualcomm\sHS-USB\sDiagnostics\s[A-Za-z0-9]{4}\s\(COM\d{1,5}\)$
PatternSearchPath=^.+\\galbelix_\S+$
ToolRemoteURL=https://updates.example/update/Update.xml
INI
cd "$WORK"
MONO_IOMAP=all exec mono SUA.exe
