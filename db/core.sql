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
