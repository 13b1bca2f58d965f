-- e.firma de la empresa en su base eBook (la misma tabla que lee 004): certificado (.cer), llave privada (.key) y su
-- contraseña. El cliente de descarga masiva del SAT se autentica con el certificado.
CREATE TABLE SATFiel (
    NUM_DOC INT NOT NULL PRIMARY KEY,
    ArchivoCer VARBINARY(MAX) NOT NULL,
    ArchivoKey VARBINARY(MAX) NOT NULL,
    ContrasenaFiel NVARCHAR(100) NULL
);
