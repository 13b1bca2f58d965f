-- Libro BitacoraCanceladosSAT (base de cada proyecto, registrado en dbMAESTRA): un renglón por CFDI que la verificación
-- de cancelados encontró cancelado, con el documento programado que lo encontró, si ya se vio y si ya se avisó (Sent).
-- Lo llena el procedimiento SP_INSERTINTO_BITACORACANCELADOS (sql/SP_INSERTINTO_BITACORACANCELADOS.sql, recurso de
-- LORVAVEX.dll que instala CLS_BitacoraCanceladosSAT_DAL.CreateStoredProcedure_SP_INSERTINTO_BITACORACANCELADOS).
CREATE TABLE BitacoraCanceladosSAT (
    NUM_DOC INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RFCEmisor NVARCHAR(13) NULL,
    RazonSocialEmisor NVARCHAR(300) NULL,
    RFCReceptor NVARCHAR(13) NULL,
    RazonSocialReceptor NVARCHAR(300) NULL,
    TipoComprobante NVARCHAR(5) NULL,
    Serie NVARCHAR(25) NULL,
    Folio NVARCHAR(40) NULL,
    UUID NVARCHAR(50) NOT NULL,
    Total DECIMAL(18, 2) NULL,
    FechaEmision DATETIME NULL,
    FechaTimbrado DATETIME NULL,
    FechaCancelacion DATETIME NULL,
    Visto BIT NULL,
    FechaVisto DATETIME NULL,
    VistoPor NVARCHAR(10) NULL,
    SchedulingDocumentId INT NOT NULL DEFAULT 0,
    Sent BIT NULL,
    ULTIMOUSR NVARCHAR(10) NULL,
    FHA_CAMBIO DATETIME NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (150, 'BitacoraCanceladosSAT', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (150, 150, 'BitacoraCanceladosSAT');
-- Configuración general del proyecto para el portal del SAT (un renglón; sin renglón todo apagado y sin CIEC).
CREATE TABLE dbGeneralConfig (
    ContrasenaSAT NVARCHAR(100) NULL,
    DownloadCanceledIssuedInvoices BIT NOT NULL DEFAULT 0,
    AutoImportClient BIT NOT NULL DEFAULT 0,
    AutoImportTrabajador BIT NOT NULL DEFAULT 0,
    AutoImportSupplier BIT NOT NULL DEFAULT 0,
    AutoImportProduct BIT NOT NULL DEFAULT 0,
    AutoImportTrabajadorProduct BIT NOT NULL DEFAULT 0,
    AutoImportSupplierProduct BIT NOT NULL DEFAULT 0,
    TipoFecha INT NOT NULL DEFAULT 0
);
-- Dónde se guardan los archivos de cada libro (cadena de Azure Blob; vacía = en la base).
CREATE TABLE dbStorageFileConfigurations (
    BookName NVARCHAR(128) NOT NULL PRIMARY KEY,
    ConnectionString NVARCHAR(1000) NULL
);
