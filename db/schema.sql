-- The program's schema on PostgreSQL: the tables and columns that the given SQL names, and SQL functions for the
-- T-SQL built-ins that it calls. Idempotent: it runs on each start.

SET client_min_messages = warning;

-- T-SQL built-ins.
CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible
    AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    AS 'SELECT localtimestamp' LANGUAGE sql STABLE;

-- 001 ControllerMappingService: the web API's controller codes and their types (Appserver/config/tapiroutes.xml names it).
CREATE TABLE IF NOT EXISTS tapiroutes (
    id int PRIMARY KEY,
    code varchar(100) NOT NULL,
    assemblyPath varchar(500) NOT NULL,
    versionNo varchar(50)
);
