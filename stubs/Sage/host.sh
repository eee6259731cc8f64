#!/bin/bash
# Sets up the stand-in accounting host on this machine; idempotent, run with env.sh sourced:
# - the registry value naming the host's shared directory (bin/Sage/Shared) in mono's file registry;
# - the "Timberline Data" ODBC driver: unixODBC handing on to psqlODBC, which finds the server
#   through PGHOST/PGPORT/PGDATABASE (env.sh);
# - a private PostgreSQL cluster on 127.0.0.1:$PGPORT under /tmp holding the job cost master tables
#   (master.sql), with the company user jcuser (password jcpass);
# - the sample company data folder bin/Sage/Data/Sample Company.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
: "${PGPORT:?source env.sh first}"

key="${MONO_REGISTRY_PATH:-$HOME/.mono/registry}/LocalMachine/software/timberline/general"
mkdir -p "$key"
[ -f "$key/values.xml" ] || printf '<values>\n</values>\n' > "$key/values.xml"
sed -i -e '/<value name="Shared Directory"/{:a' -e '/<\/value>/!{N;ba' -e '};d}' "$key/values.xml"
sed -i "s#</values>#<value name=\"Shared Directory\"\ntype=\"string\">$ROOT/bin/Sage/Shared</value>\n</values>#" "$key/values.xml"

odbcinst -q -d -n "Timberline Data" >/dev/null 2>&1 ||
  printf '[Timberline Data]\nDescription=Stand-in: PostgreSQL behind the host driver\nDriver=psqlodbcw.so\n' | odbcinst -i -d -r >/dev/null

DIR=/tmp/lorrorio-timberline-pg
PGBIN=$(dirname "$(readlink -f "$(command -v pg_ctl || ls /usr/lib/postgresql/*/bin/pg_ctl | tail -1)")")
OWNER=$(id -u postgres >/dev/null 2>&1 && echo postgres || echo nobody)
run() { if [ "$(id -u)" = 0 ]; then (cd /tmp && runuser -u "$OWNER" -- "$@"); else "$@"; fi; }
mkdir -p "$DIR"
[ "$(id -u)" != 0 ] || chown "$OWNER" "$DIR"
[ -f "$DIR/data/PG_VERSION" ] || run "$PGBIN/initdb" -D "$DIR/data" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
run "$PGBIN/pg_ctl" -D "$DIR/data" status >/dev/null 2>&1 ||
  run "$PGBIN/pg_ctl" -D "$DIR/data" -l "$DIR/log" -w -o "-p $PGPORT -k $DIR -c listen_addresses=127.0.0.1" start >/dev/null
psql -q -X -v ON_ERROR_STOP=1 -h "$DIR" -p "$PGPORT" -U postgres -d postgres >/dev/null <<SQL
SELECT 'CREATE ROLE jcuser LOGIN PASSWORD ''jcpass''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'jcuser')\gexec
SELECT 'CREATE DATABASE $PGDATABASE' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = '$PGDATABASE')\gexec
SQL
PGOPTIONS=--client-min-messages=warning psql -q -X -v ON_ERROR_STOP=1 -h "$DIR" -p "$PGPORT" -U postgres -d "$PGDATABASE" -f "$HERE/master.sql" >/dev/null
mkdir -p "$ROOT/bin/Sage/Data/Sample Company"
