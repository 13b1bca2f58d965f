#!/usr/bin/env python3
"""Sustituto del descargador PHP de CFDI del portal del SAT (el script que corre PhpProcess).

Se llama como el script PHP:
  descarga_cfdi.py --fiel=CARPETA --desde=AAAA-MM-DDTHH:MM:SS --hasta=AAAA-MM-DDTHH:MM:SS
                   [--emitidos] [--recibidos] [--cancelados] --salida=CARPETA
  descarga_cfdi.py --fiel=CARPETA --uuids=ARCHIVO (--emitidos|--recibidos) [--cancelados] --salida=CARPETA
Entra al "portal" con la e.firma de CARPETA (el RFC sale del certificado .cer, atributo
x500UniqueIdentifier) y copia a --salida los XML del periodo (o de los UUID del archivo, uno por
renglon) que el portal tiene para ese RFC.
El portal es la carpeta de la variable SAT_PORTAL_DIR (por omision ./portal junto a este script):
  <portal>/<RFC>/emitidos/*.xml y <portal>/<RFC>/recibidos/*.xml; el periodo se compara con el
atributo Fecha del Comprobante. <portal>/<RFC>/cancelados.txt lista los cancelados ("UUID FECHA").
Con --cancelados no descarga XML: escribe en la carpeta de trabajo el archivo de metadatos
(UUID|RFCEmisor|NombreEmisor|RfcReceptor|NombreReceptor|FechaEmision|FechaTimbrado|Monto|Efecto|
Estatus|FechaCancelacion, Estatus "Cancelado" o "Vigente") e imprime [METAFILE=nombre].
Imprime lo que hizo (TOTAL FOUND / TOTAL DOWNLOADED) o una linea "ERROR: ..." y sale con 1.
"""
import glob
import os
import re
import shutil
import sys
import uuid
from datetime import datetime


def error(mensaje):
    print("ERROR: " + mensaje)
    sys.exit(1)


def rfc_del_certificado(ruta):
    """RFC del atributo x500UniqueIdentifier (OID 2.5.4.45), que el SAT llena con "RFC / CURP"."""
    der = open(ruta, "rb").read()
    i = der.find(b"\x06\x03\x55\x04\x2d")
    if i < 0:
        return ""
    largo = der[i + 6]
    return der[i + 7:i + 7 + largo].decode("utf-8", "replace").split("/")[0].strip().upper()


def atributo(texto, nodo, nombre):
    m = re.search(r"<[\w:]*" + nodo + r"\b[^>]*\s" + nombre + r'="([^"]*)"', texto)
    return m.group(1) if m else ""


def main(argv):
    opciones = {}
    for arg in argv:
        nombre, _, valor = arg.lstrip("-").partition("=")
        opciones[nombre] = valor
    for requerida in (("salida",) if "uuids" in opciones else ("desde", "hasta", "salida")):
        if requerida not in opciones:
            error("falta el parametro --" + requerida)
    pedidos = None
    if "uuids" in opciones:
        pedidos = set(open(opciones["uuids"].strip('"'), encoding="utf-8").read().upper().split())
    certificados = glob.glob(os.path.join(opciones.get("fiel", ""), "*.cer")) if opciones.get("fiel") else []
    if not certificados:
        error("CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL: no se encontro el certificado (.cer)")
    rfc = rfc_del_certificado(certificados[0])
    portal = os.environ.get("SAT_PORTAL_DIR") or os.path.join(os.path.dirname(os.path.abspath(__file__)), "portal")
    if not rfc or not os.path.isdir(os.path.join(portal, rfc)):
        error("CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL: el RFC %s no esta registrado en el portal" % rfc)
    desde = datetime.fromisoformat(opciones.get("desde") or "1900-01-01T00:00:00")
    hasta = datetime.fromisoformat(opciones.get("hasta") or "9999-12-31T23:59:59")
    print("RFC %s del %s al %s" % (rfc, desde.isoformat(), hasta.isoformat()))
    os.makedirs(opciones["salida"], exist_ok=True)
    cancelados = {}
    archivo_cancelados = os.path.join(portal, rfc, "cancelados.txt")
    if os.path.exists(archivo_cancelados):
        for renglon in open(archivo_cancelados, encoding="utf-8").read().splitlines():
            if renglon.split():
                cancelados[renglon.split()[0].upper()] = renglon.split()[1]
    metadatos = []
    encontrados = descargados = 0
    for tipo in ("emitidos", "recibidos"):
        if tipo not in opciones:
            continue
        del_tipo = 0
        for xml in sorted(glob.glob(os.path.join(portal, rfc, tipo, "*.xml"))):
            texto = open(xml, encoding="utf-8").read()
            fecha = re.search(r'\sFecha="([^"]+)"', texto)
            if not fecha or not desde <= datetime.fromisoformat(fecha.group(1)) <= hasta:
                continue
            uuid_xml = atributo(texto, "TimbreFiscalDigital", "UUID").upper()
            if pedidos is not None and uuid_xml not in pedidos:
                continue
            del_tipo += 1
            metadatos.append("|".join([uuid_xml, atributo(texto, "Emisor", "Rfc"), atributo(texto, "Emisor", "Nombre"),
                                       atributo(texto, "Receptor", "Rfc"), atributo(texto, "Receptor", "Nombre"), fecha.group(1),
                                       atributo(texto, "TimbreFiscalDigital", "FechaTimbrado"), atributo(texto, "Comprobante", "Total"),
                                       atributo(texto, "Comprobante", "TipoDeComprobante"),
                                       "Cancelado" if uuid_xml in cancelados else "Vigente", cancelados.get(uuid_xml, "")]))
            if "cancelados" not in opciones:
                shutil.copy(xml, opciones["salida"])
                descargados += 1
        encontrados += del_tipo
        print("%s: %d" % (tipo.upper(), del_tipo))
    if "cancelados" in opciones:
        nombre = "metadatos-%s.txt" % uuid.uuid4().hex
        with open(nombre, "w", encoding="utf-8") as archivo:
            archivo.write("\n".join(metadatos))
        print("[METAFILE=%s]" % nombre)
    print("TOTAL FOUND: %d" % encontrados)
    print("TOTAL DOWNLOADED: %d" % descargados)


if __name__ == "__main__":
    main(sys.argv[1:])
