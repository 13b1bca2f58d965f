#!/usr/bin/env python3
"""Sustituto del servicio web de descarga masiva del SAT (y de la descarga de documentos del portal).

Habla HTTP con JSON en 127.0.0.1 y hace el trabajo real sobre una carpeta "portal" con la forma de
stubs/php-downloader/portal: <portal>/<RFC>/emitidos/*.xml, <portal>/<RFC>/recibidos/*.xml y, para el
centro de descargas, <portal>/<RFC>/documentos/<CLAVE>.* (por ejemplo la opinion de cumplimiento).

    python3 stubs/satws/satws_server.py --port 8096 [--portal DIR] [--en-proceso N] [--por-paquete N]

Operaciones (POST, cuerpo y respuesta JSON; las que no son /autenticacion llevan el encabezado
Authorization: WRAP access_token="TOKEN"):
  /autenticacion  {"Certificado": base64 del .cer}      -> {"Token", "Rfc"}   (el RFC sale del certificado)
  /solicitud      {"RfcSolicitante", "FechaInicial", "FechaFinal", "TipoSolicitud": "CFDI"|"Metadata",
                   "RfcEmisor" o "RfcReceptor"}         -> {"IdSolicitud", "CodEstatus", "Mensaje"}
  /verificacion   {"IdSolicitud"}                        -> {"EstadoSolicitud" (1 aceptada, 2 en proceso,
                   3 terminada, 5 rechazada), "CodigoEstadoSolicitud", "NumeroCFDIs", "IdsPaquetes", "Mensaje"}
  /descarga       {"IdPaquete"}                          -> {"CodEstatus", "Paquete": base64 del ZIP}
  /documento      {"Documento": clave}                   -> {"CodEstatus", "Archivo", "Contenido": base64}
Una solicitud contesta "en proceso" a sus primeras N verificaciones (--en-proceso, 1 por omision); luego
arma sus paquetes con los XML del periodo (atributo Fecha del Comprobante) o, para Metadata, un .txt con
una linea por comprobante (cancelado si su UUID esta en <portal>/<RFC>/cancelados.txt: "UUID FECHA" por renglon).
No revisa firmas: solo que el token exista y que el RFC sea el del certificado.
"""
import argparse, base64, glob, io, json, os, re, threading, uuid, zipfile
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LOCK = threading.Lock()
TOKENS = {}        # token -> RFC
SOLICITUDES = {}   # IdSolicitud -> dict
PAQUETES = {}      # IdPaquete -> bytes del ZIP
OPTS = None


def rfc_del_certificado(der):
    """RFC del atributo x500UniqueIdentifier (OID 2.5.4.45), que el SAT llena con "RFC / CURP"."""
    i = der.find(b"\x06\x03\x55\x04\x2d")
    if i < 0:
        return ""
    largo = der[i + 6]
    return der[i + 7:i + 7 + largo].decode("utf-8", "replace").split("/")[0].strip().upper()


def fecha(texto):
    return datetime.fromisoformat(texto.strip().replace("T", " ")[:19])


def comprobantes(rfc, tipo, desde, hasta):
    """(ruta, texto) de los XML del portal del RFC y tipo cuya Fecha cae en el periodo."""
    encontrados = []
    for xml in sorted(glob.glob(os.path.join(OPTS.portal, rfc, tipo, "*.xml"))):
        texto = open(xml, encoding="utf-8").read()
        m = re.search(r'\sFecha="([^"]+)"', texto)
        if m and desde <= fecha(m.group(1)) <= hasta:
            encontrados.append((xml, texto))
    return encontrados


def cancelados():
    """UUID -> fecha de cancelacion, de los <portal>/<RFC>/cancelados.txt (renglones "UUID FECHA")."""
    fechas = {}
    for archivo in glob.glob(os.path.join(OPTS.portal, "*", "cancelados.txt")):
        for renglon in open(archivo, encoding="utf-8").read().split("\n"):
            if renglon.split():
                fechas[renglon.split()[0].upper()] = renglon.split()[1]
    return fechas


def metadato(texto):
    """Linea de metadatos del SAT: Uuid~RfcEmisor~NombreEmisor~RfcReceptor~NombreReceptor~RfcPac~FechaEmision~
    FechaCertificacionSat~Monto~EfectoComprobante~Estatus~FechaCancelacion (Estatus 0 cancelado, 1 vigente)."""
    def attr(nodo, nombre):
        m = re.search(r"<[\w:]*" + nodo + r"\b[^>]*\s" + nombre + r'="([^"]*)"', texto)
        return m.group(1) if m else ""
    cancelacion = cancelados().get(attr("TimbreFiscalDigital", "UUID").upper(), "")
    return "~".join([attr("TimbreFiscalDigital", "UUID"), attr("Emisor", "Rfc"), attr("Emisor", "Nombre"),
                     attr("Receptor", "Rfc"), attr("Receptor", "Nombre"), "SAT970701NN3", attr("Comprobante", "Fecha"),
                     attr("TimbreFiscalDigital", "FechaTimbrado"), attr("Comprobante", "Total"),
                     attr("Comprobante", "TipoDeComprobante"), "0" if cancelacion else "1", cancelacion])


def armar_paquetes(sol):
    tipo = "emitidos" if sol["emitidos"] else "recibidos"
    lista = comprobantes(sol["rfc"], tipo, sol["desde"], sol["hasta"])
    sol["numero"] = len(lista)
    sol["paquetes"] = []
    if sol["tipo"] == "metadata" and lista:
        grupos = [lista]
    else:
        grupos = [lista[i:i + OPTS.por_paquete] for i in range(0, len(lista), OPTS.por_paquete)]
    for n, grupo in enumerate(grupos, 1):
        datos = io.BytesIO()
        with zipfile.ZipFile(datos, "w", zipfile.ZIP_DEFLATED) as z:
            if sol["tipo"] == "metadata":
                z.writestr(sol["id"] + ".txt", "\n".join(metadato(t) for _, t in grupo) + "\n")
            else:
                for ruta, texto in grupo:
                    z.writestr(os.path.basename(ruta), texto)
        id_paquete = "%s_%02d" % (sol["id"], n)
        PAQUETES[id_paquete] = datos.getvalue()
        sol["paquetes"].append(id_paquete)


class Handler(BaseHTTPRequestHandler):
    def responder(self, codigo, cuerpo):
        datos = json.dumps(cuerpo).encode("utf-8")
        self.send_response(codigo)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(datos)))
        self.end_headers()
        self.wfile.write(datos)

    def do_POST(self):
        try:
            largo = int(self.headers.get("Content-Length") or 0)
            pedido = json.loads(self.rfile.read(largo) or b"{}")
        except ValueError:
            return self.responder(400, {"CodEstatus": "301", "Mensaje": "XML Mal Formado"})
        ruta = self.path.rstrip("/")
        with LOCK:
            if ruta == "/autenticacion":
                return self.autenticacion(pedido)
            m = re.search(r'access_token="?([^"\s]+)"?', self.headers.get("Authorization") or "")
            rfc = TOKENS.get(m.group(1)) if m else None
            if not rfc:
                return self.responder(401, {"CodEstatus": "300", "Mensaje": "Usuario No Válido"})
            operaciones = {"/solicitud": self.solicitud, "/verificacion": self.verificacion,
                           "/descarga": self.descarga, "/documento": self.documento}
            if ruta not in operaciones:
                return self.responder(404, {"CodEstatus": "404", "Mensaje": "Operación desconocida"})
            print("%s %s %s" % (ruta, rfc, json.dumps(pedido)[:200]), flush=True)
            return operaciones[ruta](rfc, pedido)

    def autenticacion(self, pedido):
        try:
            rfc = rfc_del_certificado(base64.b64decode(pedido.get("Certificado") or ""))
        except ValueError:
            rfc = ""
        if not rfc or not os.path.isdir(os.path.join(OPTS.portal, rfc)):
            return self.responder(401, {"CodEstatus": "305", "Mensaje": "Certificado Inválido"})
        token = uuid.uuid4().hex
        TOKENS[token] = rfc
        print("/autenticacion %s" % rfc, flush=True)
        return self.responder(200, {"Token": token, "Rfc": rfc})

    def solicitud(self, rfc, pedido):
        if (pedido.get("RfcSolicitante") or "").upper() != rfc:
            return self.responder(200, {"CodEstatus": "300", "Mensaje": "Usuario No Válido"})
        tipo = (pedido.get("TipoSolicitud") or "CFDI").lower()
        emisor, receptor = (pedido.get("RfcEmisor") or "").upper(), (pedido.get("RfcReceptor") or "").upper()
        try:
            desde, hasta = fecha(pedido["FechaInicial"]), fecha(pedido["FechaFinal"])
        except (KeyError, ValueError):
            return self.responder(200, {"CodEstatus": "301", "Mensaje": "XML Mal Formado"})
        if tipo not in ("cfdi", "metadata") or rfc not in (emisor, receptor) or hasta < desde:
            return self.responder(200, {"CodEstatus": "301", "Mensaje": "XML Mal Formado"})
        id_solicitud = str(uuid.uuid4()).upper()
        SOLICITUDES[id_solicitud] = {"id": id_solicitud, "rfc": rfc, "tipo": tipo, "emitidos": emisor == rfc,
                                     "desde": desde, "hasta": hasta, "verificaciones": 0}
        return self.responder(200, {"IdSolicitud": id_solicitud, "CodEstatus": "5000", "Mensaje": "Solicitud Aceptada"})

    def verificacion(self, rfc, pedido):
        sol = SOLICITUDES.get(pedido.get("IdSolicitud") or "")
        if not sol or sol["rfc"] != rfc:
            return self.responder(200, {"CodEstatus": "5000", "EstadoSolicitud": 5, "CodigoEstadoSolicitud": "5004",
                                        "NumeroCFDIs": 0, "IdsPaquetes": [], "Mensaje": "No se encontró la solicitud"})
        sol["verificaciones"] += 1
        if sol["verificaciones"] <= OPTS.en_proceso:
            return self.responder(200, {"CodEstatus": "5000", "EstadoSolicitud": 2, "CodigoEstadoSolicitud": "5000",
                                        "NumeroCFDIs": 0, "IdsPaquetes": [], "Mensaje": "Solicitud en proceso"})
        if "paquetes" not in sol:
            armar_paquetes(sol)
        codigo = "5000" if sol["numero"] else "5004"
        return self.responder(200, {"CodEstatus": "5000", "EstadoSolicitud": 3, "CodigoEstadoSolicitud": codigo,
                                    "NumeroCFDIs": sol["numero"], "IdsPaquetes": sol["paquetes"],
                                    "Mensaje": "Solicitud terminada" if sol["numero"] else "No se encontró la información"})

    def descarga(self, rfc, pedido):
        id_paquete = pedido.get("IdPaquete") or ""
        sol = SOLICITUDES.get(id_paquete.rsplit("_", 1)[0])
        if id_paquete not in PAQUETES or not sol or sol["rfc"] != rfc:
            return self.responder(200, {"CodEstatus": "5004", "Mensaje": "No se encontró la información"})
        return self.responder(200, {"CodEstatus": "5000", "Mensaje": "Solicitud Aceptada",
                                    "Paquete": base64.b64encode(PAQUETES[id_paquete]).decode("ascii")})

    def documento(self, rfc, pedido):
        clave = os.path.basename(pedido.get("Documento") or "")
        archivos = glob.glob(os.path.join(OPTS.portal, rfc, "documentos", clave + ".*")) if clave else []
        if not archivos:
            return self.responder(200, {"CodEstatus": "5004", "Mensaje": "No se encontró el documento %s" % clave})
        return self.responder(200, {"CodEstatus": "5000", "Archivo": os.path.basename(archivos[0]),
                                    "Contenido": base64.b64encode(open(archivos[0], "rb").read()).decode("ascii")})

    def log_message(self, *args):
        pass


def main():
    global OPTS
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument("--port", type=int, default=8096)
    p.add_argument("--portal", default=os.environ.get("SAT_PORTAL_DIR") or
                   os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "php-downloader", "portal"))
    p.add_argument("--en-proceso", type=int, default=1, help="verificaciones que contestan 'en proceso'")
    p.add_argument("--por-paquete", type=int, default=200, help="XML por paquete")
    OPTS = p.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", OPTS.port), Handler)
    print("satws en 127.0.0.1:%d, portal %s" % (OPTS.port, os.path.abspath(OPTS.portal)), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
