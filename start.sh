#!/usr/bin/env bash
# Starts the app on this machine: builds, runs the carrier's servers stand-in (stubs/Backend) on a
# free loopback port, then the phone host stand-in (stubs/Host) pointed at it. Input can be piped.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Cyribex.sln -nologo -v quiet -clp:NoSummary >&2
log=$(mktemp -t cyribex-backend.XXXXXX)
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls http://127.0.0.1:0 \
  --Logging:LogLevel:Default=Warning --Logging:LogLevel:Microsoft.Hosting.Lifetime=Information >"$log" 2>&1 &
backend=$!
trap 'kill $backend 2>/dev/null || true' EXIT
url=""
for _ in $(seq 150); do
  url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$log" | head -n 1 || true)
  if [[ -n $url ]] && (exec 3<>"/dev/tcp/127.0.0.1/${url##*:}") 2>/dev/null; then break; fi
  kill -0 $backend 2>/dev/null || { cat "$log" >&2; exit 1; }
  url=""
  sleep 0.2
done
[[ -n $url ]] || { echo "the backend did not answer; see $log" >&2; exit 1; }
export CYRIBEX_API_URL="$url/"
export CYRIBEX_GPS="${CYRIBEX_GPS-33.5731,-7.5898}"
echo "(serveurs : $CYRIBEX_API_URL ; journal : $log)" >&2
dotnet stubs/Host/bin/Debug/net10.0/Host.dll
