-- Libro gMaestraSAT: comprobantes del SAT. Aquí sólo las columnas que cuentan los reportes de la bitácora
-- (CLS_Bitacora_DAL.GetBitResults, que nombra la tabla gMaestraSAT directamente).
CREATE TABLE gMaestraSAT (
    Num_doc INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UUIDSAT NVARCHAR(50) NULL,
    FechaFacturacionSAT DATETIME NULL,
    OrigenSAT NVARCHAR(50) NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (100, 'gMaestraSAT', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (100, 100, 'gMaestraSAT');
