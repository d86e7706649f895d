#!/usr/bin/env bash
# Stops what scripts/start.sh started (PostgreSQL stays up).
cd "$(dirname "$0")/.."
[ -f run/nginx.pid ] && nginx -c "$(pwd)/run/nginx.conf" -s stop
for p in fastcgi paycode; do
  [ -f run/$p.pid ] && kill "$(cat run/$p.pid)" 2>/dev/null
  rm -f run/$p.pid
done
exit 0
