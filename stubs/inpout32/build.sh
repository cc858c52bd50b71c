#!/usr/bin/env bash
# Builds the stand-in of inpout32.dll as libinpout32.so (PalmVein_Lib.dll.config maps it).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libinpout32.so inpout32.c
