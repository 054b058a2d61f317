-- stok: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Stock and invoice documents -----------------------------------------------------------------

-- After assignment lines are deleted, each holder's record of an item (item, serial, fixture no.)
-- is rebuilt from the assignment lines that remain: the holder keeps the item while more went out
-- to it than came back (cikismiktar - girismiktar > 0), pointing at its latest line.
CREATE FUNCTION fn_arac_ekipman_zimmet_duzenle(p_aracid integer, p_serino text, p_ststokid integer,
    p_demirbasno text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM arac_ekipmanlari WHERE aracid = p_aracid AND ststokid = p_ststokid
        AND serino IS NOT DISTINCT FROM p_serino AND demirbasno IS NOT DISTINCT FROM p_demirbasno;
    INSERT INTO arac_ekipmanlari (aracid, ststokid, serino, demirbasno, ststokharid)
    SELECT p_aracid, p_ststokid, p_serino, p_demirbasno, max(h.ststokharid) FROM st_stok_har h
    WHERE h.zimmet = 1 AND h.aracid = p_aracid AND h.ststokid = p_ststokid
        AND h.serino IS NOT DISTINCT FROM p_serino AND h.demirbasno IS NOT DISTINCT FROM p_demirbasno
    HAVING sum(coalesce(h.cikismiktar, 0) - coalesce(h.girismiktar, 0)) > 0;
$$;

CREATE FUNCTION fn_pers_demirbas_zimmet_duzenle(p_personelid integer, p_serino text, p_ststokid integer,
    p_demirbasno text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM pers_demirbaslari WHERE personelid = p_personelid AND ststokid = p_ststokid
        AND serino IS NOT DISTINCT FROM p_serino AND demirbasno IS NOT DISTINCT FROM p_demirbasno;
    INSERT INTO pers_demirbaslari (personelid, ststokid, serino, demirbasno, ststokharid)
    SELECT p_personelid, p_ststokid, p_serino, p_demirbasno, max(h.ststokharid) FROM st_stok_har h
    WHERE h.zimmet = 1 AND h.personelid = p_personelid AND h.ststokid = p_ststokid
        AND h.serino IS NOT DISTINCT FROM p_serino AND h.demirbasno IS NOT DISTINCT FROM p_demirbasno
    HAVING sum(coalesce(h.cikismiktar, 0) - coalesce(h.girismiktar, 0)) > 0;
$$;

CREATE FUNCTION fn_hesap_kartlari_zimmet_duzenle(p_hesapkartkodu integer, p_serino text, p_ststokid integer,
    p_demirbasno text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM hesap_kartlari_zimmetleri WHERE hesapkartkodu = p_hesapkartkodu AND ststokid = p_ststokid
        AND serino IS NOT DISTINCT FROM p_serino AND demirbasno IS NOT DISTINCT FROM p_demirbasno;
    INSERT INTO hesap_kartlari_zimmetleri (hesapkartkodu, ststokid, serino, demirbasno, ststokharid)
    SELECT p_hesapkartkodu, p_ststokid, p_serino, p_demirbasno, max(h.ststokharid) FROM st_stok_har h
    WHERE h.zimmet = 1 AND h.hesapkartkodugider = p_hesapkartkodu AND h.ststokid = p_ststokid
        AND h.serino IS NOT DISTINCT FROM p_serino AND h.demirbasno IS NOT DISTINCT FROM p_demirbasno
    HAVING sum(coalesce(h.cikismiktar, 0) - coalesce(h.girismiktar, 0)) > 0;
$$;

CREATE FUNCTION fn_st_urun_montaj_zimmet_duzenle(p_urunststokid integer, p_urunserino text, p_serino text,
    p_ststokid integer, p_demirbasno text) RETURNS void
LANGUAGE sql AS $$
    DELETE FROM st_urun_montajlari WHERE urunststokid = p_urunststokid AND urunserino = p_urunserino
        AND ststokid = p_ststokid AND serino IS NOT DISTINCT FROM p_serino
        AND demirbasno IS NOT DISTINCT FROM p_demirbasno;
    INSERT INTO st_urun_montajlari (urunststokid, urunserino, ststokid, serino, demirbasno, ststokharid)
    SELECT p_urunststokid, p_urunserino, p_ststokid, p_serino, p_demirbasno, max(h.ststokharid) FROM st_stok_har h
    WHERE h.zimmet = 1 AND h.urunststokid = p_urunststokid AND h.urunserino = p_urunserino
        AND h.ststokid = p_ststokid AND h.serino IS NOT DISTINCT FROM p_serino
        AND h.demirbasno IS NOT DISTINCT FROM p_demirbasno
    HAVING sum(coalesce(h.cikismiktar, 0) - coalesce(h.girismiktar, 0)) > 0;
$$;

-- Accounts ------------------------------------------------------------------------------------

-- The account of a card in a currency, the default one first; -1 when the card has none.
CREATE FUNCTION fn_hesapid_bul(p_hesapkartkodu integer, p_parabirimi text) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT hesapid FROM hesaplar WHERE hesapkartkodu = p_hesapkartkodu
                     AND parabirimi = p_parabirimi ORDER BY coalesce(defhesap, 0) DESC, hesapid LIMIT 1), -1)
$$;

-- Notifications -------------------------------------------------------------------------------

-- Queues an e-mail notification of definition p_olayid (bl_tanimlari; the event codes of
-- Sabitler.Bildirimler.olaylar) about record p_kaynakid: ready (20), with the definition's
-- subject, text and recipients. Returns the new blbildirimid.
CREATE FUNCTION fn_bl_yeni(p_olayid integer, p_kaynakid integer, p_kod integer, p_islemtipi text,
    p_userkodu text, p_gonderen text) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE t bl_tanimlari%ROWTYPE; v_id integer;
BEGIN
    SELECT * INTO t FROM bl_tanimlari WHERE bltanimid = p_olayid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Bildirim tanımı bulunamadı: %', p_olayid;
    END IF;
    INSERT INTO bl_bildirimler (bltanimid, bltipid, durum, denemesay, gonderen, kaynakid, kod, islemtipi, acuserkodu)
    VALUES (t.bltanimid, 1, 20, 0, p_gonderen, p_kaynakid, p_kod, p_islemtipi, p_userkodu)
    RETURNING blbildirimid INTO v_id;
    INSERT INTO bl_bildirim_detay (blbildirimid, iceriktipi, konu, icerik)
    VALUES (v_id, coalesce(t.iceriktipi, 1), t.konu, t.icerik);
    INSERT INTO bl_bildirim_alicilar (blbildirimid, eposta, durum, geribildirim)
    SELECT v_id, a.eposta, 10, coalesce(a.geribildirim, 0) FROM bl_tanim_alicilar a WHERE a.bltanimid = t.bltanimid;
    RETURN v_id;
END $$;

-- Queues the EDI files written for event p_olayid as the attachments of one notification.
CREATE FUNCTION fn_bl_kont_edi(p_olayid integer, p_dosya_path text[]) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_id integer;
BEGIN
    v_id := fn_bl_yeni(p_olayid, NULL, NULL, 'EDI', NULL, NULL);
    INSERT INTO bl_bildirim_detay_dosya (blbildirimdetayid, dosya, embedded)
    SELECT d.blbildirimdetayid, f, 0 FROM bl_bildirim_detay d, unnest(p_dosya_path) f WHERE d.blbildirimid = v_id;
    RETURN v_id;
END $$;

-- Containers ----------------------------------------------------------------------------------
-- A container's stay at a depot starts with a closed (40) entry movement (kontgiris 1, service
-- 100 empty / 101 full entry); every movement of the stay carries that entry's id in aktifgirisid
-- (the entry its own). kont_konteyner.kontstokharaktifid / kontaktifdepoid name the open stay.

-- Sets a container's open stay from its movements: the latest closed entry on an active header
-- that no closed exit of the same stay follows; none when there is no such entry.
CREATE FUNCTION fn_kont_konteyner_aktif_guncelle(p_konteynerid integer) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE v_giris integer; v_depo integer;
BEGIN
    SELECT s.kontstokharid, b.kontdepoid INTO v_giris, v_depo FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE s.konteynerid = p_konteynerid AND b.aktif = 1 AND s.kontgiris = 1 AND s.kontharsureckodid = 40
    ORDER BY b.islemtarihi DESC, s.kontstokharid DESC LIMIT 1;
    IF EXISTS (SELECT 1 FROM kont_stok_har s JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
               WHERE s.aktifgirisid = v_giris AND b.aktif = 1 AND s.kontcikis = 1 AND s.kontharsureckodid = 40) THEN
        v_giris := NULL;
        v_depo := NULL;
    END IF;
    UPDATE kont_konteyner SET kontstokharaktifid = v_giris, kontaktifdepoid = v_depo WHERE konteynerid = p_konteynerid;
END $$;

-- The entry id of the container's open stay at the depot.
CREATE FUNCTION fn_kont_stok_har_aktifgirisid(p_kontdepoid integer, p_konteynerid integer) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT kontstokharaktifid FROM kont_konteyner WHERE konteynerid = p_konteynerid AND kontaktifdepoid = p_kontdepoid
$$;

-- The container's file at a depot: pgiris, its latest closed entry there.
CREATE FUNCTION fn_kont_ozluk_info(p_konteynerid integer, p_kontdepoid integer, OUT pgiris timestamp)
LANGUAGE sql STABLE AS $$
    SELECT max(b.islemtarihi) FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE s.konteynerid = p_konteynerid AND b.kontdepoid = p_kontdepoid AND b.aktif = 1 AND s.kontgiris = 1
      AND s.nakhizmettipid IN (100, 101) AND s.kontharsureckodid = 40
$$;

-- The agent/line pair a stay is currently under: that of its latest closed agent change (116),
-- else that of its entry.
CREATE FUNCTION fn_kont_acenta_hat_devir_knt(p_aktifgirisid integer)
    RETURNS TABLE (p_acentaid integer, p_hatid integer)
LANGUAGE sql STABLE AS $$
    SELECT s.konacentaid, s.konhatid FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE b.aktif = 1 AND (s.kontstokharid = p_aktifgirisid
          OR s.aktifgirisid = p_aktifgirisid AND s.nakhizmettipid = 116 AND s.kontharsureckodid = 40)
    ORDER BY (s.nakhizmettipid = 116) DESC, b.islemtarihi DESC, s.kontstokharid DESC LIMIT 1
$$;

-- 1 when the stay's entry at the depot was taken in as custody (emanet) stock, else 0.
CREATE FUNCTION fn_kont_depo_emanet_stok_kontrol(p_kontdepoid integer, p_aktifgirisid integer) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT s.emanetstok FROM kont_stok_har s
                     JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
                     WHERE s.kontstokharid = p_aktifgirisid AND b.kontdepoid = p_kontdepoid), 0)
$$;

-- May the container enter (p_giriscikis 1) the depot or leave it (2), not counting header
-- p_kontbaslikid (the one being edited)? Entry needs it out of stock everywhere, exit in stock at
-- this depot. 1 yes, 0 no.
CREATE FUNCTION fn_kont_stok_har_kontrol(p_konteynerid integer, p_kontbaslikid integer, p_kontdepoid integer,
    p_giriscikis integer) RETURNS integer
LANGUAGE plpgsql STABLE AS $$
DECLARE v_stok integer;
BEGIN
    SELECT coalesce(sum(s.kontgiris) - sum(s.kontcikis), 0) INTO v_stok FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE b.aktif = 1 AND s.kontharsureckodid > 10 AND s.konteynerid = p_konteynerid
      AND b.kontstokharbaslikid <> p_kontbaslikid;
    IF p_giriscikis = 1 THEN
        RETURN CASE WHEN v_stok <= 0 THEN 1 ELSE 0 END;
    END IF;
    RETURN CASE WHEN v_stok > 0 AND EXISTS (SELECT 1 FROM kont_konteyner WHERE konteynerid = p_konteynerid
                                             AND kontaktifdepoid = p_kontdepoid) THEN 1 ELSE 0 END;
END $$;

-- Can the depot release the requested empty containers (one, or two when v_ciftkont is 1)? Each
-- kind (agent, line, format, size) needs as many empty containers in stock at the depot as are
-- asked, less those already promised to open release requests of other headers. 1 yes, 0 no.
CREATE FUNCTION fn_kont_depo_talep_kontrol(v1acentaid integer, v1hatid integer, v1bicim integer, v1boyut integer,
    v2acentaid integer, v2hatid integer, v2bicim integer, v2boyut integer, vciftkont integer,
    vkontdepoid integer, vkontbaslikid integer) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN bool_and(
        (SELECT count(*) FROM kont_konteyner k WHERE k.kontaktifdepoid = vkontdepoid
            AND k.kontstokharaktifid IS NOT NULL AND k.kontyukdurum = 0 AND k.konacentaid = t.a
            AND k.konhatid = t.h AND k.kontbicimid = t.bc AND k.kontboyutid = t.by)
      - (SELECT count(*) FROM kont_stok_har s JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
            WHERE b.aktif = 1 AND b.kontdepoid = vkontdepoid AND b.kontstokharbaslikid <> vkontbaslikid
            AND s.kontcikis = 1 AND s.kontharsureckodid BETWEEN 10 AND 30 AND s.konacentaid = t.a
            AND s.konhatid = t.h AND s.kontbicimid = t.bc AND s.kontboyutid = t.by)
      >= t.adet) THEN 1 ELSE 0 END
    FROM (SELECT a, h, bc, by, count(*) adet FROM (
            SELECT v1acentaid a, v1hatid h, v1bicim bc, v1boyut by
            UNION ALL
            SELECT v2acentaid, v2hatid, v2bicim, v2boyut WHERE vciftkont = 1) r
          GROUP BY a, h, bc, by) t
$$;

-- The conflicts of a movement date in the container's open stay at the depot: before the stay's
-- entry, or in the future. No rows when the date fits.
CREATE FUNCTION fn_kont_stok_har_trh_knt(p_tarih timestamp, p_stokharid integer, p_konteynerid integer,
    p_kontdepo integer) RETURNS TABLE (kontstokharid integer, islemtarihi timestamp, mesaj text)
LANGUAGE sql STABLE AS $$
    SELECT s.kontstokharid, b.islemtarihi, 'İşlem tarihi konteynerin depoya giriş tarihinden önce olamaz.'
    FROM kont_stok_har s JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE s.kontstokharid = fn_kont_stok_har_aktifgirisid(p_kontdepo, p_konteynerid)
      AND s.kontstokharid <> p_stokharid AND b.islemtarihi > p_tarih
    UNION ALL
    SELECT p_stokharid, p_tarih, 'İşlem tarihi ileri bir tarih olamaz.' WHERE p_tarih > now()
$$;

-- May header p_kontbaslikid still be changed? 1 while the depot's edit window (degsure hours from
-- its time; none when unset) is open, else 0.
CREATE FUNCTION fn_kont_depo_deg_sure_knt(p_kontdepoid integer, p_kontbaslikid integer) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT CASE WHEN d.degsure IS NULL OR b.islemtarihi + d.degsure * interval '1 hour' >= now()
                                 THEN 1 ELSE 0 END
                     FROM kont_stok_har_baslik b LEFT JOIN kont_depolari d ON d.kontdepoid = p_kontdepoid
                     WHERE b.kontstokharbaslikid = p_kontbaslikid), 0)
$$;

-- Cancels a movement header (aktif 0) and sets its containers' open stays again. 1 done, 0 when
-- the header is not active.
CREATE FUNCTION fn_kont_stok_har_iptal(p_baslikid integer, p_aktifgirisid integer, p_sira integer) RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
    UPDATE kont_stok_har_baslik SET aktif = 0 WHERE kontstokharbaslikid = p_baslikid AND aktif = 1;
    IF NOT FOUND THEN
        RETURN 0;
    END IF;
    PERFORM fn_kont_konteyner_aktif_guncelle(k.konteynerid)
    FROM (SELECT DISTINCT konteynerid FROM kont_stok_har WHERE kontstokharbaslikid = p_baslikid) k;
    RETURN 1;
END $$;

-- Moves a movement to process step p_sureckod (7 refused, with the reason; 6 cancelled; 10
-- request; 20 approved; 30 in operation; 40 closed) and sets its container's open stay again.
-- 1 done, 0 when there is no such movement.
CREATE FUNCTION fn_kont_stok_har_talep_surec(p_stokharid integer, p_durum integer, p_sureckod integer,
    p_redaciklama text) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_konteynerid integer;
BEGIN
    UPDATE kont_stok_har SET kontharsureckodid = p_sureckod,
        redaciklama = CASE WHEN p_sureckod = 7 THEN p_redaciklama ELSE redaciklama END
    WHERE kontstokharid = p_stokharid RETURNING konteynerid INTO v_konteynerid;
    IF NOT FOUND THEN
        RETURN 0;
    END IF;
    PERFORM fn_kont_konteyner_aktif_guncelle(v_konteynerid);
    RETURN 1;
END $$;

-- Carries a container over into the depot's stock (devir): makes its card when the number is new,
-- adds a carry-over header (devirkontrol 1) with a closed empty/full entry and opens the stay.
-- Returns the konteynerid, 0 when it is already in stock.
CREATE FUNCTION fn_kont_depo_devir(p_kontno text, p_acenta integer, p_hat integer, p_boyut integer, p_tip integer,
    p_durum integer, p_yuk integer, p_depoid integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v_id integer; v_bas integer; v_har integer;
BEGIN
    SELECT konteynerid INTO v_id FROM kont_konteyner WHERE konteynerno = p_kontno;
    IF v_id IS NULL THEN
        v_id := nextval('kont_konteyner_seq');
        INSERT INTO kont_konteyner (konteynerid, konteynerno, aktif) VALUES (v_id, p_kontno, 1);
    ELSIF fn_kont_stok_har_kontrol(v_id, 0, p_depoid, 1) = 0 THEN
        RETURN 0;
    END IF;
    v_bas := nextval('kont_stok_har_baslik_seq');
    v_har := nextval('kont_stok_har_seq');
    INSERT INTO kont_stok_har_baslik (kontstokharbaslikid, kontdepoid, islemtarihi, aktif, devirkontrol)
    VALUES (v_bas, p_depoid, now(), 1, 1);
    INSERT INTO kont_stok_har (kontstokharid, kontstokharbaslikid, konteynerid, aktifgirisid, kontharsureckodid,
        nakhizmettipid, kontgiris, kontcikis, konacentaid, konhatid, kontbicimid, kontboyutid)
    VALUES (v_har, v_bas, v_id, v_har, 40, CASE WHEN p_yuk = 1 THEN 101 ELSE 100 END, 1, 0, p_acenta, p_hat,
        p_tip, p_boyut);
    UPDATE kont_konteyner SET konacentaid = p_acenta, konhatid = p_hat, kontboyutid = p_boyut, kontbicimid = p_tip,
        kontdurumid = p_durum, kontyukdurum = p_yuk, kontaktifdepoid = p_depoid, kontstokharaktifid = v_har
    WHERE konteynerid = v_id;
    RETURN v_id;
END $$;

-- After a PTI (109/110) movement, requests (10) a hot wash (105) of the container in the same stay,
-- unless one is already there. Returns the new kontstokharid, or 0.
CREATE FUNCTION fn_kont_pti_yikama_oto_talep(p_kontstokharid integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE r record; v_bas integer; v_har integer;
BEGIN
    SELECT s.*, b.kontdepoid INTO r FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    WHERE s.kontstokharid = p_kontstokharid AND s.nakhizmettipid IN (109, 110) AND b.aktif = 1;
    IF NOT FOUND OR EXISTS (SELECT 1 FROM kont_stok_har s JOIN kont_stok_har_baslik b
                                ON b.kontstokharbaslikid = s.kontstokharbaslikid
                            WHERE b.aktif = 1 AND s.aktifgirisid = r.aktifgirisid AND s.nakhizmettipid = 105
                              AND s.kontharsureckodid >= 10) THEN
        RETURN 0;
    END IF;
    v_bas := nextval('kont_stok_har_baslik_seq');
    v_har := nextval('kont_stok_har_seq');
    INSERT INTO kont_stok_har_baslik (kontstokharbaslikid, kontdepoid, islemtarihi, aktif, devirkontrol)
    VALUES (v_bas, r.kontdepoid, now(), 1, 0);
    INSERT INTO kont_stok_har (kontstokharid, kontstokharbaslikid, konteynerid, aktifgirisid, kontharsureckodid,
        nakhizmettipid, kontgiris, kontcikis, konacentaid, konhatid, kontbicimid, kontboyutid)
    VALUES (v_har, v_bas, r.konteynerid, r.aktifgirisid, 10, 105, 0, 0, r.konacentaid, r.konhatid, r.kontbicimid,
        r.kontboyutid);
    RETURN v_har;
END $$;

-- Prices the damaged areas of a repair movement from the latest repair tariff (not cancelled) of
-- its depot and line: the area's total, VAT at the tariff's rate, in the line's currency. Returns
-- the number of areas priced.
CREATE FUNCTION fn_kont_stok_har_tamir_bakim_hizmet_hesapla(p_kontstokharid integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    UPDATE kont_stok_har_tamir_bakim t SET tutar = d.toplamtutar,
        kdv = round(d.toplamtutar * coalesce(tb.kdvorani, 0), 2), parabirimi = tb.konhatparabirimkodu
    FROM kont_stok_har s
    JOIN kont_stok_har_baslik b ON b.kontstokharbaslikid = s.kontstokharbaslikid
    JOIN LATERAL (SELECT * FROM trf_kont_tamir_bakim_baslik x WHERE x.iptalkodu = 0
                  AND x.kontdepoid = b.kontdepoid AND x.konhatid = s.konhatid
                  ORDER BY x.baslamatarihi DESC, x.bitistarihi DESC LIMIT 1) tb ON true
    JOIN trf_kont_tamir_bakim_detay d ON d.trfkonttamirbakimbaslikid = tb.trfkonttamirbakimbaslikid
    WHERE t.kontstokharid = p_kontstokharid AND s.kontstokharid = t.kontstokharid
      AND d.konttamirbakimhasarbolgeid = t.konttamirbakimhasarbolgeid AND d.aktif = 1;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- Ships the movements (p_knt 1: ship, ship's and port's ids, who and when) or takes the shipment
-- back (p_knt 0: cleared). Returns the number of movements changed.
CREATE FUNCTION fn_kont_stok_har_sevk_islem(p_stokharid integer[], p_knt integer, p_sevkgemi integer,
    p_sevkliman integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    UPDATE kont_stok_har SET sevknakgemiid = CASE WHEN p_knt = 1 THEN p_sevkgemi END,
        sevknaklimanid = CASE WHEN p_knt = 1 THEN p_sevkliman END,
        sevkuserkodu = CASE WHEN p_knt = 1 THEN session_user END,
        sevkzaman = CASE WHEN p_knt = 1 THEN now() END
    WHERE kontstokharid = ANY (p_stokharid);
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- Seal stock: a free seal (muhurcikistarihi null) of the depot and line is used on a movement
-- (any p_muhurislemtipi but 1 and 3), given back (1: free again) or transferred to the depot (3:
-- a free seal of the line). Returns the number of seals changed.
CREATE FUNCTION fn_kont_muhur_stok_islem(p_kontdepoid integer, p_konhatid integer, p_muhurno text,
    p_kontstokharid integer, p_islem integer, p_emanetstok integer, p_muhurislemtipi integer,
    p_muhurdurum integer) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
    IF p_muhurislemtipi = 1 THEN
        UPDATE kont_muhur_stok_har SET muhurcikistarihi = NULL, kontstokharid = NULL, muhurislemtipi = 1,
            muhurdurum = p_muhurdurum
        WHERE kontdepoid = p_kontdepoid AND konhatid = p_konhatid AND muhurno = p_muhurno
          AND muhurcikistarihi IS NOT NULL;
    ELSIF p_muhurislemtipi = 3 THEN
        UPDATE kont_muhur_stok_har SET kontdepoid = p_kontdepoid, muhurislemtipi = 3, muhurdurum = p_muhurdurum
        WHERE konhatid = p_konhatid AND muhurno = p_muhurno AND muhurcikistarihi IS NULL;
    ELSE
        UPDATE kont_muhur_stok_har SET muhurcikistarihi = now(), kontstokharid = p_kontstokharid,
            emanetstok = p_emanetstok, muhurislemtipi = p_muhurislemtipi, muhurdurum = p_muhurdurum
        WHERE kontdepoid = p_kontdepoid AND konhatid = p_konhatid AND muhurno = p_muhurno
          AND muhurcikistarihi IS NULL;
    END IF;
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
END $$;

-- The EDI reports due at p_zaman: for each depot, agent and report of kont_acenta_rapor_saatleri,
-- the latest time of day already reached (rpsaat, that day), with the report's query and the
-- notification definition its files are registered under.
CREATE FUNCTION fn_kont_edi_bl_islem(p_zaman timestamp)
    RETURNS TABLE (rpid integer, sql text, bltanim integer, kontdepo text, acenta text, rpsaat timestamp)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT ON (z.kontdepoid, z.konacentaid, z.kontacentaraporindid)
        z.kontacentaraporindid, i.raporsql, z.bltanimid, d.kontdepoadi, a.konacentaadi, p_zaman::date + z.saat
    FROM kont_acenta_rapor_saatleri z
    JOIN kont_acenta_rapor_ind i ON i.kontacentaraporindid = z.kontacentaraporindid
    JOIN kont_depolari d ON d.kontdepoid = z.kontdepoid
    JOIN kon_acentalar a ON a.konacentaid = z.konacentaid
    WHERE z.saat <= p_zaman::time
    ORDER BY z.kontdepoid, z.konacentaid, z.kontacentaraporindid, z.saat DESC
$$;
