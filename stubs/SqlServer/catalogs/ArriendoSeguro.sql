-- ArriendoSeguro: the external SQL Server of module ArriendoSeguroClients (src/ArriendoSeguroClients/Tools.cs).
-- The report procedure takes the report type and the first and last day ('yyyyMMdd HH:mm:ss' text).

CREATE TABLE Clientes (
    ID int NOT NULL PRIMARY KEY,
    Tipo int NOT NULL,
    Documento varchar(20) NOT NULL,
    Nombre varchar(100) NOT NULL,
    Fecha datetime NOT NULL,
    Canon decimal(18,2) NOT NULL
);

INSERT INTO Clientes VALUES (1, 1, '80123456', 'Ana Torres', '2026-03-02 10:15:00', 1200000.00);
INSERT INTO Clientes VALUES (2, 1, '52987654', 'Luis Gómez', '2026-03-31 18:40:00', 950000.50);
INSERT INTO Clientes VALUES (3, 2, '1012345678', 'Marta Ríos', '2026-03-15 09:00:00', 2100000.00);
INSERT INTO Clientes VALUES (4, 1, '79111222', 'Pedro Díaz', '2026-04-01 08:00:00', 800000.00);
GO

CREATE PROCEDURE sp_ReporteClientes @tipo int, @fechaini varchar(20), @fechafin varchar(20)
AS
SELECT ID, Documento, Nombre, Fecha, Canon FROM Clientes
WHERE Tipo = @tipo AND Fecha BETWEEN @fechaini AND @fechafin ORDER BY ID
GO
