#!/usr/bin/env bash
# Starts a throw-away PostgreSQL on a Unix socket, loads db/schema.sql and the SQL files given, and
# prints the EMR_DB setting that the component reads. PostgreSQL refuses root: as root it runs as nobody.
# Usage: eval "$(bash db/pg.sh [more.sql ...])"
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=${EMR_PG_DIR:-/tmp/emr-pg}
run=""; [ "$(id -u)" != 0 ] || run="runuser -u nobody --"
[ ! -f "$dir/data/postmaster.pid" ] || $run pg_ctl -D "$dir/data" -m fast stop >/dev/null || true
rm -rf "$dir"; mkdir -p "$dir"; [ -z "$run" ] || chown nobody "$dir"
$run initdb -D "$dir/data" -U emr --no-locale -E UTF8 >/dev/null 2>&1
$run pg_ctl -D "$dir/data" -o "-k $dir -c listen_addresses=''" -l "$dir/log" -w start >/dev/null
for f in "$here/schema.sql" "$@"; do psql -q -h "$dir" -U emr -d postgres -v ON_ERROR_STOP=1 -f "$f" >/dev/null; done
echo "export EMR_DB='Host=$dir;Username=emr;Database=postgres;Search Path=public,pg_catalog'"
