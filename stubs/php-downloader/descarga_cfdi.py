#!/usr/bin/env python3
"""Sustituto del descargador PHP de CFDI del portal del SAT (el script que corre PhpProcess).

Se llama como el script PHP:
  descarga_cfdi.py --fiel=CARPETA --desde=AAAA-MM-DDTHH:MM:SS --hasta=AAAA-MM-DDTHH:MM:SS
                   [--emitidos] [--recibidos] [--cancelados] --salida=CARPETA
Entra al "portal" con la e.firma de CARPETA (el RFC sale del certificado .cer, atributo
x500UniqueIdentifier) y copia a --salida los XML del periodo que el portal tiene para ese RFC.
El portal es la carpeta de la variable SAT_PORTAL_DIR (por omision ./portal junto a este script):
  <portal>/<RFC>/emitidos/*.xml y <portal>/<RFC>/recibidos/*.xml; el periodo se compara con el
atributo Fecha del Comprobante. Con --cancelados solo cuenta, no descarga XML.
Imprime lo que hizo (TOTAL FOUND / TOTAL DOWNLOADED) o una linea "ERROR: ..." y sale con 1.
"""
import glob
import os
import re
import shutil
import sys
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


def main(argv):
    opciones = {}
    for arg in argv:
        nombre, _, valor = arg.lstrip("-").partition("=")
        opciones[nombre] = valor
    for requerida in ("desde", "hasta", "salida"):
        if requerida not in opciones:
            error("falta el parametro --" + requerida)
    certificados = glob.glob(os.path.join(opciones.get("fiel", ""), "*.cer")) if opciones.get("fiel") else []
    if not certificados:
        error("CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL: no se encontro el certificado (.cer)")
    rfc = rfc_del_certificado(certificados[0])
    portal = os.environ.get("SAT_PORTAL_DIR") or os.path.join(os.path.dirname(os.path.abspath(__file__)), "portal")
    if not rfc or not os.path.isdir(os.path.join(portal, rfc)):
        error("CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL: el RFC %s no esta registrado en el portal" % rfc)
    desde = datetime.fromisoformat(opciones["desde"])
    hasta = datetime.fromisoformat(opciones["hasta"])
    print("RFC %s del %s al %s" % (rfc, opciones["desde"], opciones["hasta"]))
    os.makedirs(opciones["salida"], exist_ok=True)
    encontrados = descargados = 0
    for tipo in ("emitidos", "recibidos"):
        if tipo not in opciones:
            continue
        del_tipo = 0
        for xml in sorted(glob.glob(os.path.join(portal, rfc, tipo, "*.xml"))):
            fecha = re.search(r'\sFecha="([^"]+)"', open(xml, encoding="utf-8").read())
            if not fecha or not desde <= datetime.fromisoformat(fecha.group(1)) <= hasta:
                continue
            del_tipo += 1
            if "cancelados" not in opciones:
                shutil.copy(xml, opciones["salida"])
                descargados += 1
        encontrados += del_tipo
        print("%s: %d" % (tipo.upper(), del_tipo))
    print("TOTAL FOUND: %d" % encontrados)
    print("TOTAL DOWNLOADED: %d" % descargados)


if __name__ == "__main__":
    main(sys.argv[1:])
