#!/bin/bash
# Starts a private MariaDB on 127.0.0.1 for the Lorrorio.Data tests and example (idempotent):
# own datadir and socket under /tmp, port LORRORIO_MARIADB_PORT (33061), database lorrorio_test,
# user lorrorio / password lorrorio_pw. Needs apt packages mariadb-server odbc-mariadb unixodbc.
set -e
PORT=${LORRORIO_MARIADB_PORT:-33061}
DIR=${LORRORIO_MARIADB_DIR:-/tmp/lorrorio-mariadb}
SOCK=$DIR/mysqld.sock
ME=$(id -un)
if ! mariadb-admin --no-defaults --socket="$SOCK" -u "$ME" ping >/dev/null 2>&1; then
  mkdir -p "$DIR"
  [ -d "$DIR/data/mysql" ] || mariadb-install-db --no-defaults --user="$ME" --datadir="$DIR/data" --skip-test-db >"$DIR/install.log" 2>&1
  (setsid /usr/sbin/mariadbd --no-defaults --user="$ME" --datadir="$DIR/data" --socket="$SOCK" --port="$PORT" \
    --bind-address=127.0.0.1 --pid-file="$DIR/mysqld.pid" --log-error="$DIR/error.log" </dev/null >/dev/null 2>&1 &)
  for i in $(seq 1 60); do
    mariadb-admin --no-defaults --socket="$SOCK" -u "$ME" ping >/dev/null 2>&1 && break
    sleep 0.5
  done
fi
mariadb --no-defaults --socket="$SOCK" -u "$ME" <<'SQL'
CREATE DATABASE IF NOT EXISTS lorrorio_test;
CREATE USER IF NOT EXISTS 'lorrorio'@'127.0.0.1' IDENTIFIED BY 'lorrorio_pw';
CREATE USER IF NOT EXISTS 'lorrorio'@'localhost' IDENTIFIED BY 'lorrorio_pw';
GRANT ALL ON lorrorio_test.* TO 'lorrorio'@'127.0.0.1';
GRANT ALL ON lorrorio_test.* TO 'lorrorio'@'localhost';
SQL
