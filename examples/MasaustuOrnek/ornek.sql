-- Rows for the example program: a user ornek (password ornek123) in group 9001, three forms, a
-- parameter and a counter. psql -h 127.0.0.1 -p 55432 -U postgres -d erp -f examples/MasaustuOrnek/ornek.sql
SET search_path TO db1;
INSERT INTO kullanicilar (userkodu, sifre, adi, soyadi) VALUES ('ornek', md5('ornek123'), 'Örnek', 'Kullanıcı')
    ON CONFLICT (userkodu) DO NOTHING;
INSERT INTO kull_grup (kullgrupid, musteritemsilcisi, fwmusteritemsilcisi) VALUES (9001, 0, 0) ON CONFLICT DO NOTHING;
INSERT INTO kull_grup_ind (kullgrupid, userkodu) SELECT 9001, 'ornek'
    WHERE NOT EXISTS (SELECT 1 FROM kull_grup_ind WHERE kullgrupid = 9001 AND userkodu = 'ornek');
INSERT INTO guven_form (guvenformid, formadi, tip, defgenel) VALUES
    (9101, 'FmArac', 1, 1), (9102, 'FmPersonel', 1, 0), (9103, 'FmSiparis', 1, 0) ON CONFLICT DO NOTHING;
DELETE FROM guven_kull_grup_form_yetki WHERE kullgrupid = 9001;
INSERT INTO guven_kull_grup_form_yetki (guvenformid, kullgrupid, genel, kendi) VALUES (9101, 9001, 3, 4), (9103, 9001, 15, 0);
INSERT INTO parametreler (parametre, deger, tip) VALUES ('UYGULAMA_BASLIK', 'Örnek Lojistik', 'CG'), ('KUR_KESIR', '4', '0')
    ON CONFLICT DO NOTHING;
INSERT INTO sayaclar (anahtar, sayac) VALUES ('FATURA_NO', 100) ON CONFLICT DO NOTHING;
