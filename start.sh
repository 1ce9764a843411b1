#!/usr/bin/env bash
# Builds the screen, lays out web/ and serves it: fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx on 127.0.0.1:8080.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
RUN="$ROOT/.run"
need=""
for p in mono-devel libmono-sqlite4.0-cil mono-fastcgi-server4 nginx sqlite3; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build src/Ixlelin.UserPanel.csproj -c Release -nologo -v q
mkdir -p web/bin web/App_Data "$RUN"
cp src/bin/Release/net48/Ixlelin.UserPanel.dll web/bin/
[ -f web/App_Data/uid02148a.db ] || sqlite3 web/App_Data/uid02148a.db < db/schema.sql
for f in "$RUN/fastcgi.pid" "$RUN/nginx.pid"; do
    [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null || true
done
sleep 1
export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s#WEBDIR#$ROOT/web#g" -e "s#RUNDIR#$RUN#g" host/nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"
echo "Open http://127.0.0.1:8080/UID02148A.ashx?ZZLiveBlock=DEMO&ZZPanels:UID02147A:XAPPV_CODE=A1"
