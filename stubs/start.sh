#!/usr/bin/env bash
# Starts TeachMe as a user runs it here: builds the program, starts the stand-in server of
# stubs/server and, on a desktop without a system tray, a tray (trayer), then runs TeachMe.exe
# under Mono with the native stand-ins of stubs/native found.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
cd "$root"

dotnet build src/TeachMe.csproj -c Release -v q -nologo
bin="$root/src/bin/Release/net48"

port="${TEACHME_SERVER_PORT:-8931}"
python3 stubs/server/server.py "$port" >"/tmp/teachme-server-$port.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT

if command -v trayer >/dev/null && pgrep -x Xvfb >/dev/null && ! xwininfo -root -tree 2>/dev/null | grep -q '"trayer"'; then
    trayer --edge top --align right --widthtype request --height 24 >/dev/null 2>&1 &
fi

export MONO_IOMAP=all
export LD_LIBRARY_PATH="$root/stubs/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export http_proxy="http://127.0.0.1:$port"
cd "$bin"
mono TeachMe.exe "$@"
