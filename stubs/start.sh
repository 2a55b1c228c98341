#!/usr/bin/env bash
# Starts the program on this machine: the server stand-in on 127.0.0.1 and the phone (the device
# stand-in), which launches MainActivity and takes typed commands. The app's server addresses are
# pointed at the server stand-in. Usage: bash stubs/start.sh [port]   (default 5080)
set -euo pipefail
cd "$(dirname "$0")/.."
port=${1:-5080}
dotnet build stubs/Server/Server.csproj -v q -nologo >/dev/null
dotnet build stubs/Device/Device.csproj -v q -nologo >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" --seed stubs/Server/seed.json >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
export CLOUDTA_API_BASE_URI=http://127.0.0.1:$port/ta/api/
export ERP_API_PROD_BASE_URL=http://127.0.0.1:$port/erpapi/
export ERP_API_DEV_BASE_URL=http://127.0.0.1:$port/erpapi/
export GOOGLE_MAPS_API_BASE_URI=http://127.0.0.1:$port/maps/api/
export AZURE_FACE_BASE_URI=http://127.0.0.1:$port/face/v1.0
export IPIFY_API_BASE_URI=http://127.0.0.1:$port/ipify/
export ANDROID_DATA_DIR=${ANDROID_DATA_DIR:-$HOME/.local/share/android-standin}
export ANDROID_APP_VERSION_NAME=${ANDROID_APP_VERSION_NAME:-4.0.0}
dotnet stubs/Device/bin/Debug/net10.0/Device.dll
