-- Tablas que lee ConfigHelper.GetOrDefaultConfiguration (Resources.GetConnectionScript).
-- Type guarda el ConnectionType por nombre ('AZUREBLOB') o por numero ('2');
-- ConnectionString va cifrado con AESHelper.Encrypt.
CREATE TABLE Documents_Connections (
    BookId INT NOT NULL,
    FieldName NVARCHAR(100) NOT NULL,
    [Type] NVARCHAR(20) NULL,
    ConnectionString NVARCHAR(MAX) NULL,
    ContainerName NVARCHAR(100) NULL,
    LogTableName NVARCHAR(100) NULL
);

CREATE TABLE Books (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    BookId INT NOT NULL,
    FieldName NVARCHAR(100) NOT NULL,
    UserModified NVARCHAR(100) NULL
);
