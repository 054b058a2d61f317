-- personel: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Attendance codes (Sabitler.perspuantajkodlari) and the day kinds each may be entered on:
-- haftatatilikontrol = allowed on the weekly rest day, resmitatilkontrol = on a full public
-- holiday, yarimguncalismakontrol = on a half-day holiday; toplamcalismagunu = a day worked (trip
-- and meal pay); mesaidurum = an overtime code.
INSERT INTO pers_puantaj_kodlari (perspuantajkodid, puantajkodu, toplamcalismagunu, mesaidurum,
    haftatatilikontrol, resmitatilkontrol, yarimguncalismakontrol) VALUES
    (1, 'NG', 1, 0, 0, 0, 1),   -- normal gün
    (2, 'Yİ', 0, 0, 0, 0, 0),   -- yıllık izin
    (3, 'MZ', 0, 0, 0, 0, 0),   -- mazeretsiz gelmedi
    (4, 'Mİ', 0, 0, 0, 0, 0),   -- mazeret izni
    (5, 'R', 0, 0, 1, 1, 1),    -- rapor
    (6, 'BT', 0, 0, 0, 1, 1),   -- bayram (genel) tatili
    (7, 'BM', 1, 1, 0, 1, 1),   -- bayram mesaisi
    (8, 'HT', 0, 0, 1, 0, 0),   -- hafta tatili
    (9, 'HM', 1, 1, 1, 0, 0),   -- hafta tatili mesaisi
    (10, 'GV', 1, 0, 0, 0, 0),  -- görevli
    (11, 'ÜİK', 0, 0, 0, 0, 0), -- ücretsiz izin (kısa)
    (12, 'Üİ', 0, 0, 0, 0, 0);  -- ücretsiz izin

-- The monthly sheet's day and hour totals are read as numbers by the payroll run: they are never
-- left null (a sheet made by PuantajOlustur starts at 0; toplamgun stays empty until it is set).
-- PersHakedis touches the month's sheets with a no-op update so this runs before it reads them.
CREATE FUNCTION fn_pers_puantaj_ozet_tr() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    NEW.yillikizin := coalesce(NEW.yillikizin, 0);
    NEW.ucretsizizin := coalesce(NEW.ucretsizizin, 0);
    NEW.mazeretizni := coalesce(NEW.mazeretizni, 0);
    NEW.mazeretsizgelmemek := coalesce(NEW.mazeretsizgelmemek, 0);
    NEW.rapor := coalesce(NEW.rapor, 0);
    NEW.haftasonumesaisi := coalesce(NEW.haftasonumesaisi, 0);
    NEW.haftaicifazlamesai := coalesce(NEW.haftaicifazlamesai, 0);
    NEW.bayrammesaisi := coalesce(NEW.bayrammesaisi, 0);
    NEW.ekstramesai := coalesce(NEW.ekstramesai, 0);
    NEW.ekstramesai2 := coalesce(NEW.ekstramesai2, 0);
    RETURN NEW;
END $$;
CREATE TRIGGER pers_puantaj_ozet BEFORE INSERT OR UPDATE ON pers_puantaj
    FOR EACH ROW EXECUTE FUNCTION fn_pers_puantaj_ozet_tr();

-- Personnel by name: adi is the full name ("Ad Soyad"), as AdindanPersIdBul looks it up.
CREATE VIEW v_personel AS
    SELECT p.personelid, trim(coalesce(p.adi, '') || ' ' || coalesce(p.soyadi, '')) AS adi,
           p.sirket, p.aktif
    FROM personel p;

-- One row per employee with the names of the company, duty and profession, and the days of
-- seniority (from kidemtarihi, else the start date, to the leaving date or today).
CREATE VIEW v_personel_list AS
    SELECT p.personelid, p.adi, p.soyadi, p.tip, p.aktif, p.sirket, s.sirketadi, p.masrafmid,
           p.bolgeid, p.departmanid, p.tckimlikno, p.nufusserino, p.cinsiyet, p.dogumtarihi,
           p.egitimdurumu, p.ehl_belgeno, p.ehl_verildigisehir, p.ehl_verildigiilce,
           g.persgorevadi, g.perssifatid, m.persmeslekkodu, m.persmeslekadi,
           coalesce(p.istencikistarihi, now())::date - coalesce(p.kidemtarihi, p.isegiristarihi)::date
               AS perskidemgun
    FROM personel p
    LEFT JOIN sirketler s ON s.sirket = p.sirket
    LEFT JOIN pers_gorevleri g ON g.persgorevid = p.persgorevid
    LEFT JOIN pers_meslek_tanimlari m ON m.persmeslektanimid = p.persmeslektanimid;

-- The last day of a month.
CREATE FUNCTION u_ayin_son_gunu(p_ay integer, p_yil integer) RETURNS date
LANGUAGE sql IMMUTABLE AS $$
    SELECT (make_date(p_yil, p_ay, 1) + interval '1 month' - interval '1 day')::date
$$;

-- Overtime hours entered on the first p_gunlimit days of the month (paid within the month): hm
-- weekend overtime (HM), bm holiday overtime (BM), fm the hours on any other day.
CREATE FUNCTION fn_pers_puantaj_ayici_mesai(p_personelid integer, p_yil integer, p_ay integer,
    p_gunlimit integer) RETURNS TABLE (hm numeric, fm numeric, bm numeric)
LANGUAGE sql STABLE AS $$
    SELECT coalesce(sum(d.mesai) FILTER (WHERE d.perspuantajkodid = 9), 0),
           coalesce(sum(d.mesai) FILTER (WHERE d.perspuantajkodid NOT IN (7, 9)), 0),
           coalesce(sum(d.mesai) FILTER (WHERE d.perspuantajkodid = 7), 0)
    FROM pers_puantaj_detay d
    WHERE d.personelid = p_personelid AND d.perspuantajtarihi >= make_date(p_yil, p_ay, 1)
      AND d.perspuantajtarihi < make_date(p_yil, p_ay, 1) + coalesce(p_gunlimit, 0)
$$;

-- 1 when the month's hakediş of the employee is closed (booked by PersHakedis: hesapkesimdurum
-- 1), else 0. With p_hata = 1 a closed month raises an error instead.
CREATE FUNCTION fn_pers_hakedis_kontrol(p_personelid integer, p_yil integer, p_ay integer,
    p_hata integer DEFAULT 0) RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM pers_hakedis WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay
               AND hesapkesimdurum = 1) THEN
        IF p_hata = 1 THEN
            RAISE EXCEPTION 'Personelin % / % hakedişi kapatılmış.', p_yil, p_ay;
        END IF;
        RETURN 1;
    END IF;
    RETURN 0;
END $$;

-- Opens the month's hakediş card of the employee (pers_hakedis) when it has none, and sets its
-- carry-over: the employee's ledger balance (alacak - borc of every row) before the month.
-- Returns the card's id.
CREATE FUNCTION fn_pers_hakedis_kartac(p_personelid integer, p_yil integer, p_ay integer)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v_id integer; v_devir numeric;
BEGIN
    SELECT coalesce(sum(coalesce(alacak, 0) - coalesce(borc, 0)), 0) INTO v_devir
    FROM pers_cari_har WHERE personelid = p_personelid AND islemtarihi < make_date(p_yil, p_ay, 1);
    SELECT pershakedisid INTO v_id FROM pers_hakedis
    WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay ORDER BY pershakedisid LIMIT 1;
    IF v_id IS NULL THEN
        INSERT INTO pers_hakedis (pershakedisid, personelid, yil, ay, oncekiaydandevir, aczaman)
        VALUES (nextval('pers_hakedis_seq'), p_personelid, p_yil, p_ay, v_devir, now())
        RETURNING pershakedisid INTO v_id;
    ELSE
        UPDATE pers_hakedis SET oncekiaydandevir = v_devir, degzaman = now() WHERE pershakedisid = v_id;
    END IF;
    RETURN v_id;
END $$;

-- Turns the month's attendance into the hakediş card: needs the month's sheet (else 0), opens
-- the card and fills the employer's cost figures the imported cards get (genelekmaliyet from
-- the employee, isverenmalimesuliyet from PERS_ISVEREN_MALI_MESULIYET_PAYI). With p_kontrol = 1
-- a closed month is refused (0). Returns 1 when done.
CREATE FUNCTION fn_pers_hakedis_hesapla(p_personelid integer, p_yil integer, p_ay integer,
    p_kontrol integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_id integer;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pers_puantaj WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay) THEN
        RETURN 0;
    END IF;
    IF p_kontrol = 1 AND fn_pers_hakedis_kontrol(p_personelid, p_yil, p_ay) = 1 THEN
        RETURN 0;
    END IF;
    v_id := fn_pers_hakedis_kartac(p_personelid, p_yil, p_ay);
    UPDATE pers_hakedis h SET
        genelekmaliyet = coalesce(h.genelekmaliyet, (SELECT p.genelekmaliyet1 FROM personel p WHERE p.personelid = p_personelid), 0),
        isverenmalimesuliyet = coalesce(h.isverenmalimesuliyet,
            (SELECT nullif(deger, '')::numeric FROM parametreler WHERE parametre = 'PERS_ISVEREN_MALI_MESULIYET_PAYI' LIMIT 1))
    WHERE h.pershakedisid = v_id;
    RETURN 1;
END $$;

-- Takes the month's hakediş back: deletes the ledger rows the run booked (hesapkesim = 1) for
-- the employee and month, narrowed by p_sql when it is a condition on pers_cari_har (empty: all
-- of them), and reopens the card (hesapkesimdurum 0). Returns 1.
CREATE FUNCTION fn_pers_hakedis_gerial(p_sql text, p_personelid integer, p_yil integer, p_ay integer)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    EXECUTE 'DELETE FROM pers_cari_har WHERE personelid = $1 AND hesapkesim = 1 AND islemtarihi >= $2 AND islemtarihi < $3'
        || CASE WHEN coalesce(trim(p_sql), '') = '' THEN '' ELSE ' AND (' || p_sql || ')' END
        USING p_personelid, make_date(p_yil, p_ay, 1)::timestamp, (make_date(p_yil, p_ay, 1) + interval '1 month')::timestamp;
    UPDATE pers_hakedis SET hesapkesimdurum = 0, degzaman = now()
    WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay;
    RETURN 1;
END $$;

-- Extra overtime of one employee's month: ekstramesai2 holds hours entered and not yet
-- processed, ekstramesai the hours the hakediş pays. p_islem 1 moves the entered hours into the
-- paid ones, 2 moves them back. Refused (0) when the month's hakediş is closed; 1 when done.
CREATE FUNCTION fn_pers_hakedis_ekstra_mesai_duzenle(p_personelid integer, p_islem integer,
    p_yil integer, p_ay integer) RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
    IF fn_pers_hakedis_kontrol(p_personelid, p_yil, p_ay) = 1 THEN
        RETURN 0;
    END IF;
    IF p_islem = 1 THEN
        UPDATE pers_puantaj SET ekstramesai = ekstramesai + ekstramesai2, ekstramesai2 = 0
        WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay;
    ELSIF p_islem = 2 THEN
        UPDATE pers_puantaj SET ekstramesai2 = ekstramesai2 + ekstramesai, ekstramesai = 0
        WHERE personelid = p_personelid AND yil = p_yil AND ay = p_ay;
    END IF;
    RETURN 1;
END $$;

-- The same for every sheet of the attendance group's month whose hakediş is open: with
-- p_kontrol = 1 only counts the sheets that have entered hours, otherwise moves them into the
-- paid hours. Returns the number of sheets.
CREATE FUNCTION fn_pers_puantaj_ekstra_mesai_isle(p_grupid integer, p_ay integer, p_yil integer,
    p_kontrol integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_sayi integer;
BEGIN
    IF p_kontrol = 1 THEN
        SELECT count(*) INTO v_sayi FROM pers_puantaj pp JOIN personel p ON p.personelid = pp.personelid
        WHERE p.perspuantajgrupid = p_grupid AND pp.yil = p_yil AND pp.ay = p_ay AND pp.ekstramesai2 <> 0
          AND fn_pers_hakedis_kontrol(pp.personelid, p_yil, p_ay) = 0;
    ELSE
        UPDATE pers_puantaj pp SET ekstramesai = pp.ekstramesai + pp.ekstramesai2, ekstramesai2 = 0
        FROM personel p
        WHERE p.personelid = pp.personelid AND p.perspuantajgrupid = p_grupid AND pp.yil = p_yil
          AND pp.ay = p_ay AND pp.ekstramesai2 <> 0 AND fn_pers_hakedis_kontrol(pp.personelid, p_yil, p_ay) = 0;
        GET DIAGNOSTICS v_sayi = ROW_COUNT;
    END IF;
    RETURN v_sayi;
END $$;

-- The month lock of an attendance group: the number of the group's employees whose hakediş of
-- that month is closed; nonzero = locked.
CREATE FUNCTION fn_pers_puantaj_ayi_kontrol(p_ay integer, p_yil integer, p_grupid integer)
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM pers_hakedis h JOIN personel p ON p.personelid = h.personelid
    WHERE p.perspuantajgrupid = p_grupid AND h.yil = p_yil AND h.ay = p_ay AND h.hesapkesimdurum = 1
$$;

-- Removes the employee's attendance days before the start date and after the leaving date.
-- Returns the number of days removed.
CREATE FUNCTION fn_pers_puantaj_giris_cikis_knt(p_personelid integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_sayi integer;
BEGIN
    DELETE FROM pers_puantaj_detay d USING personel p
    WHERE p.personelid = p_personelid AND d.personelid = p_personelid
      AND (d.perspuantajtarihi < p.isegiristarihi::date OR d.perspuantajtarihi > p.istencikistarihi::date);
    GET DIAGNOSTICS v_sayi = ROW_COUNT;
    RETURN v_sayi;
END $$;

-- A full public holiday (tatilsure 1) on that day.
CREATE FUNCTION fn_pers_resmi_tatil(p_tarih date) RETURNS boolean
LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM resmi_tatil_gunleri WHERE tatiltarihi::date = p_tarih AND tatilsure = 1)
$$;

-- Writes one attendance day (code, overtime hours, group, duty) for the employee.
CREATE FUNCTION fn_pers_puantaj_gun_yaz(p_personelid integer, p_tarih date, p_kod integer,
    p_mesai numeric, p_grupid integer, p_gorevid integer) RETURNS void
LANGUAGE sql AS $$
    INSERT INTO pers_puantaj_detay (personelid, perspuantajtarihi, perspuantajkodid, mesai,
        perspuantajgrupid, persgorevid)
    VALUES (p_personelid, p_tarih, p_kod, coalesce(p_mesai, 0), p_grupid, p_gorevid)
    ON CONFLICT (personelid, perspuantajtarihi) DO UPDATE SET perspuantajkodid = EXCLUDED.perspuantajkodid,
        mesai = EXCLUDED.mesai, perspuantajgrupid = EXCLUDED.perspuantajgrupid,
        persgorevid = EXCLUDED.persgorevid, degzaman = now()
$$;

-- Bulk edit: gives every day from p_tarih1 to p_tarih2 the code p_kod with p_mesai overtime
-- hours. p_durum true overwrites days already entered (else only empty days are filled);
-- p_tatil false leaves out Sundays and full public holidays. Returns the number of days written.
CREATE FUNCTION fn_pers_puantaj_toplu_islem(p_grupid integer, p_personelid integer, p_kod integer,
    p_tarih1 timestamp, p_tarih2 timestamp, p_mesai numeric, p_durum boolean, p_tatil boolean,
    p_gorevid integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_gun date; v_sayi integer := 0;
BEGIN
    FOR v_gun IN SELECT g::date FROM generate_series(p_tarih1::date, p_tarih2::date, interval '1 day') g LOOP
        CONTINUE WHEN NOT p_tatil AND (extract(dow FROM v_gun) = 0 OR fn_pers_resmi_tatil(v_gun));
        CONTINUE WHEN NOT p_durum AND EXISTS (SELECT 1 FROM pers_puantaj_detay
            WHERE personelid = p_personelid AND perspuantajtarihi = v_gun);
        PERFORM fn_pers_puantaj_gun_yaz(p_personelid, v_gun, p_kod, p_mesai, p_grupid, p_gorevid);
        v_sayi := v_sayi + 1;
    END LOOP;
    RETURN v_sayi;
END $$;

-- Copies the employee's last attendance day before p_tarih onto p_tarih; p_durum true
-- overwrites a day already entered. Returns 1 when copied, 0 when not.
CREATE FUNCTION fn_pers_puantaj_bugune_kopyala(p_grupid integer, p_personelid integer,
    p_durum boolean, p_tarih timestamp) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE d pers_puantaj_detay%ROWTYPE;
BEGIN
    SELECT * INTO d FROM pers_puantaj_detay WHERE personelid = p_personelid AND perspuantajtarihi < p_tarih::date
    ORDER BY perspuantajtarihi DESC LIMIT 1;
    IF NOT FOUND OR (NOT p_durum AND EXISTS (SELECT 1 FROM pers_puantaj_detay
            WHERE personelid = p_personelid AND perspuantajtarihi = p_tarih::date)) THEN
        RETURN 0;
    END IF;
    PERFORM fn_pers_puantaj_gun_yaz(p_personelid, p_tarih::date, d.perspuantajkodid, d.mesai, p_grupid, d.persgorevid);
    RETURN 1;
END $$;

-- Leave days from the first day of leave up to the day back at work: annual leave (Yİ, 2) counts
-- neither Sundays nor full public holidays, other kinds of leave count every day.
CREATE FUNCTION fn_pers_puantaj_toplam_izin_gun_hesapla(p_izinturu integer, p_baslangic timestamp,
    p_isebaslama timestamp) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM generate_series(p_baslangic::date, p_isebaslama::date - 1, interval '1 day') g
    WHERE p_izinturu <> 2 OR (extract(dow FROM g) <> 0 AND NOT fn_pers_resmi_tatil(g::date))
$$;

-- Checks a leave request: empty text when it may be saved, else the reason (another request of
-- the employee, not cancelled, overlaps the days).
CREATE FUNCTION fn_pers_puantaj_izin_kontrol(p_personelid integer, p_baslangic timestamp,
    p_isebaslama timestamp, p_taleplistid integer, p_izintipi integer) RETURNS text
LANGUAGE plpgsql STABLE AS $$
DECLARE t pers_puantaj_izin_talep_list%ROWTYPE;
BEGIN
    IF p_isebaslama::date <= p_baslangic::date THEN
        RETURN 'İşe başlama tarihi izin başlangıcından sonra olmalıdır.';
    END IF;
    SELECT * INTO t FROM pers_puantaj_izin_talep_list
    WHERE personelid = p_personelid AND durum <> 5 AND perspuantajizintaleplistid <> coalesce(p_taleplistid, 0)
      AND izinbaslangictarihi::date < p_isebaslama::date AND isebaslamatarihi::date > p_baslangic::date
    ORDER BY izinbaslangictarihi LIMIT 1;
    IF FOUND THEN
        RETURN format('Bu tarihlerde başka bir izin talebi var: %s - %s (%s).', to_char(t.izinbaslangictarihi, 'DD.MM.YYYY'),
            to_char(t.isebaslamatarihi, 'DD.MM.YYYY'), t.perspuantajizintaleplistid);
    END IF;
    RETURN '';
END $$;

-- Cancels a leave request (durum 5) and removes the attendance days of its kind of leave from the
-- sheet. Empty text when done, else the reason.
CREATE FUNCTION fn_pers_puantaj_izin_iptal(p_personelid integer, p_baslangic timestamp,
    p_isebaslama timestamp, p_taleplistid integer) RETURNS text
LANGUAGE plpgsql AS $$
DECLARE v_tip integer;
BEGIN
    UPDATE pers_puantaj_izin_talep_list SET durum = 5, degzaman = now()
    WHERE perspuantajizintaleplistid = p_taleplistid AND personelid = p_personelid
    RETURNING izintipi INTO v_tip;
    IF NOT FOUND THEN
        RETURN 'İzin talebi bulunamadı.';
    END IF;
    DELETE FROM pers_puantaj_detay WHERE personelid = p_personelid AND perspuantajkodid = v_tip
      AND perspuantajtarihi >= p_baslangic::date AND perspuantajtarihi < p_isebaslama::date;
    RETURN '';
END $$;

-- Annual leave entitlement by year of service (Labour Law 4857 art. 53): one row for each
-- service year completed between p_bas and p_bit: myil the year of service, gsayi the days (14
-- up to 5 years, 20 up to 15, then 26), btarih the day the year was completed.
CREATE FUNCTION fn_pers_puantaj_izin_takip_list(p_personelid integer, p_bas date, p_bit date,
    p_tip integer) RETURNS SETOF record
LANGUAGE sql STABLE AS $$
    SELECT n, CASE WHEN n <= 5 THEN 14 WHEN n < 15 THEN 20 ELSE 26 END,
           (p.isegiristarihi::date + make_interval(years => n))::date
    FROM personel p, generate_series(1, 80) n
    WHERE p.personelid = p_personelid
      AND (p.isegiristarihi::date + make_interval(years => n))::date BETWEEN p_bas AND p_bit
      AND (p.istencikistarihi IS NULL OR (p.isegiristarihi::date + make_interval(years => n))::date <= p.istencikistarihi::date)
    ORDER BY n
$$;

-- Approves a day of an attendance group (p_islem 1) or takes the approval back (any other
-- value). Returns 1 when the day is approved after the call, else 0.
CREATE FUNCTION fn_pers_puantaj_onay(p_grupid integer, p_tarih timestamp, p_islem integer)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    IF p_islem = 1 THEN
        INSERT INTO pers_puantaj_onay (perspuantajgrupid, perspuantajtarihi)
        VALUES (p_grupid, p_tarih::date) ON CONFLICT DO NOTHING;
        RETURN 1;
    END IF;
    DELETE FROM pers_puantaj_onay WHERE perspuantajgrupid = p_grupid AND perspuantajtarihi = p_tarih::date;
    RETURN 0;
END $$;

-- Sets the attendance rights rows given by id (guven_pers_puantaj_yetki): the entry right, the
-- days a past entry may be changed, whether that limit applies, whether the week lock applies.
-- Returns the number of rows set.
CREATE FUNCTION fn_pers_puantaj_toplu_yetki_duzenle(p_idler integer[], p_yetki integer, p_sure integer,
    p_sureknt integer, p_haftaknt integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_sayi integer;
BEGIN
    UPDATE guven_pers_puantaj_yetki SET ekle = p_yetki, degsure = p_sure, degsurekontrol = p_sureknt,
        haftakontrol = p_haftaknt
    WHERE guvenperspuantajyetkiid = ANY (p_idler);
    GET DIAGNOSTICS v_sayi = ROW_COUNT;
    RETURN v_sayi;
END $$;

-- Who entered and changed a day cell of the sheet: p_kolon names the day column (its digits
-- are the day of the month). Empty for a column that is not a day or a day not entered.
CREATE FUNCTION fn_pers_puantaj_log_detay(p_personelid integer, p_yil integer, p_ay integer, p_kolon text)
RETURNS text LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT k.puantajkodu || ' ' || d.mesai || ' saat. Giren: ' || coalesce(d.acuserkodu, '')
                         || ' ' || coalesce(to_char(d.aczaman, 'DD.MM.YYYY HH24:MI'), '')
                         || coalesce('. Değiştiren: ' || coalesce(d.deguserkodu, '') || ' ' || to_char(d.degzaman, 'DD.MM.YYYY HH24:MI'), '')
                     FROM pers_puantaj_detay d JOIN pers_puantaj_kodlari k ON k.perspuantajkodid = d.perspuantajkodid
                     WHERE d.personelid = p_personelid AND extract(year FROM d.perspuantajtarihi) = p_yil
                       AND extract(month FROM d.perspuantajtarihi) = p_ay
                       AND extract(day FROM d.perspuantajtarihi) = nullif(regexp_replace(p_kolon, '\D', '', 'g'), '')::integer), '')
$$;

-- Notifications about personnel, queued through the notification part's fn_bl_yeni (event,
-- record id, code, text, user, ...): the attendance notice of an event; the employees who start
-- (event PersonelGiris 1) or leave (PersonelCikis 2) today; birthday greetings for today
-- (PersonelDogumGunuTebrigi 22). Each returns the number queued.
CREATE FUNCTION fn_bl_pers_puantaj_yeni(p_olay integer, p_userkodu text, p_aciklama text) RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
    PERFORM fn_bl_yeni(p_olay, NULL, NULL, p_aciklama, p_userkodu, NULL);
    RETURN 1;
END $$;

CREATE FUNCTION fn_bl_pers_giris_cikis_toplu_yeni(p_olay integer, p_userkodu text) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE r record; v_sayi integer := 0;
BEGIN
    FOR r IN SELECT personelid FROM personel
             WHERE (p_olay = 1 AND isegiristarihi::date = current_date)
                OR (p_olay = 2 AND istencikistarihi::date = current_date) LOOP
        PERFORM fn_bl_yeni(p_olay, r.personelid, NULL, NULL, p_userkodu, NULL);
        v_sayi := v_sayi + 1;
    END LOOP;
    RETURN v_sayi;
END $$;

CREATE FUNCTION fn_bl_pers_tebrik_mesaj() RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE r record; v_sayi integer := 0;
BEGIN
    FOR r IN SELECT personelid FROM personel WHERE aktif = 1
             AND to_char(dogumtarihi, 'MMDD') = to_char(current_date, 'MMDD') LOOP
        PERFORM fn_bl_yeni(22, r.personelid, NULL, NULL, NULL, NULL);
        v_sayi := v_sayi + 1;
    END LOOP;
    RETURN v_sayi;
END $$;

-- Personnel current account (pers_cari_har) ----------------------------------------------------

-- Installments of a ledger row (p_id): with p_durum 1 writes p_sayi monthly rows (belgetipid
-- 1075 taksit) from p_tarih, each p_tutar / p_sayi and the last the remainder, on the same side
-- (borc or alacak) as the row, linked by taksitid = p_id; the row itself leaves the balance
-- (aktif 0) while its installments carry it. With p_durum 0 the installments are taken back and
-- the row counts again. Returns the number of installments written or removed.
CREATE FUNCTION fn_pers_cari_taksit(p_personelid integer, p_tarih timestamp, p_tutar numeric,
    p_sayi integer, p_id integer, p_durum integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE h pers_cari_har%ROWTYPE; p personel%ROWTYPE; v_taksit numeric; v_tutar numeric;
    v_borc boolean; i integer; v_sayi integer;
BEGIN
    IF p_durum = 0 THEN
        DELETE FROM pers_cari_har WHERE taksitid = p_id AND perscariharid <> p_id;
        GET DIAGNOSTICS v_sayi = ROW_COUNT;
        UPDATE pers_cari_har SET aktif = 1, degzaman = now() WHERE perscariharid = p_id;
        RETURN v_sayi;
    END IF;
    SELECT * INTO h FROM pers_cari_har WHERE perscariharid = p_id;
    SELECT * INTO p FROM personel WHERE personelid = p_personelid;
    v_borc := coalesce(h.alacak, 0) = 0;
    v_taksit := round(p_tutar / p_sayi, 2);
    FOR i IN 1 .. p_sayi LOOP
        v_tutar := CASE WHEN i = p_sayi THEN p_tutar - v_taksit * (p_sayi - 1) ELSE v_taksit END;
        INSERT INTO pers_cari_har (perscariharid, personelid, belgetipid, islemtarihi, borc, alacak, tltutar,
            parabirimi, dovizkuru, donem, sirket, masrafmid, bolgeid, departmanid, aciklama, ekrantipi,
            hesapkesim, aktif, odeme, taksitid, basimsayisi)
        VALUES (nextval('pers_cari_har_seq'), p_personelid, 1075, p_tarih + make_interval(months => i - 1),
            CASE WHEN v_borc THEN v_tutar ELSE 0 END, CASE WHEN v_borc THEN 0 ELSE v_tutar END, v_tutar,
            coalesce(h.parabirimi, 'TL'), 1, h.donem, p.sirket, p.masrafmid, p.bolgeid, p.departmanid,
            format('TAKSİT %s / %s', i, p_sayi), 5, 0, 1, 0, p_id, 0);
    END LOOP;
    UPDATE pers_cari_har SET aktif = 0, degzaman = now() WHERE perscariharid = p_id;
    RETURN p_sayi;
END $$;

-- Switches an installment plan (the ledger row p_id and its installments): p_islem 1 lets the
-- installments carry the amount (row aktif 0, installments aktif 1), any other value the row
-- itself (row aktif 1, installments aktif 0). Returns the number of installments.
CREATE FUNCTION fn_pers_cari_odeme_taksit_duzenle(p_id integer, p_islem integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_sayi integer;
BEGIN
    UPDATE pers_cari_har SET aktif = CASE WHEN p_islem = 1 THEN 1 ELSE 0 END, degzaman = now()
    WHERE taksitid = p_id AND perscariharid <> p_id;
    GET DIAGNOSTICS v_sayi = ROW_COUNT;
    UPDATE pers_cari_har SET aktif = CASE WHEN p_islem = 1 THEN 0 ELSE 1 END, degzaman = now()
    WHERE perscariharid = p_id;
    RETURN v_sayi;
END $$;

-- Books approved payment requests (durum 30 onay) into the employee's ledger: one row each,
-- borc = the amount paid out, and marks them paid (durum 40). Returns the number booked.
CREATE FUNCTION fn_pers_cari_talep_odeme(p_talepler integer[]) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE t record; v_id integer; v_sayi integer := 0;
BEGIN
    FOR t IN SELECT o.*, p.sirket, p.masrafmid, p.bolgeid, p.departmanid
             FROM pers_cari_har_odeme_talep o JOIN personel p ON p.personelid = o.personelid
             WHERE o.perscariharodemetalepid = ANY (p_talepler) AND o.durum = 30 LOOP
        v_id := nextval('pers_cari_har_seq');
        INSERT INTO pers_cari_har (perscariharid, personelid, belgetipid, islemtarihi, borc, alacak, tltutar,
            parabirimi, dovizkuru, sirket, masrafmid, bolgeid, departmanid, aciklama, ekrantipi, hesapkesim,
            aktif, odeme, basimsayisi)
        VALUES (v_id, t.personelid, t.belgetipid, now(), t.tutar, 0, t.tutar, 'TL', 1, t.sirket, t.masrafmid,
            t.bolgeid, t.departmanid, t.aciklama, 5, 0, 1, 0, 0);
        UPDATE pers_cari_har_odeme_talep SET durum = 40, perscariharid = v_id, degzaman = now()
        WHERE perscariharodemetalepid = t.perscariharodemetalepid;
        v_sayi := v_sayi + 1;
    END LOOP;
    RETURN v_sayi;
END $$;

-- Moves payment requests through their process (Sabitler.perscariodemesurecleri: iptal 5, talep
-- 10, beklemede 20, onay 30, odendi 40). p_durum 1 approves one step: the superior (p_yetki 5)
-- a request (10 -> 20), the approver (2) a waiting one (20 -> 30); 2 refuses an open request
-- (-> 5); 3 sends approved requests to payment (booked, -> 40); 10 takes one step back (a paid
-- request loses its ledger row). p_aciklama is kept as the step's note. Returns the number of
-- requests moved.
CREATE FUNCTION fn_pers_cari_odeme_surec(p_talepler integer[], p_durum integer, p_yetki integer,
    p_aciklama text) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_sayi integer := 0;
BEGIN
    IF p_durum = 1 THEN
        UPDATE pers_cari_har_odeme_talep SET durum = CASE durum WHEN 10 THEN 20 ELSE 30 END,
            surecaciklama = coalesce(p_aciklama, surecaciklama), degzaman = now()
        WHERE perscariharodemetalepid = ANY (p_talepler)
          AND ((durum = 10 AND p_yetki = 5) OR (durum = 20 AND p_yetki = 2));
        GET DIAGNOSTICS v_sayi = ROW_COUNT;
    ELSIF p_durum = 2 THEN
        UPDATE pers_cari_har_odeme_talep SET durum = 5, surecaciklama = coalesce(p_aciklama, surecaciklama), degzaman = now()
        WHERE perscariharodemetalepid = ANY (p_talepler) AND durum IN (10, 20, 30);
        GET DIAGNOSTICS v_sayi = ROW_COUNT;
    ELSIF p_durum = 3 THEN
        v_sayi := fn_pers_cari_talep_odeme(p_talepler);
    ELSIF p_durum = 10 THEN
        DELETE FROM pers_cari_har h USING pers_cari_har_odeme_talep o
        WHERE o.perscariharodemetalepid = ANY (p_talepler) AND o.durum = 40 AND h.perscariharid = o.perscariharid;
        UPDATE pers_cari_har_odeme_talep SET durum = CASE durum WHEN 40 THEN 30 WHEN 30 THEN 20 ELSE 10 END,
            perscariharid = CASE durum WHEN 40 THEN NULL ELSE perscariharid END,
            surecaciklama = coalesce(p_aciklama, surecaciklama), degzaman = now()
        WHERE perscariharodemetalepid = ANY (p_talepler) AND durum IN (5, 20, 30, 40);
        GET DIAGNOSTICS v_sayi = ROW_COUNT;
    END IF;
    RETURN v_sayi;
END $$;

-- Marks a ledger row paid (p_islem 1: odeme 1, the time and who handed over and received it) or
-- not paid (2). Returns 1 when the row was found, else 0.
CREATE FUNCTION fn_pers_cari_har_odeme_islem(p_id integer, p_islem integer, p_teslimeden integer,
    p_teslimalan integer) RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
    IF p_islem = 1 THEN
        UPDATE pers_cari_har SET odeme = 1, odemezaman = now(), teslimedenpersid = nullif(p_teslimeden, 0),
            teslimalanpersid = nullif(p_teslimalan, 0), degzaman = now() WHERE perscariharid = p_id;
    ELSE
        UPDATE pers_cari_har SET odeme = 0, odemezaman = NULL, teslimedenpersid = NULL, teslimalanpersid = NULL,
            degzaman = now() WHERE perscariharid = p_id;
    END IF;
    RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;
