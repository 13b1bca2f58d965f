-- Solicitudes enviadas al SAT, en la base de cada proyecto; cada una pertenece a una solicitud de usuario
-- (IdSolicitudUsuario = dbSolicitudUsuario.IdInterno) y puede venir de dividir otra (Padre).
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
    Procesando BIT NOT NULL DEFAULT 0
);
