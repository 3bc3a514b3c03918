#!/usr/bin/env python3
"""Stand-in for an Ethernet command gateway, to run and test the program's mode 1 without the device.

An HTTP server on 127.0.0.1 at the port it is given. It answers the command request that the program
sends, GET /command?cmd=<text>, with SUCCESS and prints each command; any other path gets 404.
Its first output line is the address to put in mIPAddress. Ctrl+C stops it.

    python3 stubs/ethernet_gateway.py 8090
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse


class Gateway(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path != "/command":
            self.send_error(404)
            return
        print(parse_qs(url.query).get("cmd", [""])[0], flush=True)
        body = b"SUCCESS"
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Gateway)
print("127.0.0.1:%d" % server.server_port, flush=True)
try:
    server.serve_forever()
except KeyboardInterrupt:
    pass
