-- Base central del sistema: bitácora de la verificación de cancelados de los documentos programados (un renglón por
-- paso de cada empresa; LogVerificationCancelledBAL), bitácora del marco (CLS_Bitacora), control diario de descargas
-- por web scraping y parámetros de descarga automática de cada proyecto.
CREATE TABLE dbLogVerificationCancelled (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SchedulingDocumentId INT NOT NULL,
    Rfc NVARCHAR(13) NOT NULL,
    TipoComprobante INT NOT NULL,
    Step NVARCHAR(500) NOT NULL,
    Success BIT NOT NULL,
    Detail NVARCHAR(MAX) NULL,
    LogType INT NOT NULL,
    LogLevel INT NOT NULL,
    Fecha DATETIME NOT NULL
);
CREATE TABLE dbBitacora (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Fecha DATETIME NOT NULL,
    Usuario NVARCHAR(10) NULL,
    Tipo INT NOT NULL,
    Mensaje NVARCHAR(MAX) NOT NULL,
    Clave NVARCHAR(100) NOT NULL
);
CREATE TABLE dbScrapingControl (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ProjectId INT NOT NULL,
    Fecha DATETIME NOT NULL,
    TotalDownloaded INT NOT NULL DEFAULT 0,
    Available BIT NOT NULL DEFAULT 1
);
CREATE TABLE dbAutomaticDownloadParams (
    ProjectId INT NOT NULL PRIMARY KEY,
    LimiteCfdi INT NOT NULL
);
