#!/bin/bash
# Local replacement for the hosted database that AuthService's ConnectionString names:
# starts this machine's PostgreSQL, creates the role app_user and the database neondb,
# applies db/schema.sql, points MODBUSCLIENT_DB at it and runs the given command.
set -e
command -v pg_ctlcluster >/dev/null || { apt-get update && apt-get install -y postgresql; }
service postgresql start
sql() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -tAc "$1"; }
sql "SELECT 1 FROM pg_roles WHERE rolname = 'app_user'" | grep -q 1 ||
    sql "CREATE ROLE app_user LOGIN PASSWORD 'app_password'"
sql "SELECT 1 FROM pg_database WHERE datname = 'neondb'" | grep -q 1 ||
    sql "CREATE DATABASE neondb OWNER app_user"
PGPASSWORD=app_password PGOPTIONS=-cclient_min_messages=warning psql -q -v ON_ERROR_STOP=1 -h localhost -U app_user -d neondb -f "$(dirname "$0")/schema.sql"
export MODBUSCLIENT_DB="Host=localhost;Database=neondb;Username=app_user;Password=app_password;SSL Mode=Disable;Timeout=10"
exec "$@"
