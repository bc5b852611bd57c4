#!/bin/sh
# Stand-in for the Oracle client library for this project's runs and tests: builds libclntsh.so
# (what Mono's dllmap "oci" -> "libclntsh.so" loads) from oci_stub.c over SQLite.
# Needs gcc and libsqlite3-dev. Use: LD_LIBRARY_PATH=<this folder> mono ...
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -Wextra -fvisibility=hidden -o libclntsh.so oci_stub.c -lsqlite3 -ldl
