-- ARLIncapacidades: the ARL disabilities SQL Server of module ARLConsultaAfiliado (settings _2; src/ARLConsultaAfiliado/ARLTools.cs QueryDisability).
-- movindiv names the affiliate (numdocum) and the company (empresa) of each disability (numunico).

CREATE TABLE movindiv (
    numunico int NOT NULL PRIMARY KEY,
    numdocum varchar(20) NOT NULL,
    empresa varchar(20) NOT NULL
);

CREATE TABLE incapacidades (
    numunico int NOT NULL,
    fechainicial datetime NOT NULL,
    fechafinal datetime NOT NULL
);

INSERT INTO movindiv VALUES (1, ' 1012345678', '900123456');
INSERT INTO movindiv VALUES (2, '52111222', '900123456');
INSERT INTO movindiv VALUES (3, '52111222', '98765432');

INSERT INTO incapacidades VALUES (1, '2026-02-10', '2026-02-20');
INSERT INTO incapacidades VALUES (2, '20250101', '20251231');
INSERT INTO incapacidades VALUES (3, '2026-03-01', '2026-03-05');
