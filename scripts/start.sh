#!/usr/bin/env bash
# The start: PostgreSQL with the stand-in database loaded afresh, the build, the pay-code stand-in,
# and the service (fastcgi-mono-server4 behind nginx) on 127.0.0.1:${HTTP_PORT:-8088}.
# Stop it again with scripts/stop.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$(pwd)
RUN=$ROOT/run
SITE=$ROOT/ReportWebService
HTTP_PORT=${HTTP_PORT:-8088}
FCGI_PORT=${FCGI_PORT:-9088}
PAYCODE_PORT=${PAYCODE_PORT:-8099}
export MONO_IOMAP=all

# PostgreSQL: start the local cluster if it is down, then the database afresh.
if command -v pg_lsclusters >/dev/null; then
  pg_lsclusters -h | while read -r ver name _ status _; do
    [ "$status" = online ] || pg_ctlcluster "$ver" "$name" start
  done
fi
scripts/db-setup.sh

dotnet build "$SITE/ReportWebService.csproj" -nologo -v q

scripts/stop.sh >/dev/null 2>&1 || true
mkdir -p "$RUN"
python3 stubs/paycode/paycode.py "$PAYCODE_PORT" >"$RUN/paycode.log" 2>&1 &
echo $! >"$RUN/paycode.pid"
nohup fastcgi-mono-server4 "/applications=/:$SITE" "/socket=tcp:127.0.0.1:$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$SITE|g" -e "s|@HTTP_PORT@|$HTTP_PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
  scripts/nginx.conf.in >"$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf"

for _ in $(seq 1 120); do
  if curl -sf "http://127.0.0.1:$HTTP_PORT/ReceiveService.asmx?wsdl" -o /dev/null; then
    echo "service up: http://127.0.0.1:$HTTP_PORT/ReceiveService.asmx"
    exit 0
  fi
  sleep 1
done
echo "service did not answer; see $RUN/fastcgi.log" >&2
exit 1
