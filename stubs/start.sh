#!/usr/bin/env bash
# Starts the program on Linux x64 under Wine, with the stand-in for the host's DLL: publishes src/
# self-contained for win-x64 (no .NET runtime needed in Wine), builds stubs/history_dll.c beside it
# under the name GalsaNexDll.GALSANEX_DLL gives, copies the sample data there where not there yet
# (so flags and settings last from one start to the next), makes a Wine prefix once whose fonts WPF
# can resolve, and runs GalsaNex.exe with the arguments given. A start, not a check.
# Usage, from the repository root:  bash stubs/start.sh [/p:X,Y]
set -euo pipefail
cd "$(dirname "$0")/.."
out=src/bin/wine/app
export WINEPREFIX=${WINEPREFIX:-$PWD/src/bin/wine/prefix}

dotnet publish src/GalsaNex.csproj -c Release -r win-x64 --self-contained -o "$out" -nologo
dll=$(grep -o 'GALSANEX_DLL = "[^"]*"' src/GalsaNexDll.cs | cut -d'"' -f2)
x86_64-w64-mingw32-gcc -shared -o "$out/$dll" stubs/history_dll.c -lole32 -luser32
for data in stubs/history.txt stubs/explanations.txt; do
  [ -f "$out/${data##*/}" ] || cp "$data" "$out/"
done

if [ ! -f "$WINEPREFIX/system.reg" ]; then
  # mscoree and mshtml are off only while the prefix is made, so that Wine asks for neither Wine
  # Mono nor Gecko; the program needs Wine's mscoree to load .NET's IL-only DLLs.
  WINEDLLOVERRIDES="mscoree,mshtml=" wineboot --init
  wineserver -w
  # Without a font WPF can resolve it stops at start; without Meiryo the Japanese text shows as boxes.
  fonts='HKCU\Software\Wine\Fonts\Replacements'
  wine reg add "$fonts" /v Arial /d "Liberation Sans" /f
  wine reg add "$fonts" /v Meiryo /d IPAPGothic /f
  wineserver -w
fi

cd "$out"
exec wine GalsaNex.exe "$@"
