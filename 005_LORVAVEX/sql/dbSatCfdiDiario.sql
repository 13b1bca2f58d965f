-- Comprobantes descargados por día, en la base de cada proyecto: la importación de las solicitudes del SAT suma aquí
-- cada CFDI que agrega a gMaestraSAT. Tipo 0 emitidos, 1 recibidos.
CREATE TABLE dbSatCfdiDiario (
    Fecha DATETIME NOT NULL,
    Tipo INT NOT NULL,
    Cantidad INT NOT NULL DEFAULT 0,
    MasQuinientos BIT NOT NULL DEFAULT 0,
    VerificadoCon INT NOT NULL DEFAULT 0,
    PRIMARY KEY (Fecha, Tipo)
);
