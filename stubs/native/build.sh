#!/usr/bin/env bash
# Builds the native stand-ins for user32.dll and kernel32.dll (libuser32.so, libkernel32.so)
# into this folder, where LD_LIBRARY_PATH=stubs/native lets Mono find them.
set -euo pipefail
cd "$(dirname "$0")"
for lib in user32 kernel32; do
    gcc -shared -fPIC -O2 -Wall -o "lib$lib.so" "$lib.c"
done
