-- Base de la empresa (eBook): tablas que lee SATDownloaderCore.
-- SATBrowserConfig: carpeta de importación, CIEC y banderas de importación automática de AuditaNET.
CREATE TABLE SATBrowserConfig (
    CVE_ENC INT NOT NULL PRIMARY KEY,
    NUM_DOC INT NOT NULL,
    dirImport NVARCHAR(500) NULL,
    ContrasenaSAT NVARCHAR(100) NULL,
    importClient BIT NOT NULL DEFAULT 0,
    importSupplier BIT NOT NULL DEFAULT 0,
    importSupplierProduct BIT NOT NULL DEFAULT 0,
    importProduct BIT NOT NULL DEFAULT 0,
    importTrabajador BIT NOT NULL DEFAULT 0,
    importTrabajadorProduct BIT NOT NULL DEFAULT 0
);
-- Bloques del eBook y la tabla de cada uno: el bloque activo que menciona eFact_CompanyInfo da la tabla de la empresa.
CREATE TABLE dbCONF_BLOQ (
    CVE_BLOQ INT NOT NULL PRIMARY KEY,
    DES_BLOQ NVARCHAR(200) NOT NULL,
    ESTATUS CHAR(1) NOT NULL
);
CREATE TABLE dbMAESTRA (
    CVE_ENC INT NOT NULL PRIMARY KEY,
    CVE_BLOQ INT NOT NULL,
    TAB_ENC NVARCHAR(128) NOT NULL
);
CREATE TABLE eFact_CompanyInfo (
    NUM_DOC INT NOT NULL PRIMARY KEY,
    RFC NVARCHAR(13) NOT NULL,
    RazonSocial NVARCHAR(300) NOT NULL
);
-- e.firma de la empresa: certificado (.cer), llave privada (.key) y su contraseña.
CREATE TABLE SATFiel (
    NUM_DOC INT NOT NULL PRIMARY KEY,
    ArchivoCer VARBINARY(MAX) NOT NULL,
    ArchivoKey VARBINARY(MAX) NOT NULL,
    ContrasenaFiel NVARCHAR(100) NULL
);
