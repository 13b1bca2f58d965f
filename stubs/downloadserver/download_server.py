#!/usr/bin/env python3
# Sustituto del servidor de descargas de los instaladores (HTTP en loopback):
#   GET /phpcfdi/PHPCFDI.zip  el paquete PHP CFDI: carpeta PHPCFDI/ con php/ (el intérprete, php/php.csproj) y scripts/ (los
#                             scripts de descarga), armado al pedirlo con los archivos de --php y --scripts
#   GET /phpcfdi/scripts.zip  solo PHPCFDI/scripts/, para actualizar los scripts
#   GET /phpcfdi/version      versión de los scripts: huella SHA-1 (12 caracteres) de sus nombres y contenido
#   GET /catalogos/           lista de los catálogos por omisión (un nombre por renglón): los .csv de --catalogos
#   GET /catalogos/<nombre>   el catálogo, CSV con encabezado
# Uso: python3 download_server.py --port 8097 [--php DIR] [--scripts DIR] [--catalogos DIR]
import argparse
import hashlib
import io
import os
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=8097)
parser.add_argument("--php", default=os.path.join(HERE, "php", "bin", "Debug", "net48"))
parser.add_argument("--scripts", default=os.path.join(HERE, "..", "php-downloader"))
parser.add_argument("--catalogos", default=os.path.join(HERE, "catalogos"))
args = parser.parse_args()


def files(folder):
    # Solo los archivos del primer nivel de la carpeta, en orden.
    return sorted(f for f in os.listdir(folder) if os.path.isfile(os.path.join(folder, f)))


def version():
    digest = hashlib.sha1()
    for name in files(args.scripts):
        digest.update(name.encode())
        with open(os.path.join(args.scripts, name), "rb") as f:
            digest.update(f.read())
    return digest.hexdigest()[:12]


def package(with_php):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w", zipfile.ZIP_DEFLATED) as z:
        sources = ([("php", args.php)] if with_php else []) + [("scripts", args.scripts)]
        for target, folder in sources:
            for name in files(folder):
                z.write(os.path.join(folder, name), "PHPCFDI/%s/%s" % (target, name))
    return buffer.getvalue()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = self.path.split("?")[0]
        if path == "/phpcfdi/PHPCFDI.zip":
            self.send(package(True), "application/zip")
        elif path == "/phpcfdi/scripts.zip":
            self.send(package(False), "application/zip")
        elif path == "/phpcfdi/version":
            self.send(version().encode(), "text/plain")
        elif path == "/catalogos/":
            names = [f for f in files(args.catalogos) if f.endswith(".csv")]
            self.send("".join(n + "\n" for n in names).encode(), "text/plain")
        elif path.startswith("/catalogos/") and os.path.basename(path) in files(args.catalogos):
            with open(os.path.join(args.catalogos, os.path.basename(path)), "rb") as f:
                self.send(f.read(), "text/csv; charset=utf-8")
        else:
            self.send_error(404)

    def send(self, body, content_type):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *a):
        print("%s %s" % (self.address_string(), fmt % a), flush=True)


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
