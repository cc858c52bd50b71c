#!/usr/bin/env bash
# Loads the schema (db/schema/*.sql) and then the stored procedures (db/procs/*.sql), in name
# order, into the database that the appSettings key ConnectionInfo names (tests/App.config), and
# creates its user. Run as root on the machine where MariaDB runs.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
cfg=${1:-$here/../tests/App.config}
conn=$(grep 'key="ConnectionInfo"' "$cfg" | head -1)
db=$(sed -n 's/.*Database=\([^;"]*\).*/\1/p' <<<"$conn")
user=$(sed -n 's/.*Uid=\([^;"]*\).*/\1/p' <<<"$conn")
pass=$(sed -n 's/.*Pwd=\([^;"]*\).*/\1/p' <<<"$conn")
mysql -uroot <<SQL
DROP DATABASE IF EXISTS \`$db\`;
CREATE DATABASE \`$db\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$pass';
CREATE USER IF NOT EXISTS '$user'@'127.0.0.1' IDENTIFIED BY '$pass';
GRANT ALL PRIVILEGES ON \`$db\`.* TO '$user'@'localhost';
GRANT ALL PRIVILEGES ON \`$db\`.* TO '$user'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
for f in "$here"/schema/*.sql "$here"/procs/*.sql; do
  [ -e "$f" ] || continue
  mysql -uroot "$db" < "$f" || { echo "db/load.sh: failed in $f" >&2; exit 1; }
done
echo "db/load.sh: loaded $db"
