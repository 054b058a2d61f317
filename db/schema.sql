-- The project's PostgreSQL schema: psql -v ON_ERROR_STOP=1 -d <database> -f db/schema.sql
-- Connections run "set search_path to db1,db12008,pg_catalog", so every object lives in db1, the
-- period schema db12008 or the accounting link schema dorlaria.
CREATE SCHEMA db1;
CREATE SCHEMA db12008;
CREATE SCHEMA dorlaria;
SET search_path TO db1, db12008, pg_catalog;
-- The code pastes dates as tr-TR text (day.month.year) into its SQL.
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET datestyle = %L', current_database(), 'ISO, DMY'); END $$;
SET datestyle = 'ISO, DMY';
SET check_function_bodies = off;

\ir tables.sql
-- Views and database functions, by part of the program.
\ir core.sql
\ir personel.sql
\ir ulasim.sql
\ir stok.sql
\ir dorlaria.sql
\ir web.sql
