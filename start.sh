#!/usr/bin/env bash
# Usage: bash start.sh [--data <folder>] [--config <file>] [device options: --device-id <imei> --sim-serial <n> --serial <s>] < commands
# Builds if needed, starts the server stand-in on 127.0.0.1:8765 (data in <folder>/server), then runs the app on
# the device stand-in (data in <folder>/device), which reads commands on stdin; "screen", "wait", "quit", ... (see
# stubs/Device/Program.cs). The server stops when the device ends. <folder> defaults to data/ here. --config <file>
# runs the app with that file as its config.json, e.g. MelteLio.Mobile.BravoTra/Assets/config.management.json.
set -uo pipefail
data=$(dirname "$0")/data
config=()
while [ $# -ge 2 ] && { [ "$1" = "--data" ] || [ "$1" = "--config" ]; }; do
	if [ "$1" = "--data" ]; then
		data=$2
	else
		config=(--config "$(realpath -m "$2")")
	fi
	shift 2
done
data=$(realpath -m "$data")
cd "$(dirname "$0")"
if ! command -v mono >/dev/null 2>&1; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel >/dev/null || exit 1
fi
export MONO_IOMAP=all
app=MelteLio.Mobile.BravoTra/bin/Debug/net48
device=stubs/Device/bin/Debug/net48/PrintStand.Device.exe
server=stubs/Server/bin/Debug/net48/PrintStand.Server.exe
log=$(dotnet build PrintStand.slnx -nologo -v q -clp:ErrorsOnly 2>&1) || { echo "$log" >&2; exit 1; }
if (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; then
	echo "Port 8765 is taken (is another server running?)." >&2
	exit 1
fi
mkdir -p "$data/server" "$data/device"
mono "$server" --port 8765 --data "$data/server" >"$data/server.log" 2>&1 &
server_pid=$!
trap 'kill $server_pid 2>/dev/null' EXIT
for i in $(seq 100); do
	if ! kill -0 $server_pid 2>/dev/null; then
		echo "The server stand-in did not start (see $data/server.log)." >&2
		exit 1
	fi
	(exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null && break
	sleep 0.2
done
export LD_LIBRARY_PATH="$PWD/$app${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
mono "$device" --data "$data/device" "${config[@]}" "$@"
