#!/usr/bin/env bash
# Recorre el asistente del servicio (xSPC500010) bajo Xvfb como lo haría un usuario, con xdotool: la página básica
# rechaza una vez (falta la ruta y el usuario de Minetra), se llena, se agrega el proyecto Norte, se marcan las seis
# tareas, Siguiente en Telemetría instala en $SALIDA/inst/SATProcessService y Finalizar arranca el servicio por
# stubs/sc; luego una segunda vuelta reconfigura (descargas simultáneas 3 -> 5). Deja una captura por paso en $SALIDA.
# Levanta sus propios sustitutos (SQL Server 14330, descargas 8097, Xvfb :61): córralo en su propio espacio de red.
#   dotnet build Enterprise.sln && unshare -n bash -c 'ip link set lo up; bash 002_SATProcessWinForm/example/recorrer_xSPC500010.sh'
# Las coordenadas son las de una pantalla de 1280x1024 con la ventana centrada.
set -u
RAIZ="$(cd "$(dirname "$0")/../.." && pwd)"
PROGRAMA="$RAIZ/002_SATProcessWinForm/bin/Debug/net48"
SALIDA="${SALIDA:-/tmp/xSPC500010}"
rm -rf "$SALIDA"; mkdir -p "$SALIDA"
export MONO_IOMAP=all SC_STATE="$SALIDA/sc/services.json" PATH="$RAIZ/stubs/sc:$PATH" DISPLAY=:61
trap 'sc.exe stop SATProcessService > /dev/null; kill $(jobs -p) 2>/dev/null; wait' EXIT
python3 "$RAIZ/stubs/sqlserver/tds_server.py" --port 14330 --data "$SALIDA/sql" > "$SALIDA/sql.log" 2>&1 &
python3 "$RAIZ/stubs/downloadserver/download_server.py" --port 8097 > "$SALIDA/descargas.log" 2>&1 &
Xvfb :61 -screen 0 1280x1024x24 -fbdir "$SALIDA" > "$SALIDA/xvfb.log" 2>&1 &
sleep 2

cd "$PROGRAMA"
rm -f ServiceConfiguration.xml ClientConfiguration.xml Permisos.cfg
csharp -r:AZCopyStorage.dll -r:System.Data.dll -r:System.Xml.Linq.dll ../../../example/preparar.csx
csharp -r:AZCopyStorage.dll -r:System.Xml.Linq.dll ../../../example/proyectos.csx

captura() { convert "xwd:$SALIDA/Xvfb_screen0" "$SALIDA/$1.png"; }
clic() { xdotool mousemove "$1" "$2" click 1; sleep "${3:-1}"; }
SIGUIENTE="916 862"; OK="640 524"

mono SATProcessWinForm.exe xSPC500010 JPR config > "$SALIDA/asistente.log" 2>&1 &
sleep 8; captura 01_bienvenida
clic $SIGUIENTE 2; captura 02_basica
clic $SIGUIENTE 2; captura 03_basica_rechaza
clic $OK
clic 690 220; xdotool type --delay 30 "$SALIDA/inst/SATProcessService"; sleep 1
clic 1044 390; clic 700 412; captura 04_basica_llena
clic $SIGUIENTE 2; captura 05_avanzada
clic $SIGUIENTE 2; clic 272 490 3; captura 06_proyectos_lista
clic 383 334 2; captura 07_proyectos
clic $SIGUIENTE 2
for y in 222 343 464 585 676 767; do clic 232 "$y" 0.5; done
clic 1048 372; clic 355 406; captura 08_tareas
clic $SIGUIENTE 2; clic 220 274; captura 09_telemetria
clic $SIGUIENTE 15; captura 10_instalado
clic $OK 2; captura 11_fin
clic $SIGUIENTE 3; captura 12_servicio_iniciado
clic $OK 2
sc.exe query SATProcessService | tee "$SALIDA/sc_query.txt"

mono SATProcessWinForm.exe xSPC500010 JPR config > "$SALIDA/asistente2.log" 2>&1 &
sleep 8; clic $SIGUIENTE 2; captura 13_reconfigurar_basica
clic $SIGUIENTE 2; clic 1046 246 0.5; clic 1046 246; captura 14_reconfigurar_avanzada
clic $SIGUIENTE; clic $SIGUIENTE; clic $SIGUIENTE 2; clic $SIGUIENTE 5; captura 15_reconfigurado
clic $SIGUIENTE 2
grep -o "<ParallelDownloads>[0-9]*</ParallelDownloads>" "$SALIDA/inst/SATProcessService/ServiceConfiguration.xml"
ls "$SALIDA/inst/SATProcessService"
