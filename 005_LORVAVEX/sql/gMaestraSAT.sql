-- Libro gMaestraSAT: comprobantes del SAT. Aquí sólo las columnas que cuentan los reportes de la bitácora
-- (CLS_Bitacora_DAL.GetBitResults, que nombra la tabla gMaestraSAT directamente) y las que llena la importación de
-- las solicitudes del SAT (CLS_smartEngineBAL), con los nombres de CLS_gMaestraSATFieldNames.
CREATE TABLE gMaestraSAT (
    Num_doc INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UUIDSAT NVARCHAR(50) NULL,
    FechaFacturacionSAT DATETIME NULL,
    OrigenSAT NVARCHAR(50) NULL,
    FechaTimbradoSAT DATETIME NULL,
    SerieSAT NVARCHAR(25) NULL,
    FolioSAT NVARCHAR(40) NULL,
    RFCEmisorSAT NVARCHAR(13) NULL,
    RazonSocialEmisorSAT NVARCHAR(300) NULL,
    RFCReceptorSAT NVARCHAR(13) NULL,
    RazonSocialReceptorSAT NVARCHAR(300) NULL,
    SubtotalSAT DECIMAL(18, 2) NULL,
    TotalSAT DECIMAL(18, 2) NULL,
    MonedaSAT NVARCHAR(10) NULL,
    TipoComprobanteSAT NVARCHAR(5) NULL,
    VersionSAT NVARCHAR(5) NULL,
    AnioSAT INT NULL,
    MesSAT INT NULL,
    XmlSAT NVARCHAR(MAX) NULL,
    CanceladoSAT INT NOT NULL DEFAULT 0,
    FechaCancelacionSAT DATETIME NULL,
    ULTIMOUSR NVARCHAR(10) NULL,
    FHA_CAMBIO DATETIME NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (100, 'gMaestraSAT', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (100, 100, 'gMaestraSAT');
