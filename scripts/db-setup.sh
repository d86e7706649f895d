#!/usr/bin/env bash
# Creates the stand-in database afresh (role "backend", database $BACKEND_DB or "backend") on the local PostgreSQL
# and loads the SQL Server built-ins stand-in, then every schema file in name order.
set -euo pipefail
cd "$(dirname "$0")/.."
DB=${BACKEND_DB:-backend}
as_pg() { if [ "$(id -u)" = 0 ]; then su postgres -c "$*"; else sh -c "$*"; fi; }
as_pg "psql -v ON_ERROR_STOP=1 -q -c \"do \\\$\\\$ begin if not exists (select 1 from pg_roles where rolname='backend') then create role backend login password 'backend'; end if; end \\\$\\\$\""
as_pg "psql -q -c 'drop database if exists $DB with (force)'"
as_pg "createdb -O backend $DB"
export PGPASSWORD=backend
for f in stubs/sqlserver-builtins.sql schema/*.sql; do
  [ -f "$f" ] || continue
  psql -h 127.0.0.1 -U backend -d "$DB" -v ON_ERROR_STOP=1 -q -f "$f"
done
