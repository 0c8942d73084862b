-- Schema of the escolar database: the students whose photos the program updates.
-- clave_unica is read by TodasLasClavesDeAlumnosTableAdapter and foto is written by
-- FotoAlumnoTableAdapter; MEDIUMBLOB holds the JPEGs of up to 150 KB.
CREATE TABLE IF NOT EXISTS alumnos (
    clave_unica INT NOT NULL,
    foto MEDIUMBLOB NULL
);
