-- Control de las solicitudes del SAT en curso, en la base de cada proyecto: un registro por solicitud mientras el
-- servicio la procesa; se elimina al finalizarla (ControlSolicitud_BAL.EliminarRegistro).
CREATE TABLE dbControlSolicitud (
    IdSolicitud NVARCHAR(50) NOT NULL PRIMARY KEY,
    IdSolicitudUsuario NVARCHAR(50) NULL,
    FechaRegistro DATETIME NOT NULL DEFAULT GETDATE()
);
