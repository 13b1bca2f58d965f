-- Bitácora de las solicitudes de usuario de los documentos programados (base central del sistema). LogType: 0
-- información, 1 advertencia, 2 error; LogLevel: 0 usuario, 1 usuario y soporte.
CREATE TABLE dbScheduledDocumentLog (
    Id BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScheduledDocumentID INT NOT NULL DEFAULT 0,
    IdSolicitudUsuario NVARCHAR(50) NULL,
    LogType INT NOT NULL DEFAULT 0,
    Step NVARCHAR(100) NULL,
    Message NVARCHAR(MAX) NULL,
    LogLevel INT NOT NULL DEFAULT 0,
    Fecha DATETIME NOT NULL DEFAULT GETDATE()
);
