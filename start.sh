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
# File pickers (avatar, agent import and export, a room's folder) ask the desktop portal over D-Bus: without
# a session bus, the rest runs in one of its own (dbus-run-session; xdg-desktop-portal-gtk shows the dialogs).
if [ -z "${DBUS_SESSION_BUS_ADDRESS:-}" ] && command -v dbus-run-session >/dev/null; then exec dbus-run-session -- "$PWD/$(basename "$0")" "$@"; fi
# The stand-ins of the Windows programs the program starts (explorer.exe, powershell.exe, cmd.exe, SUBST, msiexec.exe).
# PowerShell 7 (`dotnet tool install --global PowerShell --version 7.6.10`) stands behind powershell.exe.
export PATH="$PWD/stubs/WindowsPrograms:$HOME/.dotnet/tools:$PATH"
# The tools' programs: Debian's, the DuckDB command-line stand-in, and the stand-in server's renderer and gazetteer.
dotnet build -v q stubs/DuckDbCli/DuckDbCli.csproj >/dev/null
export FFMPEG_PATH="${FFMPEG_PATH:-/usr/bin/ffmpeg}" SEVENZIP_PATH="${SEVENZIP_PATH:-/usr/bin/7za}" IMAGEMAGICK_PATH="${IMAGEMAGICK_PATH:-/usr/bin/convert}"
export DUCKDB_PATH="${DUCKDB_PATH:-$PWD/stubs/DuckDbCli/bin/Debug/net10.0/duckdb}" KROKI_URL="${KROKI_URL:-https://127.0.0.1:7443/kroki}"
export YOUTUBE_URL="${YOUTUBE_URL:-https://127.0.0.1:7443/youtube}" AUTOHOTKEY_PATH="${AUTOHOTKEY_PATH:-$PWD/stubs/WindowsPrograms/AutoHotkey}"
export NOMINATIM_URL="${NOMINATIM_URL:-https://127.0.0.1:7443/nominatim/}" SCREEN_INPUT="${SCREEN_INPUT:--f x11grab -i $DISPLAY}" CAMERA_INPUT="${CAMERA_INPUT:--f lavfi -i testsrc}"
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
