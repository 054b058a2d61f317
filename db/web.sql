-- web: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Sign-in, menu, documents and the invoice API (the web app's own pages)

-- The Entity Framework pages: orders, supplier quotes, contracted vehicles
