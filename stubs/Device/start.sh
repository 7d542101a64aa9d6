#!/usr/bin/env bash
# Starts the program here: blob storage (azurite, with a container for each subscription of the
# API server's data), the API server and the device, with the settings pointing at them; stops
# what it started when the device ends. Usage: bash stubs/Device/start.sh [DATA_FOLDER]
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
cd "$ROOT"
BIN=".build/${RS_SLOT:-main}/bin"
dotnet build stubs/ApiServer/ApiServer.csproj -v q -nologo >/dev/null
dotnet build stubs/Device/Device.csproj -v q -nologo >/dev/null

PIDS=()
trap 'kill "${PIDS[@]}" 2>/dev/null || true' EXIT
source .ci/azurite
[ -z "$AZURITE_PID" ] || PIDS+=($AZURITE_PID)
dotnet "$BIN/ApiServer/Debug/net10.0/ApiServer.dll" --urls http://127.0.0.1:5080 >/dev/null &
PIDS+=($!)
for i in $(seq 1 60); do listening 10000 && listening 5080 && break; sleep 0.5; done

# One container per subscription (the app stores photos in its subscription's container).
python3 - "$BIN/ApiServer/Debug/net10.0/datos.json" <<'EOF'
import base64, hashlib, hmac, json, sys, urllib.request, urllib.error
from email.utils import formatdate
cuenta = "devstoreaccount1"
clave = base64.b64decode("Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==")
for s in json.load(open(sys.argv[1]))["Suscripciones"]:
    nombre, fecha, version = s["Nombre"].lower(), formatdate(usegmt=True), "2019-02-02"
    firma = f"PUT\n\n\n\n\n\n\n\n\n\n\n\nx-ms-date:{fecha}\nx-ms-version:{version}\n/{cuenta}/{cuenta}/{nombre}\nrestype:container"
    clave_firma = base64.b64encode(hmac.new(clave, firma.encode(), hashlib.sha256).digest()).decode()
    peticion = urllib.request.Request(f"http://127.0.0.1:10000/{cuenta}/{nombre}?restype=container", method="PUT",
        headers={"x-ms-date": fecha, "x-ms-version": version, "Authorization": f"SharedKey {cuenta}:{clave_firma}"})
    try:
        urllib.request.urlopen(peticion)
    except urllib.error.HTTPError as e:
        if e.code != 409:  # 409: ya existe
            raise
EOF

REGISTROSESION_API=http://127.0.0.1:5080 REGISTROSESION_IP_SERVICE=http://127.0.0.1:5080/ip \
RENDARA_STORAGE=UseDevelopmentStorage=true dotnet "$BIN/Device/Debug/net10.0/Device.dll" "$@"
