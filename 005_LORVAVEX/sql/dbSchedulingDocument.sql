-- Centro de descargas (base central del sistema): documentos programados, sus empresas (CompanyId = Id del proyecto
-- en Projects.sys), los campos de su plantilla, los tipos de documento y el diccionario de errores conocidos.
-- Status, DownloadStatus y VerificationStatus: 0 por iniciar, 1 en proceso, 2 terminado, 3 error de descarga,
-- 4 reprogramado; ExecutionType 0 puntual, 1 recurrente (cada RecurrenceDays días).
CREATE TABLE dbSchedulingDocument (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DocumentKey NVARCHAR(50) NOT NULL,
    SchedulingKey NVARCHAR(50) NOT NULL,
    ExecutionDate DATETIME NOT NULL,
    ExecutionType INT NOT NULL DEFAULT 0,
    RecurrenceDays INT NOT NULL DEFAULT 30,
    Status INT NOT NULL DEFAULT 0,
    DownloadStatus INT NOT NULL DEFAULT 0,
    VerificationStatus INT NOT NULL DEFAULT 0,
    ProgressPorcentage FLOAT NOT NULL DEFAULT 0,
    Information NVARCHAR(MAX) NULL,
    Result NVARCHAR(MAX) NULL,
    Sent BIT NOT NULL DEFAULT 0,
    SentToWS BIT NOT NULL DEFAULT 0,
    Manual BIT NOT NULL DEFAULT 0,
    RescheduledDocumentId INT NOT NULL DEFAULT 0
);
CREATE TABLE dbSchedulingCompanies (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SchedulingDocumentId INT NOT NULL,
    CompanyId INT NOT NULL,
    Rfc NVARCHAR(13) NULL,
    Status INT NOT NULL DEFAULT 0,
    DownloadStatus INT NOT NULL DEFAULT 0,
    VerificationStatus INT NOT NULL DEFAULT 0,
    ProgressPorcentage FLOAT NOT NULL DEFAULT 0,
    StartDate DATETIME NULL,
    EndDate DATETIME NULL,
    Information NVARCHAR(MAX) NULL,
    Result NVARCHAR(MAX) NULL
);
CREATE TABLE dbDownloadCenterTemplateFields (
    IdDocumentoProgramado INT NOT NULL PRIMARY KEY,
    FechaInicial DATETIME NULL,
    FechaFinal DATETIME NULL,
    TipoComprobante NVARCHAR(10) NULL,
    MetodoDescarga INT NOT NULL DEFAULT 0
);
CREATE TABLE dbDocumentType (
    DocumentKey NVARCHAR(50) NOT NULL PRIMARY KEY,
    Name NVARCHAR(200) NOT NULL
);
INSERT INTO dbDocumentType (DocumentKey, Name) VALUES ('OPINION_CUMPLIMIENTO', 'Opinión de cumplimiento');
INSERT INTO dbDocumentType (DocumentKey, Name) VALUES ('CONSTANCIA_SITUACION_FISCAL', 'Constancia de situación fiscal');
CREATE TABLE dbExceptionsDictionary (
    Code NVARCHAR(50) NOT NULL PRIMARY KEY,
    Description NVARCHAR(MAX) NOT NULL
);
