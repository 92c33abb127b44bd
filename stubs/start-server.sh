#!/usr/bin/env bash
# Stand-in for the Oracle server: starts Debian's PostgreSQL and makes anew the sample login of
# src/EPBatchFacility.xml as a role with that password, its database, and the table EXT_EPSD_ERRORS.
set -euo pipefail
if ! command -v pg_ctlcluster > /dev/null; then
    apt-get update && apt-get install -y postgresql
fi
service postgresql start
cd /tmp
su postgres -c "psql -q -v ON_ERROR_STOP=1 -v login=epbatch -v password=epbatch_pw" <<'SQL'
DROP DATABASE IF EXISTS :"login" WITH (FORCE);
DROP ROLE IF EXISTS :"login";
CREATE ROLE :"login" LOGIN PASSWORD :'password';
CREATE DATABASE :"login" OWNER :"login";
\c :"login"
CREATE TABLE EXT_EPSD_ERRORS (MESSAGE text);
ALTER TABLE EXT_EPSD_ERRORS OWNER TO :"login";
SQL
