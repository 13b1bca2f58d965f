#!/usr/bin/env python3
"""Sustituto del API web de notificaciones (y exportaciones) del producto.

Escucha HTTP en 127.0.0.1 y guarda cada pedido que recibe (POST con cuerpo JSON) como un archivo
<carpeta>/<NNNN>.json con {"Ruta", "Cuerpo"}; contesta {"Status": 1, "Message": ...} (PerformStatus.Success)
si el cuerpo es JSON con "ProjectId" y "Code" (un aviso) o, en la ruta de exportación /api/ScheduledDocuments, con
"Document" y su "Id" (un documento programado con errores y los campos de su plantilla), o 400 con
{"Status": 2, "Message": ...} si no.

    python3 stubs/webapi/webapi_server.py --port 8098 --store DIR
"""
import argparse, json, os, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LOCK = threading.Lock()
EXPORTACION = "/api/scheduleddocuments"
OPTS = None


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        cuerpo = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        try:
            pedido = json.loads(cuerpo)
            if self.path.rstrip("/").lower() == EXPORTACION:
                valido = isinstance(pedido, dict) and isinstance(pedido.get("Document"), dict) and "Id" in pedido["Document"]
            else:
                valido = isinstance(pedido, dict) and "ProjectId" in pedido and "Code" in pedido
        except ValueError:
            valido = False
        if valido:
            with LOCK:
                os.makedirs(OPTS.store, exist_ok=True)
                numero = len(os.listdir(OPTS.store)) + 1
                with open(os.path.join(OPTS.store, "%04d.json" % numero), "w", encoding="utf-8") as f:
                    json.dump({"Ruta": self.path, "Cuerpo": pedido}, f, ensure_ascii=False, indent=1)
            print("POST %s guardado %04d" % (self.path, numero), flush=True)
            respuesta, codigo = {"Status": 1, "Message": "Notificación %d recibida" % numero}, 200
        else:
            respuesta, codigo = {"Status": 2, "Message": "Se esperaba un aviso JSON con ProjectId y Code (o un Document con Id)"}, 400
        datos = json.dumps(respuesta).encode("utf-8")
        self.send_response(codigo)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(datos)))
        self.end_headers()
        self.wfile.write(datos)

    def log_message(self, *args):
        pass


def main():
    global OPTS
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument("--port", type=int, default=8098)
    p.add_argument("--store", default="webapi-pedidos")
    OPTS = p.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", OPTS.port), Handler)
    print("webapi en 127.0.0.1:%d, pedidos en %s" % (server.server_address[1], os.path.abspath(OPTS.store)), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
