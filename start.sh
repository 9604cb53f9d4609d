#!/usr/bin/env bash
# Starts the program on this machine: SQL Server's stand-in (127.0.0.1:1433), fastcgi-mono-server4 serving web/
# (127.0.0.1:9000), and nginx in front of it on http://127.0.0.1:8080/. `./start.sh stop` stops all three.
# Logs and the stand-in's statement log go to $RUN_DIR (default /tmp/libraries-run).
set -e
cd "$(dirname "$0")"
here=$PWD
run=${RUN_DIR:-/tmp/libraries-run}
mkdir -p "$run/tmp"
for p in sqlserver fastcgi; do
  [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null || true
done
[ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -p "$run/" -s stop 2>/dev/null || true
[ "$1" = stop ] && exit 0

dotnet build stubs/OAEngine/OAEngine.csproj -v q -nologo   # builds Libraries.csproj too
dotnet build stubs/Services/Services.csproj -v q -nologo  # the outside services' stand-ins, served at web/stubs/
dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo -o "$run/sqlserver"
mono "$run/sqlserver/SqlServer.exe" --port 1433 --log "$run/sqlserver.log" > "$run/sqlserver.out" 2>&1 &
echo $! > "$run/sqlserver.pid"
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$here/web/" /socket=tcp:127.0.0.1:9000 \
  /logfile="$run/fastcgi.log" > "$run/fastcgi.out" 2>&1 &
echo $! > "$run/fastcgi.pid"
sed "s|@WEB@|$here/web|" web/nginx.conf > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run/"
for i in $(seq 1 60); do
  [ "$(curl -s -o /dev/null -w "%{http_code}" http://127.0.0.1:8080/Service.ashx)" = 404 ] && break  # the start answers an unknown Class
  sleep 1
done
echo "serving http://127.0.0.1:8080/Service.ashx (SQL statements: $run/sqlserver.log)"
