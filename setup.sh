#!/bin/bash
# Installs Mono, Xvfb and MariaDB, and makes the database that src/DBConnect.cs connects to. Run as root.
set -e
cd "$(dirname "$0")"
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb mariadb-server
service mariadb start
mysql -e "ALTER USER root@localhost IDENTIFIED VIA mysql_native_password USING PASSWORD('YOUR_PASSWORD') OR unix_socket"
mysql < schema.sql
