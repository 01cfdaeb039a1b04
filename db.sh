#!/usr/bin/env bash
# Starts Debian's PostgreSQL, creates the role and database that src/appSettings.json names and loads src/schema.sql. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")"
command -v pg_ctlcluster >/dev/null || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql; }
# A socket lock file left by a server that was killed (not shut down) would stop the start while its PID is in use.
pg_isready -q || { rm -f /var/run/postgresql/.s.PGSQL.*.lock; service postgresql start; }
cs=$(sed -n 's/.*"ConnectionString": *"\([^"]*\)".*/\1/p' src/appSettings.json)
setting() { tr ';' '\n' <<<"$cs" | sed -n "s/^$1=//p"; }
db=$(setting Database) user=$(setting Username) pass=$(setting Password)
as_postgres() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAtc "$1"; }
[ -n "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname = '$user'")" ] || as_postgres "CREATE ROLE \"$user\" LOGIN PASSWORD '$pass'"
[ -n "$(as_postgres "SELECT 1 FROM pg_database WHERE datname = '$db'")" ] || as_postgres "CREATE DATABASE \"$db\" OWNER \"$user\""
PGPASSWORD=$pass PGOPTIONS="-c client_min_messages=warning" psql -h localhost -U "$user" -d "$db" -v ON_ERROR_STOP=1 -q -f src/schema.sql
