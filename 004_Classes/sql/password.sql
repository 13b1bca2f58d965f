-- Base de contraseñas: la de LORVAVEX (INICPW='LORVAVEX') se guarda en PASET, cifrada (AES en Base64 o el formato anterior al revés).
CREATE TABLE dbTABPASS (
    INICPW NVARCHAR(20) NOT NULL PRIMARY KEY,
    PASET NVARCHAR(200) NOT NULL
);
