-- Libro gMetadatosSAT: metadatos de los comprobantes que el SAT informa (uno por UUID), registrado en dbMAESTRA.
-- El reporte "Metadatos VS CFDI" (CLS_CuadresGlobales_BAL) cuenta por mes los que ya tienen su CFDI en gMaestraSAT.
CREATE TABLE gMetadatosSAT (
    Num_Doc INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UUID NVARCHAR(50) NOT NULL,
    RfcEmisor NVARCHAR(13) NULL,
    NombreEmisor NVARCHAR(300) NULL,
    RfcReceptor NVARCHAR(13) NULL,
    NombreReceptor NVARCHAR(300) NULL,
    FechaEmision DATETIME NOT NULL,
    Monto DECIMAL(18, 2) NULL,
    EfectoComprobante NVARCHAR(5) NULL,
    Estatus INT NULL,
    FechaCancelacion DATETIME NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (102, 'gMetadatosSAT', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (102, 102, 'gMetadatosSAT');
