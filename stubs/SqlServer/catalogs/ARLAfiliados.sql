-- ARLAfiliados: the ARL affiliates SQL Server of module ARLConsultaAfiliado (settings _1; src/ARLConsultaAfiliado/ARLTools.cs QueryAffiliate).
-- An employee row per employment: the latest hire date (emple_fecing) is the one answered.

CREATE TABLE empresa (
    empre_form varchar(20) NOT NULL,
    empre_id varchar(20) NOT NULL,
    empre_razsoc varchar(100) NOT NULL
);

CREATE TABLE EMPLEADO (
    emple_id varchar(20) NOT NULL,
    empre_form varchar(20) NOT NULL,
    empre_id varchar(20) NOT NULL,
    emple_pnom varchar(40) NOT NULL,
    emple_snom varchar(40) NOT NULL,
    emple_papel varchar(40) NOT NULL,
    emple_sapel varchar(40) NOT NULL,
    emple_fecing datetime NOT NULL
);

INSERT INTO empresa VALUES ('NI', '900123456', ' Constructora Andina S.A.S ');
INSERT INTO empresa VALUES ('NI2', '900123456', 'Constructora Andina (sede norte)');
INSERT INTO empresa VALUES ('FRM_Prueba', '800555111', 'Empresa de prueba');

INSERT INTO EMPLEADO VALUES ('1012345678', 'NI', '900123456', ' maria ', 'fernanda', 'rojas ', 'pena', '20190301');
INSERT INTO EMPLEADO VALUES ('1012345678', 'NI2', '900123456', 'maria', 'fernanda', 'rojas', 'pena', '2024-02-01');
INSERT INTO EMPLEADO VALUES ('79555444', 'FRM_Prueba', '800555111', 'juan', 'carlos', 'mora', 'diaz', '2023-05-10');
