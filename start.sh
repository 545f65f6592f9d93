#!/usr/bin/env bash
# The start: builds, starts the stand-in Google server on loopback, runs the app on the stand-in phone
# pointed at it, and stops the server when the app ends. GOOGLE_SERVER sets the server's address.
set -euo pipefail
cd "$(dirname "$0")"
address=${GOOGLE_SERVER:-http://127.0.0.1:8642}
built=$(dotnet build PeopleGroup.slnx -v q --nologo 2>&1) || { echo "$built" >&2; exit 1; }
dotnet stubs/GoogleServer/bin/Debug/net10.0/GoogleServer.dll "$address" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "$address"
