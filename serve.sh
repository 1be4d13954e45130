#!/bin/bash
# Builds the service and serves it at http://127.0.0.1:8080/Service.asmx until stopped; the log
# file lands in this folder.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf -e stderr -g 'daemon off;' &
wait
