#!/usr/bin/env bash
# The start: builds the game, starts the promo stand-in on this machine, runs the game with
# STUB_WEB_BASE pointing at it (commands on standard input), and stops the server after.
set -e
cd "$(dirname "$0")/.."
port=${PROMO_PORT:-5055}
dotnet build example/Example.csproj -nologo -v q >&2
dotnet build stubs/PromoServer/PromoServer.csproj -nologo -v q >&2
dotnet stubs/PromoServer/bin/Debug/net10.0/PromoServer.dll --port "$port" > /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
STUB_WEB_BASE=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll
