#!/usr/bin/env python3
"""Sustituto del servicio web de licencias (SOAP 1.1, LicenseService2012: GetProject).

Siempre rechaza: a cualquier POST responde HTTP 500 con un SOAP Fault. Solo escucha en loopback.
  python3 license_server.py --port 8095
El cliente (SATDownloaderCore.LicenseService2012.ServiceSoapClient) toma la direccion de
appSettings LicenseServiceUrl, por ejemplo http://127.0.0.1:8095/Service.asmx
"""
import argparse
from http.server import BaseHTTPRequestHandler, HTTPServer

FAULT = ('<?xml version="1.0" encoding="utf-8"?>'
         '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><soap:Fault>'
         '<faultcode>soap:Client</faultcode>'
         '<faultstring>Servicio de licencias: acceso denegado</faultstring>'
         '</soap:Fault></soap:Body></soap:Envelope>').encode("utf-8")


class Rechazo(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        self.send_response(500)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(FAULT)))
        self.end_headers()
        self.wfile.write(FAULT)


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8095)
    HTTPServer(("127.0.0.1", parser.parse_args().port), Rechazo).serve_forever()
