#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1, points the client at it through the setting JSON_RPC_URL,
# and runs the start (host/) for the given number of frames (none: until the program quits). SEED names the server's
# seed file (default stubs/GameServer/player.json); SERVER_STATE sets fields of its state ("maintenance=1 dataver=21").
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-8080}
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo -clp:ErrorsOnly
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly
fifo=$(mktemp -d)/server
mkfifo "$fifo"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" ${SEED:+"$SEED"} ${SERVER_STATE:-} > "$fifo" &
server=$!
trap 'kill $server 2>/dev/null || true; rm -r "$(dirname "$fifo")"' EXIT
# The client starts once the server has said that it listens; the server's later lines (one a call) follow on.
exec 3< "$fifo"
listening=
while IFS= read -r line <&3; do
	printf '%s\n' "$line"
	case $line in "game server stand-in listens on "*) listening=1; break;; esac
done
[ -n "$listening" ] || { echo "the game server stand-in did not start"; exit 1; }
cat <&3 &
export GAME_DATA_DIR=${GAME_DATA_DIR:-$PWD/gamedata}
JSON_RPC_URL=http://127.0.0.1:$port/jsonrpc.php dotnet host/bin/Debug/net10.0/Host.dll "$@"
