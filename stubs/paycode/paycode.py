# Stand-in for the online payment service whose URL web.config's appSettings key PostCode names
# (some payment-notice layouts POST CommID, RoomID, CustID and PayData to it and print the pay code
# it answers). That service cannot be had here: this one issues no pay code. It answers every POST
# with JSON status/data/msg, data empty, so the layouts print msg (or nothing) where the code would go.
# Usage: python3 paycode.py [port]   (or env PAYCODE_PORT; default 8099; listens on 127.0.0.1)
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

ANSWER = json.dumps({"status": 0, "data": "", "msg": "stand-in service: no pay code issued"}).encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(ANSWER)))
        self.end_headers()
        self.wfile.write(ANSWER)


port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("PAYCODE_PORT", "8099"))
HTTPServer(("127.0.0.1", port), Handler).serve_forever()
