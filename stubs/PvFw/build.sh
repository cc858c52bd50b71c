#!/usr/bin/env bash
# Builds the stand-in of the palm sensor's PvFw.dll as libPvFw.so (PvsApiIfCtrl.dll.config maps it).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libPvFw.so PvFw.c -lpthread
