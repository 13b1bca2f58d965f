-- Base corporativa (Minetra Corp): proyectos (Ids de Projects.sys) que puede usar cada usuario, por sus iniciales.
CREATE TABLE dbProyectosUsuario (
    Iniciales NVARCHAR(20) NOT NULL,
    IdProject INT NOT NULL,
    PRIMARY KEY (Iniciales, IdProject)
);
