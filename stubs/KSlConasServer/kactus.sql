-- Stand-in for the Kactus application server: the database it answers from.
CREATE TABLE usuarios (cod_usua TEXT PRIMARY KEY, cla_usua TEXT, nom_usua TEXT, tip_usua TEXT);
INSERT INTO usuarios VALUES ('ADMIN', 'kactus', 'Administrador', 'A');
INSERT INTO usuarios VALUES ('JPEREZ', 'clave1', 'Juan Pérez', 'U');

CREATE TABLE empresas (cod_empr INTEGER PRIMARY KEY, nom_empr TEXT);
INSERT INTO empresas VALUES (1, 'Digital Ware');
INSERT INTO empresas VALUES (2, 'Comercial Andina');

CREATE TABLE empleados (cod_empr INTEGER, cod_empl INTEGER, nom_empl TEXT, cor_empl TEXT, est_empl TEXT, PRIMARY KEY (cod_empr, cod_empl));
INSERT INTO empleados VALUES (1, 101, 'Ana Gómez', 'agomez@digitalware.com', 'A');
INSERT INTO empleados VALUES (1, 102, 'Luis Rojas', 'lrojas@digitalware.com', 'A');
INSERT INTO empleados VALUES (1, 103, 'Marta Díaz', 'mdiaz@digitalware.com', 'R');
INSERT INTO empleados VALUES (2, 201, 'Carlos Ruiz', 'cruiz@andina.com', 'A');
INSERT INTO empleados VALUES (2, 202, 'Elena Mora', NULL, 'R');

CREATE TABLE programas (cod_prog TEXT PRIMARY KEY, pat_prog TEXT);
INSERT INTO programas VALUES ('NOMINA', 'C:\Kactus\Nomina.exe');
INSERT INTO programas VALUES ('PERSONAL', 'C:\Kactus\Personal.exe');

CREATE TABLE consultas (nom_cons TEXT PRIMARY KEY, sen_cons TEXT);
INSERT INTO consultas VALUES ('EMPLEADOS_ACTIVOS', 'SELECT cod_empl, nom_empl FROM empleados WHERE cod_empr = ? AND est_empl = ''A'' ORDER BY cod_empl');
INSERT INTO consultas VALUES ('EMPRESA', 'SELECT nom_empr FROM empresas WHERE cod_empr = ?');

CREATE TABLE salidas (cod_usua TEXT, cod_prog TEXT, fec_sali TEXT);
CREATE TABLE correos (para TEXT, asunto TEXT, cuerpo TEXT, fec_envi TEXT);
CREATE TABLE rmt (cod_empr INTEGER, cod_empl INTEGER, periodo TEXT);
