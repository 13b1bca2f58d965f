#!/usr/bin/env bash
# Compila Enterprise.sln, levanta los servicios locales que piden las pruebas (Azurite y los
# sustitutos de stubs/), corre cada ensamblado de pruebas con xunit.runner.console bajo Mono y
# termina con una linea "N passed, N failed" (todos los ensamblados juntos).
# Un argumento opcional corre solo ese proyecto de pruebas: bash test.sh LORVAVEX.Tests
set -u
ROOT="$(cd "$(dirname "$0")" && pwd)"
cd "$ROOT"
export MONO_IOMAP=all
RUN="$ROOT/.testdata"
rm -rf "$RUN"; mkdir -p "$RUN"

dotnet build Enterprise.sln -c Debug -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }

PIDS=()
stop_services() { for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null; done; wait 2>/dev/null; }
trap stop_services EXIT
wait_port() { for _ in $(seq 1 100); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open"; return 1; }

# Azure Blob Storage: Azurite en 127.0.0.1:10000
if [ -x node_modules/.bin/azurite-blob ]; then
  node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location "$RUN/azurite" --skipApiVersionCheck --silent > "$RUN/azurite.log" 2>&1 &
  PIDS+=($!); wait_port 10000
fi
# SQL Server: sustituto TDS sobre SQLite en 127.0.0.1:14330
if [ -f stubs/sqlserver/tds_server.py ]; then
  python3 stubs/sqlserver/tds_server.py --port 14330 --data "$RUN/sqlserver" > "$RUN/sqlserver.log" 2>&1 &
  PIDS+=($!); wait_port 14330
fi
# SMTP: sustituto que guarda cada mensaje en 127.0.0.1:2525
if [ -f stubs/smtp/smtp_server.py ]; then
  python3 stubs/smtp/smtp_server.py --port 2525 --maildir "$RUN/mail" > "$RUN/smtp.log" 2>&1 &
  PIDS+=($!); wait_port 2525
fi
# SAT: sustituto del servicio de descarga masiva en 127.0.0.1:8096, sobre el portal de stubs/php-downloader
if [ -f stubs/satws/satws_server.py ]; then
  python3 stubs/satws/satws_server.py --port 8096 > "$RUN/satws.log" 2>&1 &
  PIDS+=($!); wait_port 8096
fi
export TEST_DATA_DIR="$RUN"

XUNIT="$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)"
for dll in tests/${1:-*}/bin/Debug/net48/*.Tests.dll; do
  name="$(basename "$dll" .dll)"
  if [ "$name" = "SATProcessWinForm.Tests" ] && [ -z "${DISPLAY:-}" ]; then
    xvfb-run -a mono "$XUNIT" "$dll" -nologo -noshadow -parallel none -xml "$RUN/$name.xml"
  else
    mono "$XUNIT" "$dll" -nologo -noshadow -parallel none -xml "$RUN/$name.xml"
  fi
  [ -f "$RUN/$name.xml" ] || echo "$name" >> "$RUN/crashed.txt"
done

python3 - "$RUN" <<'PY'
import glob, sys, xml.etree.ElementTree as ET
p = f = 0
for x in glob.glob(sys.argv[1] + "/*.Tests.xml"):
    for a in ET.parse(x).getroot().iter("assembly"):
        p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0) or 0)
import os
c = sys.argv[1] + "/crashed.txt"
if os.path.exists(c):
    f += len(open(c).read().split())
print(f"{p} passed, {f} failed")
sys.exit(1 if f or p == 0 else 0)
PY
