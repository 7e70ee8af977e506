#!/usr/bin/env bash
# Stand-in database of the host program: starts MariaDB on this machine when it is not running, makes the
# user that the host stand-in's settings name, recreates the database and loads schema.sql and seed.sql.
set -e
here=$(cd "$(dirname "$0")" && pwd)
if ! mysqladmin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql >/dev/null
  (setsid mysqld_safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 60); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot --default-character-set=utf8mb4 <<'SQL'
DROP DATABASE IF EXISTS rfinterface;
CREATE DATABASE rfinterface CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'rfinterface'@'localhost' IDENTIFIED BY 'rfinterface';
CREATE USER IF NOT EXISTS 'rfinterface'@'127.0.0.1' IDENTIFIED BY 'rfinterface';
GRANT ALL ON rfinterface.* TO 'rfinterface'@'localhost';
GRANT ALL ON rfinterface.* TO 'rfinterface'@'127.0.0.1';
SQL
mysql -uroot --default-character-set=utf8mb4 rfinterface < "$here/schema.sql"
mysql -uroot --default-character-set=utf8mb4 rfinterface < "$here/seed.sql"
