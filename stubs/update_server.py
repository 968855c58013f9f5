#!/usr/bin/env python3
"""Stand-in for the maker's update server: HTTPS static files on 127.0.0.1.

Usage: update_server.py ROOT CERT KEY
Serves ROOT's files at their paths on port 443 and answers HEAD and Range requests (206), so a
download that broke off resumes. A request for X.zip where X is a folder gets that folder's
contents zipped (made the same each time, so the ranges of one download fit together). Bodies
go out at 2048 bytes a second, as over a slow line.
The scripts reach it as updates.example through a hosts entry and a trusted self-signed cert.
"""
import io
import os
import ssl
import sys
import time
import zipfile
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import unquote, urlparse


def zip_folder(folder):
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_STORED) as z:
        for top, dirs, files in sorted(os.walk(folder)):
            dirs.sort()
            for name in sorted(files):
                path = os.path.join(top, name)
                info = zipfile.ZipInfo(os.path.relpath(path, folder), (2024, 1, 1, 0, 0, 0))
                with open(path, "rb") as f:
                    z.writestr(info, f.read())
    return buf.getvalue()


class Handler(BaseHTTPRequestHandler):
    def content(self):
        path = os.path.normpath(os.path.join(ROOT, unquote(urlparse(self.path).path).lstrip("/")))
        if not path.startswith(ROOT):
            return None
        if os.path.isfile(path):
            with open(path, "rb") as f:
                return f.read()
        if path.endswith(".zip") and os.path.isdir(path[:-4]):
            return zip_folder(path[:-4])
        return None

    def answer(self, body):
        data = self.content()
        if data is None:
            self.send_error(404)
            return
        start, end, status = 0, len(data) - 1, 200
        rng = self.headers.get("Range", "")
        if rng.startswith("bytes="):
            first, _, last = rng[6:].partition("-")
            start = int(first) if first else len(data) - int(last)
            end = int(last) if first and last else len(data) - 1
            if start >= len(data):
                self.send_response(416)
                self.send_header("Content-Range", "bytes */%d" % len(data))
                self.end_headers()
                return
            status = 206
        self.send_response(status)
        self.send_header("Content-Length", str(end - start + 1))
        self.send_header("Accept-Ranges", "bytes")
        if status == 206:
            self.send_header("Content-Range", "bytes %d-%d/%d" % (start, end, len(data)))
        self.end_headers()
        for i in range(start, end + 1 if body else start, 512):
            self.wfile.write(data[i:min(i + 512, end + 1)])
            time.sleep(512 / 2048)

    def do_HEAD(self):
        self.answer(False)

    def do_GET(self):
        self.answer(True)


if __name__ == "__main__":
    ROOT = os.path.realpath(sys.argv[1])
    server = ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[2], sys.argv[3])
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()
