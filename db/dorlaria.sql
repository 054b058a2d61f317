-- dorlaria: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- The accounting package's currency ids (DorlariaUtils.DorlariaParaBirimleri: TL 0, USD 1, EUR 3,
-- GBP 17), read into HDorlariaParaBirimleri.
INSERT INTO dorlaria.dorlaria_para_birimleri (birimkodu, mikroid) VALUES ('TL', 0), ('USD', 1), ('EUR', 3), ('GBP', 17);
