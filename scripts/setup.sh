#!/usr/bin/env bash
# Installs what the project needs on a Debian machine (as root) and starts the services:
# MariaDB with the MTL_MES database. Sourced by the other scripts; safe to run again.
set -e
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v mariadbd >/dev/null \
   || ! command -v gcc >/dev/null || ! command -v openssl >/dev/null || ! command -v cert-sync >/dev/null; then
    $SUDO apt-get update
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y --no-install-recommends \
        mono-complete ca-certificates-mono xvfb xauth mariadb-server mariadb-client gcc libc6-dev openssl python3
fi

if ! $SUDO mariadb -e "SELECT 1" >/dev/null 2>&1; then
    $SUDO service mariadb start >/dev/null || $SUDO service mysql start >/dev/null
fi
$SUDO mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS mtl_mes;
CREATE USER IF NOT EXISTS 'mtl'@'%' IDENTIFIED BY 'mtl';
CREATE USER IF NOT EXISTS 'mtl'@'localhost' IDENTIFIED BY 'mtl';
GRANT ALL ON mtl_mes.* TO 'mtl'@'%';
GRANT ALL ON mtl_mes.* TO 'mtl'@'localhost';
SQL
$SUDO mariadb mtl_mes < "$ROOT/001_MESUtils/mtl_mes.sql"
$SUDO mariadb mtl_mes -e "INSERT IGNORE INTO mtl_unit (psn, work_order) VALUES ('PSN0001', 'WO-0001'), ('PSN0002', 'WO-0001'), ('PSN0003', 'WO-0001');"
