#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1, points the client at it through the setting JSON_RPC_URL,
# and runs the start (host/) for the given number of frames (none: until the program quits). SEED names the server's
# seed file (default stubs/GameServer/player.json); SERVER_STATE sets fields of its state ("maintenance=1 dataver=21").
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8080}
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo -clp:ErrorsOnly
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" ${SEED:+"$SEED"} ${SERVER_STATE:-} &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
export GAME_DATA_DIR=${GAME_DATA_DIR:-$PWD/gamedata}
JSON_RPC_URL=http://127.0.0.1:$port/jsonrpc.php dotnet host/bin/Debug/net10.0/Host.dll "$@"
