#!/usr/bin/env bash
# Installs what the project needs on a Debian machine (as root) and starts the services:
# MariaDB with the MTL_MES database, and the update server stand-in as https://updates.example
# serving run/updates (a fresh copy of stubs/update). Sourced by the other scripts; safe to run again.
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
$SUDO mariadb mtl_mes < "$ROOT/MESUtils/mtl_mes.sql"
$SUDO mariadb mtl_mes -e "INSERT IGNORE INTO mtl_unit (psn, work_order) VALUES ('PSN0001', 'WO-0001'), ('PSN0002', 'WO-0001'), ('PSN0003', 'WO-0001');"

# The update server stand-in: a self-signed certificate for updates.example, trusted by the
# system and by Mono, and a hosts entry that points the name at this machine.
CERT=/etc/sua-updates
if [ ! -f $CERT/cert.pem ]; then
    $SUDO mkdir -p $CERT
    $SUDO openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=updates.example \
        -addext subjectAltName=DNS:updates.example -keyout $CERT/key.pem -out $CERT/cert.pem 2>/dev/null
    $SUDO cp $CERT/cert.pem /usr/local/share/ca-certificates/updates-example.crt
    $SUDO update-ca-certificates >/dev/null
    $SUDO cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
fi
grep -q " updates.example" /etc/hosts || echo "127.0.0.1 updates.example" | $SUDO tee -a /etc/hosts >/dev/null
rm -rf "$ROOT/run/updates" && mkdir -p "$ROOT/run/updates" && cp -r "$ROOT/stubs/update" "$ROOT/run/updates/"
PIDFILE="$ROOT/run/update_server.pid"
if [ -f "$PIDFILE" ]; then $SUDO kill "$(cat "$PIDFILE")" 2>/dev/null || true; fi
$SUDO nohup python3 "$ROOT/stubs/update_server.py" "$ROOT/run/updates" $CERT/cert.pem $CERT/key.pem >/dev/null 2>&1 &
echo $! > "$PIDFILE"
for i in 1 2 3 4 5 6 7 8 9 10; do
    python3 -c "import socket; socket.create_connection(('127.0.0.1', 443), 1)" 2>/dev/null && break
    sleep 0.5
done
