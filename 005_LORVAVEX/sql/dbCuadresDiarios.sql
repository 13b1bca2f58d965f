-- Cuadre diario de metadatos contra CFDI, en la base de cada proyecto: la importación de una solicitud de metadatos
-- guarda cuántos comprobantes dice el SAT por día y los compara con los CFDI descargados (dbSatCfdiDiario).
-- TipoComprobantesFaltantes: 0 emitidos, 1 recibidos; Estatus 0 = faltan comprobantes por descargar, 1 = cuadra.
CREATE TABLE dbCuadresDiarios (
    Fecha DATETIME NOT NULL PRIMARY KEY,
    TipoComprobantesFaltantes INT NOT NULL DEFAULT 0,
    Estatus INT NOT NULL DEFAULT 1,
    EmitidasMeta INT NOT NULL DEFAULT 0,
    EmitidasCFDI INT NOT NULL DEFAULT 0,
    DiferenciaEmitidasMetaVsCFDI INT NOT NULL DEFAULT 0,
    RecibidasMeta INT NOT NULL DEFAULT 0,
    RecibidasCFDI INT NOT NULL DEFAULT 0,
    DiferenciaRecibidasMetaVsCFDI INT NOT NULL DEFAULT 0
);
