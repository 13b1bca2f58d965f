-- Libro gBitacoraSAT: bitácora de los eventos de descarga del SAT (CLS_BitacoraSATFieldNames), registrado en dbMAESTRA.
-- OrigenSAT 'EncontradosE' / 'EncontradosR' guarda en MessageSAT los comprobantes encontrados el día de EventoSAT
-- (dd/mm/aaaa); 'Mas500' guarda en MessageSAT los rangos de fechas con más de 500 comprobantes.
CREATE TABLE gBitacoraSAT (
    Num_Doc INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FechaImportacionSAT DATETIME NULL,
    FileNameSAT NVARCHAR(260) NULL,
    FullFileNameSAT NVARCHAR(500) NULL,
    XMLSAT NVARCHAR(MAX) NULL,
    MessageSAT NVARCHAR(500) NULL,
    IdgMaestraSAT INT NULL,
    OrigenSAT NVARCHAR(50) NULL,
    gUsuarioSAT NVARCHAR(20) NULL,
    EventoSAT NVARCHAR(100) NULL,
    FechaDeEventoSAT DATETIME NULL,
    SolicitudIdSAT NVARCHAR(50) NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (101, 'gBitacoraSAT', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (101, 101, 'gBitacoraSAT');
