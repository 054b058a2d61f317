-- stok: views and functions
SET search_path TO db1, db12008, pg_catalog;
