-- Solicitudes enviadas al SAT, en la base de cada proyecto; cada una pertenece a una solicitud de usuario
-- (IdSolicitudUsuario = dbSolicitudUsuario.IdInterno) y puede venir de dividir otra (Padre). Estatus y EstatusAuditaNET
-- son SolicitudSAT.Status; TipoComprobante 0 emitidos, 1 recibidos; Paquetes, los del SAT separados por coma.
CREATE TABLE dbSolicitudSAT (
    Id BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IdSolicitud NVARCHAR(50) NULL,
    IdSolicitudUsuario NVARCHAR(50) NULL,
    TipoSolicitud NVARCHAR(20) NULL,
    Padre NVARCHAR(50) NULL,
    Mensaje NVARCHAR(MAX) NULL,
    CodEstatus NVARCHAR(10) NULL,
    FechaInicial DATETIME NOT NULL,
    FechaFinal DATETIME NOT NULL,
    Procesando BIT NOT NULL DEFAULT 0,
    Estatus INT NOT NULL DEFAULT 0,
    EstatusAuditaNET INT NOT NULL DEFAULT 0,
    TipoComprobante INT NOT NULL DEFAULT 0,
    RFCSolicitante NVARCHAR(13) NULL,
    NumeroCFDIs INT NOT NULL DEFAULT 0,
    Paquetes NVARCHAR(MAX) NULL
);
