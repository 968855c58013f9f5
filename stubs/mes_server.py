#!/usr/bin/env python3
"""Stand-in for the factory MES web service NPI.asmx (HTTP GET, answers as ASMX does).

Usage: mes_server.py PORT
mes_units.txt beside this script holds one unit a line: SN|IMEI|MEID|WIFI|BT. A unit is found
by its SN or IMEI.
Station results live in memory for as long as the server runs.
"""
import os
import sys
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlparse, parse_qs

units = []       # [SN, IMEI, MEID, WIFI, BT, ICCID]
stations = {}    # (SN, station) -> "PASS" or "NG"


def find(key):
    for u in units:
        if key and key in (u[0], u[1]):
            return u
    return None


def check_station(q):
    u = find(q["sn"])
    if u is None:
        return "NG: unknown unit " + q["sn"]
    if stations.get((u[0], q["station"])) == "PASS":
        return "NG: " + u[0] + " already passed station " + q["station"]
    return "OK"


def set_station(q):
    u = find(q["sn"])
    if u is None:
        return "NG: unknown unit " + q["sn"]
    stations[(u[0], q["station"])] = q["status"]
    return "OK"


def write_with_pcba(q):
    u = find(q["BarcodeSN"])
    if u is None:
        return "NG: unknown unit " + q["BarcodeSN"]
    u[1] = q["M_IMEI"]
    return "OK"


def imei_iccid(q):
    u = find(q["M_IMEI"])
    if u is None:
        return "NG: unknown IMEI " + q["M_IMEI"]
    u[5] = q["ICCID"]
    return "OK"


def unit_info(q):
    u = find(q["sn"])
    return "|".join(u[:5]) if u else "NG: unknown unit " + q["sn"]


def unit_info_other(q):
    u = find(q["sn"])
    if u is None or stations.get((u[0], q["station"])) != "PASS":
        return "NG: " + q["sn"] + " has not passed station " + q["station"]
    return "|".join(u[:5])


METHODS = {
    "Sync_CheckStation": check_station,
    "Sync_SetStation": set_station,
    "ST02WriteWithPCBA": write_with_pcba,
    "M4020IMEIICCID": imei_iccid,
    "GetUnitInfo": unit_info,
    "GetUnitInfoOther": unit_info_other,
}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        name = url.path.rsplit("/", 1)[-1]
        if not url.path.startswith("/NPI.asmx/") or name not in METHODS:
            self.send_error(404)
            return
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        try:
            text = METHODS[name](q)
        except KeyError as e:
            self.send_error(500, "Missing parameter: " + str(e))
            return
        body = ('<?xml version="1.0" encoding="utf-8"?>\r\n'
                '<string xmlns="http://tempuri.org/">' + text + '</string>').encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1])
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "mes_units.txt")) as f:
        units = [l.strip().split("|")[:5] + [""] for l in f if l.strip()]
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
