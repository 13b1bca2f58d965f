-- Solicitudes de descarga de los usuarios. La tabla está en la base corporativa (MinetraCorp.sys) y en la base del
-- sistema (Lorvavex.sys, DbSystem) con las mismas columnas; la pantalla Sincronizar (xSPA100010) copia las del usuario
-- de la primera a la segunda.
CREATE TABLE dbSolicitudUsuario (
    IdInterno NVARCHAR(50) NOT NULL PRIMARY KEY,
    Usuario NVARCHAR(20) NOT NULL,
    IdProject INT NOT NULL DEFAULT 0,
    Fecha DATETIME NOT NULL DEFAULT GETDATE(),
    FechaInicial DATETIME NULL,
    FechaFinal DATETIME NULL,
    TipoComprobante INT NOT NULL DEFAULT 0,
    EstatusSolicitud INT NOT NULL DEFAULT 0,
    EstatusInterno INT NOT NULL DEFAULT 0,
    Mensaje NVARCHAR(MAX) NULL,
    ParentUserRequest NVARCHAR(50) NULL,
    GlobalPercentage NVARCHAR(20) NULL DEFAULT 'NA',
    PorcentajeDescarga FLOAT NOT NULL DEFAULT 0,
    TotalComprobantes INT NOT NULL DEFAULT 0,
    IsACheck BIT NOT NULL DEFAULT 0,
    IsScheduled BIT NOT NULL DEFAULT 0,
    IsAHistoric BIT NOT NULL DEFAULT 0,
    ScheduledDocumentID INT NOT NULL DEFAULT 0
);
CREATE INDEX IX_dbSolicitudUsuario_Usuario ON dbSolicitudUsuario (Usuario);
