#!/bin/bash
# Sets up the MariaDB database that src/SqlMap.config points at: installs Debian's mariadb-server
# when it is missing, starts it, creates the database and its user, and loads schema.sql afresh.
set -e
cd "$(dirname "$0")"
if [ ! -x /usr/sbin/mariadbd ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -uroot <<'SQL'
drop database if exists garvedor;
create database garvedor character set utf8mb4;
create user if not exists 'garvedor'@'localhost' identified by 'garvedor';
grant all on garvedor.* to 'garvedor'@'localhost';
SQL
mariadb -uroot garvedor < schema.sql
