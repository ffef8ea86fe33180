#!/usr/bin/env bash
# Starts Babel on this machine: the SAP stand-in (stubs/SapServer) in the background, then the app
# in the text host (stubs/TextHost) in the foreground; the stand-in stops when the host ends.
# The app reaches the stand-in through settings only: HTTP_PROXY points .NET's HTTP client at it and
# the preference prefConnectionType=CONNECTION_TEST_INTERNAL (seeded when the preference file has
# none) picks an http:// connection.
#
# Usage: bash stubs/start.sh [--no-build] [host options...]      e.g.  bash stubs/start.sh < job.txt
#   --no-build  use the prior build (builds anyway when there is none)
#   host options: --prefs FILE, --pref key=value, --wait SECONDS, --culture NAME, --console-log FILE
# Environment: SAP_PORT (default 8099), SAP_STATE (the stand-in's state file), SAP_RESET=1 (start
# the stand-in's world again from its seed), BUILD_SLOT (as for every build here).
set -euo pipefail
cd "$(dirname "$0")/.."

port="${SAP_PORT:-8099}"
bin="bin${BUILD_SLOT:+.$BUILD_SLOT}/Debug/net10.0"
server_dll="stubs/SapServer/$bin/SapServer.dll"
host_dll="stubs/TextHost/$bin/TextHost.dll"
tmp="${TMPDIR:-/tmp}"

build=1
if [[ "${1:-}" == "--no-build" ]]; then
	shift
	[[ -f "$server_dll" && -f "$host_dll" ]] && build=0
fi
if (( build )); then
	echo "building (log: $tmp/babel-build.log) ..." >&2
	if ! { dotnet build stubs/SapServer/SapServer.csproj -nologo -v q && dotnet build stubs/TextHost/TextHost.csproj -nologo -v q; } > "$tmp/babel-build.log" 2>&1; then
		grep -E ' error ' "$tmp/babel-build.log" | sort -u >&2 || cat "$tmp/babel-build.log" >&2
		exit 1
	fi
fi

if (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
	echo "port $port is already in use; set SAP_PORT to a free port" >&2
	exit 1
fi

server_args=(--port "$port")
[[ -n "${SAP_STATE:-}" ]] && server_args+=(--state "$SAP_STATE")
[[ "${SAP_RESET:-}" == "1" ]] && server_args+=(--reset)
dotnet "$server_dll" "${server_args[@]}" > "$tmp/babel-sap.log" 2>&1 &
server_pid=$!
trap 'kill "$server_pid" 2>/dev/null || true; wait "$server_pid" 2>/dev/null || true' EXIT

for _ in $(seq 1 150); do
	(echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
	if ! kill -0 "$server_pid" 2>/dev/null; then
		echo "the SAP stand-in did not start:" >&2
		cat "$tmp/babel-sap.log" >&2
		exit 1
	fi
	sleep 0.2
done

HTTP_PROXY="http://127.0.0.1:$port" http_proxy="http://127.0.0.1:$port" NO_PROXY= no_proxy= \
	dotnet "$host_dll" --pref prefConnectionType=CONNECTION_TEST_INTERNAL "$@"
