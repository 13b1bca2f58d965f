-- Tabla de contraseñas (base DbPassword de Lorvavex.sys): un renglón por usuario, con sus iniciales (con las que
-- entra), su nombre y su contraseña guardada. La base corporativa (DbSystem de MinetraCorp.sys) tiene la misma tabla
-- con sus usuarios (CLS_User_BAL).
CREATE TABLE dbTABPASS (
    INICPW NVARCHAR(20) NOT NULL PRIMARY KEY,
    NOMBREPW NVARCHAR(100) NULL,
    PASET NVARCHAR(200) NULL
);
