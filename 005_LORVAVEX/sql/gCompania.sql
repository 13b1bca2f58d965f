-- Libro gCompania: los datos de la empresa dueña de la base (CLS_CompaniaBAL), registrado en dbMAESTRA.
CREATE TABLE gCompania (
    Num_Doc INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Rfc NVARCHAR(13) NULL,
    RazonSocial NVARCHAR(300) NULL,
    NombreComercial NVARCHAR(300) NULL
);
INSERT INTO dbCONF_BLOQ (CVE_BLOQ, DES_BLOQ, ESTATUS) VALUES (103, 'gCompania', 'A');
INSERT INTO dbMAESTRA (CVE_ENC, CVE_BLOQ, TAB_ENC) VALUES (103, 103, 'gCompania');
