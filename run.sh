#!/usr/bin/env bash
# The start command: builds, starts the game server's stand-in on 127.0.0.1 and runs the player from Scene_Boot.
# Type commands on standard input: screen | tap NAME|PATH | send NAME|PATH METHOD [ARG] | wait SECONDS | quit
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game/Game.csproj -nologo -v q -clp:ErrorsOnly >&2
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q -clp:ErrorsOnly >&2
port="${TALRORA_PORT:-18080}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" data >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
export TALRORA_SERVER="http://127.0.0.1:$port"
for _ in $(seq 50); do curl -sf "$TALRORA_SERVER/version.json" >/dev/null && break; sleep 0.1; done
dotnet Game/bin/Debug/net10.0/Game.dll
