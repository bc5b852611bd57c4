-- Initial data, run after schema.sql on a new database.
-- One enabled administrator: admin@galterex.local / Admin123!
-- Pwd is TAppUser.EncryptPwd("Admin123!"): the lowercase hex MD5 and SHA1 of the ASCII password,
-- interleaved one character at a time (MD5 first), the SHA1 tail appended.

INSERT INTO AppUser (ID, DCreated, UserName, Mail, Pwd, Tip, IsEnabled, LastLogin, Description) VALUES (1, '20250101 00:00:00', 'Administrador', 'admin@galterex.local', '26663478a159cd380ca5f36493a677b6acd9827275fbd5be6d50f0bad57c8dbc6f3a1ff3', 'Ver README', 1, '20250101 00:00:00', 'Administrador inicial');

ALTER SEQUENCE AppUser_ID RESTART WITH 2;
