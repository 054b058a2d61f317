-- core: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- The exchange rate of a currency on a date: TL per unit, the latest rate on or before the date;
-- 1 for TL, NULL when none is recorded. The third argument (the kind of rate) is not used.
CREATE FUNCTION fn_kur_al(p_tarih date, p_parabirimi text, p_tip text) RETURNS numeric
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN coalesce(p_parabirimi, 'TL') IN ('TL', 'TRY') THEN 1::numeric
           ELSE (SELECT k.kur FROM doviz_kurlari k WHERE k.parabirimi = p_parabirimi AND k.tarih <= p_tarih
                 ORDER BY k.tarih DESC LIMIT 1) END
$$;

-- Sign-in: checks the user's password (kullanicilar.sifre holds md5 hex of it, the same as
-- GuvenlikUtil.EncPasswd) and opens a session row in oturum_log. p_sonuc 1 = signed in, 0 =
-- refused (unknown or inactive user, wrong password; p_oturumid 0).
CREATE FUNCTION fn_oturum_ac(p_userkodu text, p_sifre text, p_clienthost text,
    OUT p_sonuc integer, OUT p_oturumid integer, OUT p_adi text, OUT p_soyadi text,
    OUT p_aciklama text, OUT p_personelid integer)
LANGUAGE plpgsql AS $$
DECLARE k kullanicilar%ROWTYPE;
BEGIN
    SELECT * INTO k FROM kullanicilar WHERE userkodu = p_userkodu AND coalesce(aktif, 1) = 1
        AND sifre = md5(p_sifre);
    IF NOT FOUND THEN
        p_sonuc := 0; p_oturumid := 0;
        RETURN;
    END IF;
    INSERT INTO oturum_log (userkodu, clienthost) VALUES (k.userkodu, p_clienthost)
        RETURNING oturumid INTO p_oturumid;
    p_sonuc := 1; p_adi := k.adi; p_soyadi := k.soyadi; p_aciklama := k.aciklama;
    p_personelid := k.personelid;
END $$;

-- The web and handheld sign-in: the same check, the session marked as coming from the web.
CREATE FUNCTION fn_web_oturum_ac(p_userkodu text, p_sifre text,
    OUT p_sonuc integer, OUT p_oturumid integer, OUT p_adi text, OUT p_soyadi text,
    OUT p_aciklama text, OUT p_personelid integer)
LANGUAGE sql AS $$
    SELECT * FROM fn_oturum_ac(p_userkodu, p_sifre, 'web')
$$;

-- Counters (sayaclar): fn_sayac_al reads one, 0 when it is not there yet; fn_sayac_al_artir adds
-- one and returns the new value, starting a missing counter at 1. The callers (MyDBUtils.sayac_al,
-- sayac_al_artir) pass two further arguments as null; they are not used.
CREATE FUNCTION fn_sayac_al(p_anahtar text, p_prm2 text, p_prm3 text) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT sayac FROM sayaclar WHERE anahtar = p_anahtar), 0)
$$;

CREATE FUNCTION fn_sayac_al_artir(p_anahtar text, p_prm2 text, p_prm3 text) RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO sayaclar (anahtar, sayac) VALUES (p_anahtar, 1)
    ON CONFLICT (anahtar) DO UPDATE SET sayac = sayaclar.sayac + 1
    RETURNING sayac
$$;

-- The name of a new extra field of a category (MyDBUtils.YeniEkAlan): ekalan<category>_<n>, n
-- counted per category in sayaclar under EKALAN_<category>.
CREATE FUNCTION ekalanadi(p_kategoriid text) RETURNS text
LANGUAGE sql AS $$
    SELECT 'ekalan' || p_kategoriid || '_' || fn_sayac_al_artir('EKALAN_' || p_kategoriid, null, null)
$$;

-- The latest transport tariff of a customer card (GuvenHesapKarti's spot filter): at most one row.
CREATE FUNCTION fn_trf_son_tarifeid(p_hesapkartkodu integer,
    OUT p_musterikartkodu text, OUT p_iptalkodu integer) RETURNS SETOF record
LANGUAGE sql STABLE AS $$
    SELECT m.musterikartkodu::text, m.iptalkodu::integer FROM pt_trf_musteriler m
    WHERE m.musterikartkodu::text = p_hesapkartkodu::text ORDER BY m.pttrfmusteriid DESC LIMIT 1
$$;

-- Document types of the purchase and sales units: the active ones.
CREATE VIEW v_belge_tipleri_alsat AS
    SELECT * FROM belge_tipleri WHERE aktif = 1;

-- This program's sessions on the server (application_name Atap2-...), the caller's own left out:
-- TerminateBackend ends those begun before today.
CREATE VIEW v_user_term_backend AS
    SELECT pid AS procpid, backend_start, usename, application_name, client_addr
    FROM pg_stat_activity
    WHERE application_name LIKE 'Atap2-%' AND pid <> pg_backend_pid();
