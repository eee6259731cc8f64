#!/bin/bash
# Builds the user32/shell32/kernel32 stand-in into bin/ and writes bin/mono.config: mono's own config with
# the stand-in's dllmaps added (env.sh points MONO_CONFIG at it).
set -e
cd "$(dirname "$0")"
BIN=$(cd ../.. && pwd)/bin
mkdir -p "$BIN"
gcc -shared -fPIC -O2 -Wall -o "$BIN/libLorrorioWin32.so" win32.c -lX11
sed "s|@BIN@|$BIN|" dllmap.config > "$BIN/dllmap.tmp"
awk -v maps="$BIN/dllmap.tmp" '/<\/configuration>/ { while ((getline line < maps) > 0) print line } { print }' /etc/mono/config > "$BIN/mono.config"
rm "$BIN/dllmap.tmp"
