-- Schema of the application database, its own SQL Server catalog (Initial Catalog of ConnectionStrings[0]).
-- One table per DAO in src/Galterex/Process/Data/Dao/Table*.cs. The DAOs read rows by position
-- (SELECT * and R[n]), so the column order below must follow the Fields enum of each DAO.
-- Keys come from the <Table>_ID sequences (NEXT VALUE FOR), not from IDENTITY columns.
-- FasecoldaScheduleLastExecution takes its ID from the caller, UserModule has a composite key.

CREATE TABLE AppUser (
    ID int NOT NULL PRIMARY KEY,
    DCreated datetime NOT NULL,
    UserName varchar(128) NOT NULL,
    Mail varchar(256) NOT NULL,
    Pwd varchar(96) NOT NULL,
    Tip varchar(48) NOT NULL,
    IsEnabled bit NOT NULL,
    LastLogin datetime NOT NULL,
    Description varchar(512) NOT NULL
);

CREATE SEQUENCE AppUser_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE AppUserConfiguration (
    ID int NOT NULL PRIMARY KEY,
    ID_AppUser int NOT NULL,
    CName varchar(256) NOT NULL,
    CValue text NOT NULL
);

CREATE SEQUENCE AppUserConfiguration_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE AppConfiguration (
    ID int NOT NULL PRIMARY KEY,
    ModuleName varchar(256) NOT NULL,
    CName varchar(256) NOT NULL,
    CValue text NOT NULL
);

CREATE SEQUENCE AppConfiguration_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE AppLog (
    ID int NOT NULL PRIMARY KEY,
    DCreated datetime NOT NULL,
    ID_AppUser int NOT NULL,
    AppComponentName varchar(64) NOT NULL,
    IPAddress varchar(48) NOT NULL,
    Browser varchar(32) NOT NULL,
    ActionName varchar(64) NOT NULL,
    Description text NOT NULL
);

CREATE SEQUENCE AppLog_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE Module (
    ID int NOT NULL PRIMARY KEY,
    DCreated datetime NOT NULL,
    ModuleName varchar(128) NOT NULL,
    AppComponentName varchar(64) NOT NULL,
    IsEnabled bit NOT NULL,
    Description varchar(512) NOT NULL
);

CREATE SEQUENCE Module_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE UserModule (
    ID_AppUser int NOT NULL,
    ID_Module int NOT NULL,
    PRIMARY KEY (ID_AppUser, ID_Module)
);

CREATE TABLE TokenizerUser (
    ID int NOT NULL PRIMARY KEY,
    UserName varchar(128) NOT NULL,
    KeyName varchar(64) NOT NULL,
    KeyValue varchar(64) NOT NULL,
    DCreated datetime NOT NULL,
    IsEnabled bit NOT NULL,
    Description varchar(512) NOT NULL
);

CREATE SEQUENCE TokenizerUser_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE TokenizerToken (
    ID int NOT NULL PRIMARY KEY,
    ID_TokenizerUser int NOT NULL,
    Token varchar(240) NOT NULL,
    DCreated datetime NOT NULL,
    IsExpired bit NOT NULL,
    LastUse datetime NOT NULL,
    UseCount int NOT NULL,
    Hash varchar(50) NOT NULL
);

CREATE SEQUENCE TokenizerToken_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE ARLQuery (
    ID int NOT NULL PRIMARY KEY,
    DQuery datetime NOT NULL,
    TokenUserUsed int NOT NULL,
    IPAddress varchar(32) NOT NULL,
    AffiliateDoc varchar(16) NOT NULL,
    AffiliateCompany varchar(16) NOT NULL,
    DisabilitStartDate datetime NOT NULL,
    DisabilityEndDate datetime NOT NULL,
    Response text NOT NULL
);

CREATE SEQUENCE ARLQuery_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE FasecoldaSchedule (
    ID int NOT NULL PRIMARY KEY,
    ScheduleDays int NOT NULL,
    StartTime int NOT NULL,
    StartDate datetime NOT NULL,
    EndDate datetime NOT NULL,
    Indefinitely bit NOT NULL,
    ParameterInfo text NOT NULL,
    Description varchar(512) NOT NULL,
    DCreated datetime NOT NULL,
    ID_AppUser int NOT NULL,
    IsEnabled bit NOT NULL,
    IsDeleted bit NOT NULL,
    ClearData bit NOT NULL
);

CREATE SEQUENCE FasecoldaSchedule_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE FasecoldaScheduleLastExecution (
    ID int NOT NULL PRIMARY KEY,
    LastExecution datetime NOT NULL
);

CREATE TABLE FasecoldaCambiosGuia (
    ID int NOT NULL PRIMARY KEY,
    RowGroup varchar(48) NOT NULL,
    ID_FasecoldaSchedule int NOT NULL,
    ProcState int NOT NULL,
    DCreated datetime NOT NULL,
    Field_id int NOT NULL,
    Field_ejes int NOT NULL,
    Field_consecutivo varchar(10) NOT NULL,
    Field_codigo varchar(16) NOT NULL,
    Field_cilindraje int NOT NULL,
    Field_importadoMostrar varchar(16) NOT NULL,
    Field_peso int NOT NULL,
    Field_pesoCategoria int NOT NULL,
    Field_potencia int NOT NULL,
    Field_capacidadPasajeros int NOT NULL,
    Field_capacidadCarga int NOT NULL,
    Field_puertas int NOT NULL,
    Field_aireAcondicionadoMostrar varchar(16) NOT NULL,
    Field_tipoAireAcondicionado varchar(32) NOT NULL,
    Field_novedad varchar(10) NOT NULL,
    Field_observacion varchar(256) NOT NULL,
    Field_bcpp int NOT NULL,
    Field_camaraReversaMostrar varchar(16) NOT NULL,
    Field_exploradorasMostrar varchar(16) NOT NULL,
    Field_sensoresMostrar varchar(16) NOT NULL,
    Field_sistemaAlimentacion varchar(32) NOT NULL,
    Field_sunroofMostrar varchar(16) NOT NULL,
    Field_suspensiontrasera varchar(32) NOT NULL,
    Field_tacometro varchar(32) NOT NULL,
    Field_tipoDireccion varchar(32) NOT NULL,
    Field_tipoFaros varchar(32) NOT NULL,
    Field_traccion varchar(32) NOT NULL,
    Field_absMostrar varchar(16) NOT NULL,
    Field_sillasElectricas varchar(32) NOT NULL,
    Field_vidriosElectricos varchar(32) NOT NULL,
    Field_airbags int NOT NULL,
    Field_espejosElectricos varchar(32) NOT NULL,
    Field_tapiceriaCueroMostrar varchar(16) NOT NULL,
    Field_largo int NOT NULL,
    Field_segmentoTamaño varchar(32) NOT NULL,
    Field_segmentoCilindraje varchar(32) NOT NULL,
    Field_grupoActualizacion int NOT NULL,
    Field_homoloCodigo varchar(32) NOT NULL,
    Field_um bit NOT NULL,
    Field_marca varchar(32) NOT NULL,
    Field_clase varchar(32) NOT NULL,
    Field_referenciaUno varchar(32) NOT NULL,
    Field_referenciaDos varchar(32) NOT NULL,
    Field_referenciaTres varchar(32) NOT NULL,
    Field_nacionalidad varchar(32) NOT NULL,
    Field_servicio varchar(32) NOT NULL,
    Field_combustible varchar(32) NOT NULL,
    Field_tipoCaja varchar(32) NOT NULL,
    Field_transmision varchar(32) NOT NULL,
    Field_frenos varchar(32) NOT NULL,
    Field_categoria varchar(32) NOT NULL,
    Field_tipologia varchar(32) NOT NULL,
    Field_valor float NOT NULL,
    Field_modelo varchar(32) NOT NULL,
    Field_modeloId int NOT NULL,
    Field_estadoVehiculo varchar(32) NOT NULL,
    Field_codigoFoto varchar(256) NOT NULL,
    Field_referenciaUnoId int NOT NULL,
    Field_referenciaDosId int NOT NULL,
    Field_referenciaTresId int NOT NULL,
    Field_marcaId int NOT NULL,
    Field_claseId int NOT NULL,
    Field_combustibleId int NOT NULL,
    Field_nacionalidadId int NOT NULL,
    Field_categoriaId int NOT NULL,
    Field_servicioId int NOT NULL,
    Field_frenosId int NOT NULL,
    Field_tipoCajaId int NOT NULL,
    Field_tipologiaId int NOT NULL,
    Field_transmisionId int NOT NULL,
    Field_fechaModificacion varchar(32) NOT NULL,
    Field_fechaRegistro varchar(32) NOT NULL,
    Field_usuarioCreacion varchar(32) NOT NULL,
    Field_usuarioModificacion varchar(32) NOT NULL,
    Field_estadoId int NOT NULL,
    Field_valorUM float NOT NULL
);

CREATE SEQUENCE FasecoldaCambiosGuia_ID AS INT START WITH 1 INCREMENT BY 1;

CREATE TABLE FasecoldaCambiosGuiaModelo (
    ID int NOT NULL PRIMARY KEY,
    DCreated datetime NOT NULL,
    ID_FasecoldaCambiosGuia int NOT NULL,
    RowGroup varchar(48) NOT NULL,
    Model int NOT NULL,
    valorModeloId bigint NOT NULL,
    codigoId int NOT NULL,
    modelo varchar(4) NOT NULL,
    valor float NOT NULL,
    estado varchar(16) NOT NULL,
    modeloId int NOT NULL,
    estadoId int NOT NULL
);

CREATE SEQUENCE FasecoldaCambiosGuiaModelo_ID AS INT START WITH 1 INCREMENT BY 1;
