-- ulasim: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Vehicles -----------------------------------------------------------------------------------

-- Every vehicle with its names and its current rental contracts: kira* the latest active contract
-- renting the vehicle from outside (sozlesmetipi 4), dkira* the latest one renting it out (5)
-- (Sabitler.clsAracKiralamaSozlesmeTipleri). mulkiyetadi follows Sabitler.AracMulkiyet;
-- ozmaldurumadi (guess): 0 passive, 1 in use, 2 the sold vehicle's record (AracUtils.yenidenSatinAl).
CREATE VIEW v_arac_list_tumu AS
SELECT a.aracid, a.plaka, a.istiap, a.model, a.mulkiyet,
       CASE a.mulkiyet WHEN 'Ö' THEN 'ÖZMAL' WHEN 'K' THEN 'KİRALIK' WHEN 'S' THEN 'SÖZLEŞMELİ'
            WHEN 'Z' THEN 'ÖZEL' WHEN 'Y' THEN 'ÖZMAL GÖRÜNEN' WHEN 'P' THEN 'PİYASA ARAÇLARI' END AS mulkiyetadi,
       a.ozmaldurum,
       CASE a.ozmaldurum WHEN 0 THEN 'PASİF' WHEN 1 THEN 'AKTİF' WHEN 2 THEN 'SATILDI' END AS ozmaldurumadi,
       a.kiralikdurum, a.ruhsat_serino, a.motorno, a.sasino, a.kantaragirligi, a.yolcusayisi,
       a.kiraliksirketcarikodu, a.araccinsid, c.araccinsadi, m.aracmarkaadi, am.aracaltmarkaadi,
       a.aracogssinifid, a.sirket, s.sirketadi, a.aracturid, a.romorktakar, a.gps_cihazid, a.gps_hatno,
       a.arackullsekilid, a.taleparactipid, t.adi AS taleparactipadi, a.ruhsat_tckimlikno, a.ruhsat_vergikimlikno,
       a.masrafmid, mm.masrafmadi, a.karmerkezid, km.karmerkezadi, a.kmsapmasi, a.bolgeid, a.aracgorevtipid,
       k.arackirasozlesmeid AS kirasozlesmeid, k.calismasekli AS kiracalismasekli, k.fesihtarihi AS kirafesihtarihi,
       k.kirabedeli AS kirakirabedeli, k.bitistarihi AS kirabitistarihi, k.yakitorani AS kirayakitorani,
       k.pyssoforid, k.seferucreti AS kiraseferucreti, k.soforseferucreti AS kirasoforseferucreti,
       k.muavinseferucreti AS kiramuavinseferucreti,
       d.arackirasozlesmeid AS disariyakiralamasozlesmeid, d.calismasekli AS dkiracalismasekli,
       d.fesihtarihi AS dkirafesihtarihi, d.kirabedeli AS dkirakirabedeli, d.bitistarihi AS dkirabitistarihi,
       d.pyssoforid AS dkirapyssoforid, d.seferucreti AS dkiraseferucreti, d.soforseferucreti AS dkirasoforseferucreti,
       d.muavinseferucreti AS dkiramuavinseferucreti
FROM araclar a
LEFT JOIN arac_cinsleri c ON c.araccinsid = a.araccinsid
LEFT JOIN arac_markalari m ON m.aracmarkaid = a.aracmarkaid
LEFT JOIN arac_alt_markalari am ON am.aracaltmarkaid = a.aracaltmarkaid
LEFT JOIN sirketler s ON s.sirket = a.sirket
LEFT JOIN talep_arac_tipleri t ON t.taleparactipid = a.taleparactipid
LEFT JOIN masraf_merkezleri mm ON mm.masrafmid = a.masrafmid
LEFT JOIN kar_merkezleri km ON km.karmerkezid = a.karmerkezid
LEFT JOIN LATERAL (SELECT * FROM arac_kira_sozlesmeleri x WHERE x.aracid = a.aracid AND x.sozlesmetipi = 4
                   AND x.aktif = 1 ORDER BY x.arackirasozlesmeid DESC LIMIT 1) k ON true
LEFT JOIN LATERAL (SELECT * FROM arac_kira_sozlesmeleri x WHERE x.aracid = a.aracid AND x.sozlesmetipi = 5
                   AND x.aktif = 1 ORDER BY x.arackirasozlesmeid DESC LIMIT 1) d ON true;

-- The vehicle list the assignment screens read: the same rows and columns.
CREATE VIEW v_araclist AS SELECT * FROM v_arac_list_tumu;

-- A vehicle's cost centre at a time (plainest form: the vehicle's own cost centre).
CREATE FUNCTION fn_arac_masrafmid(p_aracid integer, p_zaman timestamp) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT masrafmid FROM araclar WHERE aracid = p_aracid
$$;

-- The warnings on a vehicle's timed documents (sureli_belgeler): one row per unterminated document
-- that has expired or ends within its type's uyarisuresi days. kalansure is the days left (negative
-- once expired); pasifyap is 1 when the type makes the vehicle passive (pasifyapar = 1) and the
-- document is pasifyapmasuresi days or more past its end. p_seviye 0 gives every warning, 1 the
-- expired documents only, 2 or more those that make the vehicle passive. The field check
-- (p_alanonay) and ownership (p_mulkiyet) add no rows here.
CREATE FUNCTION fn_arac_durum_denetle_rec(p_aracid integer, p_seviye integer, p_alanonay integer, p_mulkiyet integer)
RETURNS SETOF record LANGUAGE sql STABLE AS $$
    SELECT * FROM (
        SELECT b.aracid, 'B'::varchar AS uyaritipid, 'SÜRELİ BELGE'::varchar AS uyaritipadi, NULL::varchar AS alanadi,
               b.surelibelgeid, b.surelibelgetipid, t.surelibelgetipadi::varchar(400), b.belgetarihi, b.songecerliliktarihi,
               t.uyarisuresi, t.pasifyapmasuresi, (b.songecerliliktarihi - current_date) AS kalansure,
               coalesce(t.pasifyapar, 0) AS pasifyapar, 1 AS uyarivar,
               CASE WHEN t.pasifyapar = 1 AND current_date - b.songecerliliktarihi >= coalesce(t.pasifyapmasuresi, 0)
                    THEN 1 ELSE 0 END AS pasifyap,
               coalesce(t.surelibelgetipadi, '') || CASE WHEN b.songecerliliktarihi < current_date
                    THEN ' belgesinin süresi doldu.'
                    ELSE ' belgesinin süresi ' || (b.songecerliliktarihi - current_date) || ' gün içinde doluyor.' END AS mesaj
        FROM sureli_belgeler b
        LEFT JOIN sureli_belge_tipleri t ON t.surelibelgetipid = b.surelibelgetipid
        WHERE b.aracid = p_aracid AND b.fesihtarihi IS NULL AND b.songecerliliktarihi IS NOT NULL
          AND b.songecerliliktarihi - current_date <= coalesce(t.uyarisuresi, 0)) u
    WHERE coalesce(p_seviye, 0) <= 0 OR (p_seviye = 1 AND u.kalansure < 0) OR (p_seviye >= 2 AND u.pasifyap = 1)
$$;

-- Assignments ---------------------------------------------------------------------------------

-- The history of arac_zimmetleri (the log the history queries read): every new assignment
-- (islemtipid 10, from its zimmetzamani) and every change (30, from its teslimzamani when it was
-- handed back, otherwise from now). A deletion is logged by fn_arac_zimmet_sil (20).
CREATE FUNCTION trg_arac_zimmetleri_log() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO arac_zimmetleri_log (araczimmetid, aracid, aracturid, personelid, zimmettipi, aciklama, aktif,
        zimmetzamani, teslimzamani, bitiszamani, islemtipid, islemzamani)
    VALUES (NEW.araczimmetid, NEW.aracid, NEW.aracturid, NEW.personelid, NEW.zimmettipi, NEW.aciklama, NEW.aktif,
        NEW.zimmetzamani, NEW.teslimzamani, NEW.bitiszamani,
        CASE TG_OP WHEN 'INSERT' THEN 10 ELSE 30 END,
        CASE WHEN TG_OP = 'INSERT' THEN coalesce(NEW.zimmetzamani, now())
             WHEN NEW.aktif = 0 AND NEW.teslimzamani IS NOT NULL THEN NEW.teslimzamani
             ELSE now() END);
    RETURN NEW;
END $$;
CREATE TRIGGER arac_zimmetleri_log AFTER INSERT OR UPDATE ON arac_zimmetleri
    FOR EACH ROW EXECUTE FUNCTION trg_arac_zimmetleri_log();

-- Assigns a vehicle to a person: refused (-1) while the vehicle is actively assigned, -2 for an
-- unknown vehicle; otherwise inserts the assignment (its log row follows) and returns its id.
-- p_araczimmetid, p_aciklama and p_onay are passed as null, null, 0 by the library.
CREATE FUNCTION fn_arac_zimmetle(p_aracid integer, p_araczimmetid integer, p_personelid integer, p_zimmettipi text,
    p_zimmetzamani timestamp, p_bitiszamani timestamp, p_teslimzamani timestamp, p_aktif integer, p_userkodu text,
    p_aciklama text, p_onay integer, OUT p_sonuc integer, OUT p_mesaj text)
LANGUAGE plpgsql AS $$
DECLARE a araclar%ROWTYPE; z arac_zimmetleri%ROWTYPE;
BEGIN
    SELECT * INTO a FROM araclar WHERE aracid = p_aracid;
    IF NOT FOUND THEN
        p_sonuc := -2; p_mesaj := 'Araç bulunamadı: ' || coalesce(p_aracid::text, '');
        RETURN;
    END IF;
    IF p_aktif = 1 THEN
        SELECT * INTO z FROM arac_zimmetleri WHERE aracid = p_aracid AND aktif = 1 LIMIT 1;
        IF FOUND THEN
            p_sonuc := -1;
            p_mesaj := a.plaka || ' plakalı araç zaten zimmetli (personel ' || z.personelid || ', '
                || to_char(z.zimmetzamani, 'DD.MM.YYYY HH24:MI') || ').';
            RETURN;
        END IF;
    END IF;
    INSERT INTO arac_zimmetleri (aracid, aracturid, personelid, zimmettipi, zimmetzamani, bitiszamani, teslimzamani,
        aktif, aciklama, acuserkodu, aczaman)
    VALUES (p_aracid, a.aracturid, p_personelid, p_zimmettipi, p_zimmetzamani, p_bitiszamani, p_teslimzamani,
        p_aktif, p_aciklama, p_userkodu, now())
    RETURNING araczimmetid INTO p_sonuc;
    p_mesaj := 'Zimmet kaydedildi.';
END $$;

-- Deletes an assignment, logging it as deleted (islemtipid 20) at p_silmezamani: -1 when there is
-- no such assignment. The third argument (-1 from the library) is not used.
CREATE FUNCTION fn_arac_zimmet_sil(p_araczimmetid integer, p_silmezamani timestamp, p_islem integer,
    OUT p_sonuc integer, OUT p_mesaj text)
LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO arac_zimmetleri_log (araczimmetid, aracid, aracturid, personelid, zimmettipi, aciklama, aktif,
        zimmetzamani, teslimzamani, bitiszamani, silmezamani, islemtipid, islemzamani)
    SELECT araczimmetid, aracid, aracturid, personelid, zimmettipi, aciklama, 0,
        zimmetzamani, teslimzamani, bitiszamani, coalesce(p_silmezamani, now()), 20, coalesce(p_silmezamani, now())
    FROM arac_zimmetleri WHERE araczimmetid = p_araczimmetid;
    IF NOT FOUND THEN
        p_sonuc := -1; p_mesaj := 'Zimmet kaydı bulunamadı: ' || coalesce(p_araczimmetid::text, '');
        RETURN;
    END IF;
    DELETE FROM arac_zimmetleri WHERE araczimmetid = p_araczimmetid;
    p_sonuc := 1; p_mesaj := 'Zimmet silindi.';
END $$;

-- The vehicle coupled to p_aracid at a time: held by the same person then, a trailer of the kind
-- the tractor takes (araclar.romorktakar) or the tractor that takes this trailer's kind; null if none.
CREATE FUNCTION fn_arac_zimmet_sorgula(p_aracid integer, p_zaman timestamp, OUT p_bagliaracid integer)
LANGUAGE sql STABLE AS $$
    SELECT (SELECT z2.aracid
            FROM arac_zimmetleri z
            JOIN araclar a ON a.aracid = z.aracid
            JOIN arac_zimmetleri z2 ON z2.personelid = z.personelid AND z2.aracid <> z.aracid
            JOIN araclar a2 ON a2.aracid = z2.aracid
            WHERE z.aracid = p_aracid
              AND z.zimmetzamani <= p_zaman AND (z.teslimzamani IS NULL OR z.teslimzamani > p_zaman)
              AND z2.zimmetzamani <= p_zaman AND (z2.teslimzamani IS NULL OR z2.teslimzamani > p_zaman)
              AND (a2.araccinsid = a.romorktakar OR a2.romorktakar = a.araccinsid)
            ORDER BY z2.zimmetzamani DESC LIMIT 1)
$$;

-- Hired-vehicle market ---------------------------------------------------------------------------

-- The province where a market driver's licence was issued.
CREATE FUNCTION fn_web_pyssofor_ehl_il(p_pyssoforid integer) RETURNS text
LANGUAGE sql STABLE AS $$
    SELECT i.webiladi FROM pys_soforler s JOIN web_iller i ON i.webilid = s.ehl_verildigisehirid
    WHERE s.pyssoforid = p_pyssoforid
$$;

-- Orders ----------------------------------------------------------------------------------------

-- Orders with the names the contract print reads.
CREATE VIEW v_siparis_list AS
SELECT s.siparisid, s.durumid, s.musterikartkodu, s.faturasirket, fs.sirketadi AS faturasirketadi,
       s.tasiyicisirketid, th.hesapkartadi AS tasiyicisirketadi, s.yukagirligi, s.musteriirsaliyeno,
       s.aracid, a.plaka AS aracplaka, s.romorkaracid, r.plaka AS romorkplaka,
       s.yuklemeyeriiladi, s.yuklemeyeriilceadi, s.yuklemeyerisipariskonumadi,
       s.varisyeriiladi, s.varisyeriilceadi, s.varisyerisipariskonumadi,
       s.sg_yukbedeli, s.odenecektutartl, s.kon_kontmalcinsid, s.issonlanmazamani
FROM siparis s
LEFT JOIN sirketler fs ON fs.sirket = s.faturasirket
LEFT JOIN hesap_kartlari th ON th.hesapkartkodu = s.tasiyicisirketid
LEFT JOIN araclar a ON a.aracid = s.aracid
LEFT JOIN araclar r ON r.aracid = s.romorkaracid;

-- Marks the closed orders (durumid 200) of the operation account (parameter
-- OP_DEF_ISLETME_HESAP_KART_KODU) whose job ended more than 2 days ago as invoiced (250), with the
-- operation invoice number (OP_DEF_ISLETME_FATURA_NO); returns how many.
CREATE FUNCTION fn_isletme_faturalandir() RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    UPDATE siparis s SET durumid = 250, faturatarihi = now(),
        faturano = (SELECT p.deger FROM parametreler p WHERE p.parametre = 'OP_DEF_ISLETME_FATURA_NO' LIMIT 1)
    WHERE s.durumid = 200 AND s.issonlanmazamani < now() - interval '2 days'
      AND s.musterikartkodu = (SELECT p.deger::integer FROM parametreler p
                               WHERE p.parametre = 'OP_DEF_ISLETME_HESAP_KART_KODU' LIMIT 1);
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- Fuel -----------------------------------------------------------------------------------------

-- A depot's totals from its fuel movements up to p_zaman (entries, giriscikis 1, add; the rest
-- take away): quantities and amounts of fuel, additive and second additive, and their sums.
-- p_dahil 1 counts the movements at p_zaman too, 0 only those before; p_haricid leaves one
-- movement out (the one being edited). p_hesapla is not used.
CREATE FUNCTION fn_top_yakitmiktartutar(p_depokodu text, p_zaman timestamp, p_haricid integer, p_hesapla integer,
    p_dahil integer, OUT p_miktar numeric, OUT p_yakitmiktar numeric, OUT p_katkimiktar numeric,
    OUT p_katkimiktar2 numeric, OUT p_tutar numeric, OUT p_yakittutar numeric, OUT p_katkitutar numeric,
    OUT p_katkitutar2 numeric)
LANGUAGE sql STABLE AS $$
    SELECT coalesce(sum(y.isaret * (coalesce(y.yakitmiktar, 0) + coalesce(y.katkimiktar, 0) + coalesce(y.katkimiktar2, 0))), 0),
           coalesce(sum(y.isaret * y.yakitmiktar), 0), coalesce(sum(y.isaret * y.katkimiktar), 0),
           coalesce(sum(y.isaret * y.katkimiktar2), 0),
           coalesce(sum(y.isaret * (coalesce(y.yakittutar, 0) + coalesce(y.katkitutar, 0) + coalesce(y.katkitutar2, 0))), 0),
           coalesce(sum(y.isaret * y.yakittutar), 0), coalesce(sum(y.isaret * y.katkitutar), 0),
           coalesce(sum(y.isaret * y.katkitutar2), 0)
    FROM (SELECT h.*, CASE WHEN h.giriscikis = 1 THEN 1 ELSE -1 END AS isaret FROM yakit_har h
          WHERE h.depokodu = p_depokodu AND h.yakitharid IS DISTINCT FROM p_haricid
            AND (h.islemzamani < p_zaman OR (p_dahil = 1 AND h.islemzamani = p_zaman))) y
$$;

-- A depot's price per litre at a time: the price its last fill up to then left in the depot
-- (yenibirimfiyat); with p_hesapla 1 the depot's total amount over its total quantity instead.
CREATE FUNCTION fn_yakit_litre_fiyati(p_depokodu text, p_zaman timestamp, p_hesapla integer) RETURNS numeric
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN p_hesapla = 1 THEN
               (SELECT t.p_tutar / nullif(t.p_miktar, 0) FROM fn_top_yakitmiktartutar(p_depokodu, p_zaman, null, 0, 1) t)
           ELSE (SELECT h.yenibirimfiyat FROM yakit_har h
                 WHERE h.depokodu = p_depokodu AND h.giriscikis = 1 AND h.yakitharislemtipi IN (1, 7)
                   AND h.islemzamani <= p_zaman
                 ORDER BY h.islemzamani DESC, h.yakitharid DESC LIMIT 1) END
$$;

-- Business expenses ------------------------------------------------------------------------------

-- The current period of a schedule that starts at p_basl and repeats every p_aralik units
-- (Sabitler.ZamanBirimleri: gun 50, hafta 60, ay 70, yil 80): the date the payment of the period
-- that p_zaman falls in is due, and its period code (YYYY-MM-DD, YYYY-MM or YYYY). Within the period
-- the date moves to the ISO weekday p_haftagunu (weekly), the day p_aygunu or the p_haftasi-th
-- p_haftagunu of the month (monthly; with p_ayi the month of the year, yearly), at p_saat.
-- No row value (null) before the schedule starts or for other units.
CREATE FUNCTION fn_donem_sonraki_donem_bul(p_basl timestamp, p_zaman timestamp, p_zamanbirimid integer,
    p_aralik integer, p_saat time, p_haftagunu integer, p_aygunu integer, p_haftasi integer, p_ayi integer,
    p_tanimid integer, OUT p_tarih timestamp, OUT p_donemkodu text)
LANGUAGE plpgsql STABLE AS $$
DECLARE n integer := greatest(coalesce(p_aralik, 1), 1); k integer; bas date; ay date;
BEGIN
    IF p_basl IS NULL OR p_zaman < p_basl THEN RETURN; END IF;
    IF p_zamanbirimid = 50 THEN
        k := (p_zaman::date - p_basl::date) / n;
        bas := p_basl::date + k * n;
        p_tarih := bas; p_donemkodu := to_char(bas, 'YYYY-MM-DD');
    ELSIF p_zamanbirimid = 60 THEN
        k := (p_zaman::date - p_basl::date) / (7 * n);
        bas := p_basl::date + k * 7 * n;
        p_tarih := CASE WHEN p_haftagunu IS NULL THEN bas
                        ELSE date_trunc('week', bas)::date + (p_haftagunu - 1) END;
        p_donemkodu := to_char(bas, 'YYYY-MM-DD');
    ELSIF p_zamanbirimid IN (70, 80) THEN
        IF p_zamanbirimid = 80 THEN n := n * 12; END IF;
        k := ((extract(year FROM p_zaman) - extract(year FROM p_basl)) * 12
              + extract(month FROM p_zaman) - extract(month FROM p_basl))::integer;
        IF extract(day FROM p_zaman) < extract(day FROM p_basl) THEN k := k - 1; END IF;
        bas := (p_basl::date + make_interval(months => (k / n) * n))::date;
        ay := date_trunc('month', bas)::date;
        IF p_zamanbirimid = 80 AND p_ayi IS NOT NULL THEN
            ay := make_date(extract(year FROM bas)::integer, p_ayi, 1);
        END IF;
        IF p_haftasi IS NOT NULL AND p_haftagunu IS NOT NULL THEN
            p_tarih := ay + ((p_haftagunu - extract(isodow FROM ay)::integer + 7) % 7) + (p_haftasi - 1) * 7;
        ELSIF p_aygunu IS NOT NULL THEN
            p_tarih := least(ay + (p_aygunu - 1), (ay + interval '1 month')::date - 1);
        ELSIF p_zamanbirimid = 80 AND p_ayi IS NOT NULL THEN
            p_tarih := ay;
        ELSE
            p_tarih := bas;
        END IF;
        p_donemkodu := to_char(bas, CASE p_zamanbirimid WHEN 80 THEN 'YYYY' ELSE 'YYYY-MM' END);
    ELSE
        RETURN;
    END IF;
    IF p_saat IS NOT NULL THEN p_tarih := p_tarih::date + p_saat; END IF;
END $$;
