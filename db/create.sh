#!/usr/bin/env bash
# (Re)creates the database named in src/WrenchConfig.xml (default dms, owner dms/dms) from db/schema.sql and
# db/seed.sql. Needs a running PostgreSQL on 127.0.0.1 and the postgres superuser (run as root or postgres).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
DB=${DMS_DB:-dms}; ROLE=${DMS_USER:-dms}; PW=${DMS_PASSWORD:-dms}
as_pg() { if [ "$(id -un)" = postgres ]; then "$@"; else runuser -u postgres -- "$@"; fi; }
as_pg psql -v ON_ERROR_STOP=1 -q -o /dev/null -d postgres <<SQL
SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = '$DB' AND pid <> pg_backend_pid();
DROP DATABASE IF EXISTS $DB;
DO \$\$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$ROLE') THEN CREATE ROLE $ROLE LOGIN PASSWORD '$PW'; END IF;
END \$\$;
CREATE DATABASE $DB OWNER $ROLE ENCODING 'UTF8' TEMPLATE template0;
SQL
as_pg psql -v ON_ERROR_STOP=1 -q -d "$DB" -c "CREATE EXTENSION IF NOT EXISTS citext;" -c "ALTER DATABASE $DB SET DateStyle = 'ISO, DMY';"
PGOPTIONS="--client-min-messages=warning" PGPASSWORD=$PW psql -v ON_ERROR_STOP=1 -q -h 127.0.0.1 -U "$ROLE" -d "$DB" -f "$here/schema.sql" -f "$here/seed.sql"
echo "database $DB created"
