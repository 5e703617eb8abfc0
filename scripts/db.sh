#!/bin/sh
# Starts MariaDB (the Oracle stand-in) on 127.0.0.1:3307 with a private data dir under .run/,
# unless it already answers, then loads a fresh OBROLOR from db/schema.sql, db/parceiro.sql and db/seed.sql.
# Names are compared without regard to case (lower-case-table-names=1), as Oracle does for table names and aliases.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN="$ROOT/.run"
DATA="$RUN/mariadb"
SOCK="$RUN/mariadb.sock"
PORT=3307
SQL="mariadb --no-defaults --default-character-set=utf8mb4 --socket=$SOCK -uroot"

mkdir -p "$RUN"
if ! mariadb-admin --no-defaults --socket="$SOCK" -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$DATA/mysql" ]; then
        mariadb-install-db --no-defaults --datadir="$DATA" --user="$(id -un)" \
            --auth-root-authentication-method=normal --skip-test-db --lower-case-table-names=1 >"$RUN/mariadb-install.log" 2>&1
    fi
    setsid mariadbd --no-defaults --datadir="$DATA" --port=$PORT --bind-address=127.0.0.1 \
        --socket="$SOCK" --pid-file="$RUN/mariadb.pid" --log-error="$RUN/mariadb.err" \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
        --lower-case-table-names=1 --skip-name-resolve --user="$(id -un)" >/dev/null 2>&1 &
    i=0
    until mariadb-admin --no-defaults --socket="$SOCK" -uroot ping >/dev/null 2>&1; do
        i=$((i + 1))
        if [ $i -gt 60 ]; then echo "MariaDB did not start, see $RUN/mariadb.err" >&2; exit 1; fi
        sleep 0.5
    done
fi

$SQL <<'EOF'
DROP DATABASE IF EXISTS OBROLOR;
CREATE DATABASE OBROLOR CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'obrolor'@'127.0.0.1' IDENTIFIED BY 'obrolor';
CREATE USER IF NOT EXISTS 'obrolor'@'localhost' IDENTIFIED BY 'obrolor';
GRANT ALL PRIVILEGES ON OBROLOR.* TO 'obrolor'@'127.0.0.1';
GRANT ALL PRIVILEGES ON OBROLOR.* TO 'obrolor'@'localhost';
FLUSH PRIVILEGES;
EOF
for f in schema parceiro seed; do
    if [ -f "$ROOT/db/$f.sql" ]; then
        $SQL OBROLOR <"$ROOT/db/$f.sql"
    fi
done
echo "MariaDB on 127.0.0.1:$PORT, database OBROLOR loaded"
