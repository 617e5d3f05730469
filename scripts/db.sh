#!/usr/bin/env bash
# Starts a throwaway PostgreSQL on 127.0.0.1 (temporary data directory, free port, run as user postgres),
# creates the database, applies src/DAL/schema.sql and exports NETTRMP_DB.
#   source scripts/db.sh          the server stops when the sourcing shell exits
#   bash scripts/db.sh CMD ARGS   runs CMD with NETTRMP_DB set, then stops the server
set -euo pipefail
_db_root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
_pgbin=$(dirname "$(ls /usr/lib/postgresql/*/bin/initdb 2>/dev/null | sort -V | tail -n 1 || true)")
[ -x "$_pgbin/initdb" ] || _pgbin=$(dirname "$(command -v initdb)")
_pgrun() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

NETTRMP_PGDATA=$(mktemp -d /tmp/nettrmp-pg.XXXXXX)
chmod 755 "$NETTRMP_PGDATA"
[ "$(id -u)" = 0 ] && chown postgres "$NETTRMP_PGDATA"
NETTRMP_PGPORT=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
_pgrun "$_pgbin/initdb" -D "$NETTRMP_PGDATA/data" -U nettrmp --auth=trust -E UTF8 --locale=C.UTF-8 >/dev/null
_pgrun "$_pgbin/pg_ctl" -D "$NETTRMP_PGDATA/data" -l "$NETTRMP_PGDATA/log" -w \
    -o "-h 127.0.0.1 -p $NETTRMP_PGPORT -k $NETTRMP_PGDATA/data" start >/dev/null
nettrmp_db_stop() { _pgrun "$_pgbin/pg_ctl" -D "$NETTRMP_PGDATA/data" -m fast stop >/dev/null 2>&1 || true; rm -rf "$NETTRMP_PGDATA"; }
trap nettrmp_db_stop EXIT
"$_pgbin/createdb" -h 127.0.0.1 -p "$NETTRMP_PGPORT" -U nettrmp nettrmp
"$_pgbin/psql" -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$NETTRMP_PGPORT" -U nettrmp -d nettrmp -f "$_db_root/src/DAL/schema.sql"
export NETTRMP_DB="Host=127.0.0.1;Port=$NETTRMP_PGPORT;Username=nettrmp;Database=nettrmp"

if [ "${BASH_SOURCE[0]}" = "$0" ] && [ $# -gt 0 ]; then
    "$@"
fi
