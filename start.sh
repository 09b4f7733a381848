#!/bin/bash
# The start: the game-server stand-in on 127.0.0.1:18801 (and 18802, the battle server that cross-server replies name) beside the program (host/), which runs until Ctrl+C.
cd "$(dirname "$0")"
dotnet build stubs/GameServer -v q -nologo >/dev/null && dotnet build host -v q -nologo >/dev/null || exit 1
dotnet run --no-build --project stubs/GameServer 18801,18802 < /dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
dotnet run --no-build --project host -- "$@"
