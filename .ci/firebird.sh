#!/bin/bash
# Starts a private Firebird 3 server on 127.0.0.1 for the Lorrorio.Data tests (idempotent): own
# root, security database and lock files under /tmp, port LORRORIO_FIREBIRD_PORT (30501), SYSDBA
# password lorrorio_fb, database file $DIR/lorrorio_test.fdb. Needs apt packages firebird3.0-server
# and firebird3.0-utils.
set -e
PORT=${LORRORIO_FIREBIRD_PORT:-30501}
DIR=${LORRORIO_FIREBIRD_DIR:-/tmp/lorrorio-firebird}
LIB=/usr/lib/x86_64-linux-gnu/firebird/3.0
export FIREBIRD=$DIR FIREBIRD_LOCK=$DIR/lock FIREBIRD_TMP=$DIR
if ! (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
  mkdir -p "$DIR"
  cd "$DIR"
  for f in plugins intl lib UDF firebird.msg plugins.conf; do [ -e "$f" ] || ln -s "$LIB/$f" "$f"; done
  printf 'RemoteServicePort = %s\nRemoteBindAddress = 127.0.0.1\nSecurityDatabase = %s/security3.fdb\nDatabaseAccess = Full\nIpcName = LORRORIO_FB\n' "$PORT" "$DIR" > firebird.conf
  : > databases.conf
  [ -f security3.fdb ] || isql-fb -q >/dev/null <<SQL
create database '$DIR/security3.fdb' user 'SYSDBA';
create user SYSDBA password 'lorrorio_fb';
commit;
SQL
  (setsid /usr/sbin/firebird </dev/null >"$DIR/server.log" 2>&1 &)
  for i in $(seq 1 40); do (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break; sleep 0.25; done
fi
[ -f "$DIR/lorrorio_test.fdb" ] || echo "create database '127.0.0.1/$PORT:$DIR/lorrorio_test.fdb' user 'SYSDBA' password 'lorrorio_fb';" | isql-fb -q
