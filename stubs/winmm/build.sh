#!/usr/bin/env bash
# Builds the stand-in of winmm.dll (PlaySound) as libwinmm.so (PalmVein_Lib.dll.config maps it).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libwinmm.so winmm.c
