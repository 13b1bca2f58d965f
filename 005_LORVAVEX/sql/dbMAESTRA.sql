-- Catálogo de libros del eBook (base del sistema, DbSystem de Lorvavex.sys): cada bloque activo (dbCONF_BLOQ) cuya
-- descripción menciona el libro da, en dbMAESTRA, la tabla física de sus registros (TAB_ENC).
-- CLS_MAESTRA.GetHeaderTableName hace esa búsqueda.
CREATE TABLE dbCONF_BLOQ (
    CVE_BLOQ INT NOT NULL PRIMARY KEY,
    DES_BLOQ NVARCHAR(200) NOT NULL,
    ESTATUS CHAR(1) NOT NULL
);
CREATE TABLE dbMAESTRA (
    CVE_ENC INT NOT NULL PRIMARY KEY,
    CVE_BLOQ INT NOT NULL,
    TAB_ENC NVARCHAR(128) NOT NULL
);
