#!/usr/bin/env bash
# Starts the program on this machine: an X server (Xvfb) when none is there, the local stand-in
# server from stubs/StandInServer (sign-in, backend API, update server) with its certificate
# trusted, then the program itself. Data goes to $EVTANIX_APPDATA (default ~/.config/EvtanixDesktopAssistant).
set -euo pipefail
cd "$(dirname "$0")"
export DISPLAY="${DISPLAY:-:99}"
if [ ! -e "/tmp/.X11-unix/X${DISPLAY#:}" ]; then
  Xvfb "$DISPLAY" -screen 0 1280x800x24 -nolisten tcp >/dev/null 2>&1 &
  sleep 1
fi
# The stand-ins of the Windows programs the program starts (explorer.exe, powershell.exe, cmd.exe, SUBST).
export PATH="$PWD/stubs/WindowsPrograms:$PATH"
export STANDIN_DATA="${STANDIN_DATA:-${TMPDIR:-/tmp}/standin}"
dotnet build -v q stubs/StandInServer/StandInServer.csproj >/dev/null
dotnet stubs/StandInServer/bin/Debug/net10.0/StandInServer.dll >"$STANDIN_DATA.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for _ in $(seq 50); do [ -f "$STANDIN_DATA/standin.crt" ] && break; sleep 0.2; done
if [ -w /usr/local/share/ca-certificates ] && ! cmp -s "$STANDIN_DATA/standin.crt" /usr/local/share/ca-certificates/standin.crt; then
  cp "$STANDIN_DATA/standin.crt" /usr/local/share/ca-certificates/standin.crt && update-ca-certificates >/dev/null
fi
dotnet run --project 002_EvtanixDesktopAssistantClientGui
