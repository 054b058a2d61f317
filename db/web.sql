-- web: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Sign-in, menu, documents and the invoice API (the web app's own pages)

-- The web pages whose right a user group is given (guven_kull_grup_form_yetki): tip 2 = a web
-- page, named by its area, controller and action (ActionAccess, GuvenlikUtilsUtils, MenuHelper).
INSERT INTO guven_form (guvenformid, formadi, tip, area, controller, action,
        defkendi, defmasrafmerkezi, defsirket, defgenel, defaracgrup) VALUES
    (9001, 'Sipariş Listesi', 2, 'siparis', 'Siparis', 'List', 0, 0, 0, 0, 0),
    (9002, 'Teklif Listesi', 2, 'satinalma', 'TTeklif', 'List', 0, 0, 0, 0, 0),
    (9003, 'Teklif Detayı', 2, 'satinalma', 'TTeklif', 'DetayList', 0, 0, 0, 0, 0),
    (9004, 'Araç Doküman Listesi', 2, 'dokuman', 'SozlAracDok', 'Index', 0, 0, 0, 0, 0);

-- The Entity Framework pages: orders, supplier quotes, contracted vehicles
-- The orders list (siparis/Siparis): one row per order.
CREATE VIEW v_w_siparis_list AS
SELECT s.siparisid, s.musterikartkodu, s.sipariszamani, s.irsaliyeno, s.tahminibitiszamani, s.durumid,
       s.yukagirligi::double precision AS yukagirligi, s.varisyeriiladi, s.varisyeriilceadi, s.varisyerisipariskonumadi, s.yuklemeyeriiladi,
       s.yuklemeyeriilceadi, s.yuklemeyerisipariskonumadi, s.kargo_aliciadi, s.kargo_teslimalan,
       s.issonlanmazamani, s.sevk_aciklama, s.faturakesilmeyecek, s.musteriirsaliyeno, s.karmerkezid,
       s.musterireferansno, s.sevkirsaliyeid
FROM siparis s;

-- Supplier quotes (satinalma/TTeklif): the supplier's customer code and the state's name (the names
-- of Sabitler.SatinAlma.GetTeklifDurumKodlari).
CREATE VIEW v_st_teklifler AS
SELECT t.stteklifid, t.tedarikcihesapkartkodu, t.aciklama, t.acuserkodu, t.aczaman, t.basltarihi, t.bitistarihi,
       t.deguserkodu, t.degzaman, t.durumid, t.iptaltarihi, t.vade, h.musterikodu AS tedmusterikodu,
       CASE t.durumid WHEN 5 THEN 'İPTAL' WHEN 10 THEN 'HAZIRLIK' WHEN 20 THEN 'TEKLİF ALINIYOR'
                      WHEN 30 THEN 'ONAYLANDI' END AS durumadi
FROM st_teklifler t
LEFT JOIN hesap_kartlari h ON h.hesapkartkodu = t.tedarikcihesapkartkodu;

-- Quote lines with the name and code of what is quoted: a stock item, a service or a business expense.
CREATE VIEW v_st_teklif_detay AS
SELECT d.stteklifdetayid, d.stteklifid, d.satirno, d.satirtipi, d.aciklama, d.acuserkodu, d.aczaman::text AS aczaman,
       d.deguserkodu, d.degzaman::text AS degzaman, d.aracid, d.birimfiyat, d.dovizkuru, d.gidertipi,
       d.hesapkartkodugider, d.hizmetid, d.isletmegiderid, d.miktar, d.parabirimi, d.personelid, d.serino,
       d.ststokid, d.tutar, d.tutartl,
       s.stokkodu, s.stokadi, s.stokkodu || ' ' || s.stokadi AS stokbilgi,
       h.hizmetkodu, h.hizmetadi, h.hizmetkodu || ' ' || h.hizmetadi AS hizmetbilgi, NULL::text AS hizmettipadi,
       g.isletmegideradi, NULL::text AS giderdetay,
       coalesce(s.stokkodu, h.hizmetkodu) AS kalemkodu, coalesce(s.stokadi, h.hizmetadi, g.isletmegideradi) AS kalemadi
FROM st_teklif_detay d
LEFT JOIN st_stoklar s ON s.ststokid = d.ststokid
LEFT JOIN hizmetler h ON h.hizmetid = d.hizmetid
LEFT JOIN isletme_giderleri g ON g.isletmegiderid = d.isletmegiderid;

-- The stock properties asked for on a quote line.
CREATE VIEW v_st_teklif_stok_ozellikleri AS
SELECT o.stteklifstokozellikid, o.stteklifdetayid, o.ststokid, o.ststokozellikid, o.tanim, o.tip, o.tipadi,
       o.defdeger, o.deger, o.acuserkodu, o.aczman, o.deguserkodu, o.degzaman
FROM st_teklif_stok_ozellikleri o;

-- Contracted vehicles (Dokuman/SozlAracDok): one row per vehicle rental contract, with the
-- contract's customer, the vehicle and the contract's driver. The document and second-driver
-- columns are not kept in these tables and stay empty.
CREATE VIEW v_w_arac_list_aktif_ayrinti AS
SELECT a.aracid, k.musterihesapkartkodu AS hesapkartkodu, a.plaka, k.fesihtarihi AS kirafesihtarihi,
       m.aracaltmarkaadi, a.model::text AS model, a.yolcusayisi::numeric AS yolcusayisi,
       t.adi AS taleparactipadi, NULL::text AS servisbaslyeri, NULL::text AS ruhsat_ruhsatsahibi,
       k.pyssoforid AS soforid, p.adi || ' ' || coalesce(p.soyadi, '') AS soforadi,
       (SELECT st.telno FROM pys_sofor_telefonlari st WHERE st.pyssoforid = k.pyssoforid
         ORDER BY st.pyssofortelid LIMIT 1) AS sofortel,
       NULL::text AS telefon, NULL::integer AS yedeksoforid, NULL::text AS yedeksoforadi,
       NULL::integer AS ehliyet, NULL::integer AS ruhsat, NULL::integer AS sicilkaydi,
       NULL::integer AS soforehliyet, NULL::integer AS trafik_sig, NULL::integer AS ferdikaza,
       NULL::integer AS yedesoforehliyet, NULL::integer AS soforsrc, NULL::integer AS soforpsikoteknik,
       NULL::integer AS yedeksoforsrc, NULL::integer AS yedeksoforpsikoteknik,
       NULL::integer AS yedeksicilkaydi, NULL::integer AS aracvize
FROM arac_kira_sozlesmeleri k
JOIN araclar a ON a.aracid = k.aracid
LEFT JOIN arac_alt_markalari m ON m.aracaltmarkaid = a.aracaltmarkaid
LEFT JOIN talep_arac_tipleri t ON t.taleparactipid = a.taleparactipid
LEFT JOIN pys_soforler p ON p.pyssoforid = k.pyssoforid;
