-- Tables and sequences of the ERP database, with the columns the code reads and writes.
-- Loaded by schema.sql; every relation lives in db1 (the period schema db12008 holds cari_har).

CREATE TABLE db1.alsat_birim_belge_yetkileri (
    aktif integer NOT NULL DEFAULT 1,
    alsatbirimid integer,
    belgetipid integer,
    deg integer NOT NULL DEFAULT 0,
    ekle integer NOT NULL DEFAULT 0,
    kullgrupid integer,
    oku integer NOT NULL DEFAULT 0,
    onay1 integer NOT NULL DEFAULT 0,
    onay2 integer NOT NULL DEFAULT 0,
    onay3 integer NOT NULL DEFAULT 0,
    onay4 integer NOT NULL DEFAULT 0,
    onaybeklemez integer NOT NULL DEFAULT 0,
    sil integer NOT NULL DEFAULT 0,
    userkodu text
);

CREATE TABLE db1.alsat_birimleri (
    alsatbirimid integer PRIMARY KEY
);

CREATE TABLE db1.arac_alt_markalari (
    aracaltmarkaadi text,
    aracaltmarkaid integer
);

CREATE TABLE db1.arac_cinsleri (
    araccinsadi text,
    araccinsid integer
);

CREATE TABLE db1.arac_gruplari (
    aktif integer DEFAULT 1,
    altbolgeid integer,
    aracgrupadi text,
    aracgrupid integer PRIMARY KEY,
    sorumluid integer,
    ustaracgrupid integer
);

CREATE TABLE db1.arac_kira_sozlesmeleri (
    aracid integer,
    arackirasozlesmeid integer,
    bitistarihi timestamp,
    fesihaciklama text,
    fesihtarihi timestamp,
    musterihesapkartkodu text,
    pyssoforid integer,
    sonlanmasekli text,
    sozlesmetipi text
);

-- The equipment assigned to a vehicle (fn_arac_ekipman_zimmet_duzenle keeps it).
CREATE TABLE db1.arac_ekipmanlari (
    aracid integer NOT NULL,
    ststokid integer NOT NULL,
    serino text,
    demirbasno text,
    ststokharid integer
);

CREATE TABLE db1.arac_list_kademe_deger (
    degerid integer,
    kademedegerid integer,
    kademeid integer,
    ustkademedegerid integer
);

CREATE TABLE db1.arac_markalari (
    aracmarkaadi text,
    aracmarkaid integer
);

CREATE TABLE db1.arac_zimmetleri (
    aciklama text,
    aktif integer,
    aracid integer,
    aracturid integer,
    araczimmetid integer,
    bitiszamani timestamp,
    personelid integer,
    silmezamani timestamp,
    teslimzamani timestamp,
    zimmettipi text,
    zimmetzamani timestamp
);

CREATE TABLE db1.arac_zimmetleri_log (
    aciklama text,
    aktif integer,
    aracid integer,
    aracturid integer,
    araczimmetid integer,
    araczimmetlogid integer,
    islemtipid integer,
    islemzamani timestamp,
    personelid integer,
    zimmettipi text,
    zimmetzamani timestamp
);

CREATE TABLE db1.araclar (
    alis_cekibelgeli text,
    alis_faturano text,
    alis_faturatarihi timestamp,
    alis_faturatutari numeric,
    alis_fizikitarih timestamp,
    alis_km numeric,
    alis_noterno text,
    alis_notertarihi timestamp,
    alis_noteryevmiye text,
    alis_piyasadegeri text,
    alis_plaka text,
    alis_satici text,
    alis_sirketici text,
    alis_tutari numeric,
    araccinsid integer,
    aracid integer,
    bolgeid integer,
    eskiaracid integer,
    gps_cihazid integer,
    gps_hatno text,
    karmerkezid integer,
    kiraliksirketcarikodu text,
    masrafmid integer,
    mulkiyet text,
    ozmaldurum text,
    plaka text,
    romorktakar text,
    satis_alici text,
    satis_faturano text,
    satis_faturatarihi timestamp,
    satis_faturatutari numeric,
    satis_noterno text,
    satis_notertarihi timestamp,
    satis_noteryevmiye text,
    satis_piyasadegeri text,
    satis_sirketici text,
    sirket integer
);

CREATE TABLE db1.banka_hesaplari (
    aciklama text,
    aktif integer,
    bankahesapid integer PRIMARY KEY,
    bankaid integer,
    bankasubeadi text,
    bankasubeid integer
);

CREATE TABLE db1.banka_subeleri (
    bankaid integer,
    bankasubeadi text,
    bankasubeid integer
);

CREATE TABLE db1.bankalar (
    bankaadi text,
    bankaid integer
);

CREATE TABLE db1.belge_tipleri (
    aktif integer DEFAULT 1,
    alacakmhhesaptanimid integer,
    belgetipadi text,
    belgetipid integer PRIMARY KEY,
    borcmhhesaptanimid integer,
    cariborcalacak integer NOT NULL DEFAULT 0,
    carigruplar text,
    cariharalacakhesaptipi integer,
    cariharbaslikhesapborcalacak text,
    cariharborchesaptipi integer,
    cariharkilitleme integer,
    demirbas integer NOT NULL DEFAULT 0,
    ekrantipi integer,
    ekrantipi2 integer,
    entegrasyon integer,
    etiket_belgeno text,
    etiket_belgetarihi text,
    evrakbaslik text,
    faturagoster integer NOT NULL DEFAULT 0,
    gidertipi integer,
    giriscikis integer NOT NULL DEFAULT 0,
    hesaptipi integer,
    hizmet integer NOT NULL DEFAULT 0,
    iade integer,
    iptal integer,
    iptalbelgetipid integer,
    iskonto integer,
    karmerkezi integer,
    kasayetkikontrol integer DEFAULT 0,
    kaynaktipi integer,
    masrafdetayhizmet integer NOT NULL DEFAULT 0,
    masrafdetaymal integer NOT NULL DEFAULT 0,
    masrafdetaytransit integer NOT NULL DEFAULT 0,
    modul integer,
    odemekontrol integer,
    onay1 integer NOT NULL DEFAULT 0,
    onay2 integer NOT NULL DEFAULT 0,
    onay3 integer NOT NULL DEFAULT 0,
    onay4 integer NOT NULL DEFAULT 0,
    siparisodeme integer,
    sirketbelgesi integer,
    stok integer NOT NULL DEFAULT 0,
    stokkodutekrarlamaz integer NOT NULL DEFAULT 0,
    telteriatipi integer,
    teslimalan integer,
    teslimeden integer,
    transit integer NOT NULL DEFAULT 0,
    zimmet integer
);

CREATE TABLE db1.bl_bildirim_alicilar (
    blbildirimaliciid serial PRIMARY KEY,
    blbildirimid integer,
    durum integer DEFAULT 10,
    eposta text,
    geribildirim integer DEFAULT 0
);

CREATE TABLE db1.bl_bildirim_detay (
    alttext text,
    blbildirimdetayid serial PRIMARY KEY,
    blbildirimid integer,
    icerik text,
    iceriktipi integer DEFAULT 1,
    konu text
);

CREATE TABLE db1.bl_bildirim_detay_dosya (
    blbildirimdetaydosyaid serial PRIMARY KEY,
    blbildirimdetayid integer,
    dosya text,
    embedded integer DEFAULT 0
);

CREATE TABLE db1.bl_bildirimler (
    blbildirimid serial PRIMARY KEY,
    bltanimid integer,
    bltipid integer DEFAULT 1,
    denemesay integer DEFAULT 0,
    durum integer DEFAULT 20,
    gonderen text,
    uyari text,
    kaynakid integer,
    kod integer,
    islemtipi text,
    acuserkodu text,
    aczaman timestamp DEFAULT now()
);

-- The recipients of a notification definition (fn_bl_yeni, fn_bl_kont_edi copy them).
CREATE TABLE db1.bl_tanim_alicilar (
    bltanimid integer NOT NULL,
    eposta text,
    geribildirim integer DEFAULT 0
);

CREATE TABLE db1.bl_tanimlari (
    bltanimid integer PRIMARY KEY,
    bltanimadi text,
    konu text,
    icerik text,
    iceriktipi integer DEFAULT 1
);

CREATE TABLE db1.cari_grup (
    carigrupid integer,
    grupadi text,
    ustcarigrupid integer
);

CREATE TABLE db1.cari_grup_ind (
    carigrupid integer,
    carikodu text
);

CREATE TABLE db12008.cari_har (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    alacak numeric,
    belgeno text,
    belgeseri text,
    belgetipid integer,
    borc numeric,
    borcalacak text,
    carigrupindid integer,
    cariharfisid integer,
    deguserkodu text,
    degzaman timestamp,
    donem text,
    dovizkuru numeric,
    durumid integer,
    evrakno text,
    harekozellikkullan text,
    harid integer PRIMARY KEY,
    hartipi integer,
    hesapid integer,
    islem text,
    islemid integer,
    kaynakharid integer,
    parabirimi text,
    pb2tutar numeric,
    pb3tutar numeric,
    pb4tutar numeric,
    pttrfogrenciid integer,
    satirno integer,
    sirket integer,
    ststokharbaslikid integer,
    tarih timestamp,
    tltutar numeric
);

CREATE TABLE db1.cari_har_fisi (
    acuserkodu text,
    aczaman timestamp,
    belgetipid integer,
    cariharfisid integer PRIMARY KEY,
    cikishesapid integer,
    deguserkodu text,
    degzaman timestamp,
    girishesapid integer,
    belgeseri text,
    belgeno text,
    tarih timestamp,
    giristutar numeric,
    girisdovizkuru numeric,
    girisparabirimi text,
    cikistutar numeric,
    cikisdovizkuru numeric,
    cikisparabirimi text,
    durumid integer,
    tltutar numeric,
    islemid integer,
    donem text,
    aciklama text,
    evrakno integer
);

CREATE TABLE db1.departmanlar (
    departmanadi text,
    departmanid integer
);

CREATE TABLE db1.depolar (
    depoadi text,
    depokodu text,
    katkistokkodu text,
    katkistokkodu2 text,
    masrafmid integer,
    sirket integer,
    sorumlupersid integer,
    sorumlupersid2 text,
    tur text,
    yakitstokkodu text
);

CREATE TABLE db1.dokuman_listesi (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    deguserkodu text,
    degzaman timestamp,
    dokumanadi text,
    dokumanlisteid serial PRIMARY KEY,
    dokumantipid integer,
    dokumantipleridetayid integer,
    dosyaadi text,
    dosyauzantisi text,
    masterid integer,
    onsecili integer NOT NULL DEFAULT 0,
    perspuantajizintaleplistid integer
);

CREATE TABLE db1.dokuman_tipleri (
    aciklama text,
    adi text,
    dizin text,
    dokumantipid integer PRIMARY KEY,
    kucukresim integer NOT NULL DEFAULT 0,
    yetkituru integer NOT NULL DEFAULT 0
);

CREATE TABLE db1.dokuman_tipleri_detay (
    adi text,
    dokumantipleridetayid integer,
    satistatasi text
);

CREATE TABLE dorlaria.dorlaria_hizmet_hesaplari (
    hiz_kod text,
    hizmetid integer,
    sirket integer
);

CREATE TABLE dorlaria.dorlaria_komutlari (
    acuserkodu text,
    aczaman timestamp,
    deguserkodu text,
    degzaman timestamp,
    durumkodid integer,
    komuttipid integer,
    komutuuid text,
    mikrokomutid integer,
    mikrouserid integer,
    oturumid integer,
    sonuc text,
    ststokharbaslikid integer
);

CREATE TABLE dorlaria.dorlaria_para_birimleri (
    birimkodu text,
    mikroid integer
);

CREATE TABLE dorlaria.dorlaria_params (
    deger text,
    parametre text,
    sirket integer
);

CREATE TABLE dorlaria.dorlaria_pers_aktarim (
    aktarmadurumu integer,
    masrafmid integer,
    sirket integer PRIMARY KEY,
    sonaktarmauserkodu text,
    sonaktarmatarih timestamp,
    hatalog text
);

CREATE TABLE db1.ehliyet_tipleri (
    ehliyettipadi text,
    ehliyettipid integer
);

CREATE TABLE db1.ft_eslestir (
    fteslestirbaslikid integer,
    siparisid integer,
    ststokharid integer
);

CREATE TABLE db1.ft_eslestir_baslik (
    durumid integer,
    fteslestirbaslikid integer,
    ststokharbaslikid integer
);

CREATE TABLE db1.guven_carigrup_kullgrup_yetki (
    carigrupid integer,
    kullgrupid integer
);

CREATE TABLE db1.guven_dokuman_yonetim_yetki (
    dokumantipleridetayid integer,
    kullgrupid integer,
    oku integer
);

CREATE TABLE db1.guven_form (
    action text,
    area text,
    controller text,
    defaracgrup integer NOT NULL DEFAULT 0,
    defgenel integer NOT NULL DEFAULT 0,
    defkendi integer NOT NULL DEFAULT 0,
    defmasrafmerkezi integer NOT NULL DEFAULT 0,
    defsirket integer NOT NULL DEFAULT 0,
    formadi text,
    guvenformid integer PRIMARY KEY,
    tip integer
);

CREATE TABLE db1.guven_kasalar_yetki (
    belgetipid integer,
    duzenle integer,
    ekle integer,
    kasaid integer,
    oku integer,
    onay1 integer,
    onay2 integer,
    onay3 integer,
    onay4 integer,
    sil integer,
    talepsizkayit integer,
    userkodu text
);

CREATE TABLE db1.guven_kont_depo_yetki (
    degsure integer,
    duzenle integer,
    ekle integer,
    kontcheckdigit integer,
    kontdepoid integer,
    oku integer,
    ontanimli integer,
    raporkilit integer,
    sil integer,
    talepgerial integer,
    taleponay integer,
    talepreddet integer,
    transfer integer,
    userkodu text
);

CREATE TABLE db1.guven_kull_grup_belge_yetki (
    belgetipid integer,
    duzenle integer,
    ekle integer,
    kullgrupid integer,
    oku integer,
    sil integer,
    talepsizkayit integer
);

CREATE TABLE db1.guven_kull_grup_form_yetki (
    aracgrup integer,
    genel integer,
    guvenformid integer,
    kendi integer,
    kullgrupid integer,
    masrafmerkezi integer,
    sirket integer
);

CREATE TABLE db1.guven_kull_grup_kar_mer_yetki (
    karmerkezid integer,
    kullgrupid integer,
    oku integer
);

CREATE TABLE db1.guven_kull_grup_ozel_yetki (
    guvenozelyetkikodu text,
    kullgrupid integer,
    yetki1 integer NOT NULL DEFAULT 0,
    yetki2 integer NOT NULL DEFAULT 0,
    yetki3 integer NOT NULL DEFAULT 0,
    yetki4 integer NOT NULL DEFAULT 0,
    yetki5 integer NOT NULL DEFAULT 0
);

CREATE TABLE db1.guven_kull_yakit_depo_yetki (
    depokodu text,
    duzenle integer,
    ekle integer,
    oku integer,
    sil integer,
    userkodu text
);

CREATE TABLE db1.guven_mus_tems_grp_yetki (
    kayitkullgrupid integer,
    kullgrupid integer,
    oku integer
);

CREATE TABLE db1.guven_ozel_yetki_kodlari (
    guvenozelyetkikodu text PRIMARY KEY,
    yetki1 integer NOT NULL DEFAULT 0,
    yetki2 integer NOT NULL DEFAULT 0,
    yetki3 integer NOT NULL DEFAULT 0,
    yetki4 integer NOT NULL DEFAULT 0,
    yetki5 integer NOT NULL DEFAULT 0
);

CREATE TABLE db1.guven_pers_banka_sirket_yetki (
    oku integer,
    sirketid integer,
    userkodu text
);

CREATE TABLE db1.guven_pers_belge_yetki (
    belgetipid integer,
    degsure integer,
    oku integer,
    userkodu text
);

CREATE TABLE db1.guven_pers_puantaj_yetki (
    degsure integer,
    ekle integer,
    haftakontrol text,
    oku integer,
    onay integer,
    perspuantajgrupid integer,
    userkodu text,
    guvenperspuantajyetkiid serial PRIMARY KEY,
    degsurekontrol integer
);

CREATE TABLE db1.guven_snr_grp_hsp_karti_yetki (
    acuserkodu text,
    aczaman timestamp,
    deguserkodu text,
    degzaman timestamp,
    guvensnrgrphspkartiyetkiid integer,
    hesapkartkodu text,
    kullgrupid integer,
    personeltasima text
);

CREATE TABLE db1.guven_sp_oper_sor_yetkileri (
    sorumluuserkodu text,
    yetkiuserkodu text
);

CREATE TABLE db1.guven_teknik_servis_atolye_yetki (
    duzenle integer,
    oku integer,
    persdepartmanbirimid integer,
    userkodu text
);

CREATE TABLE db1.hesap_kartlari (
    hesapkartadi text,
    hesapkartkodu integer PRIMARY KEY,
    karttipi integer,
    musterikodu text,
    vd text,
    vdno text
);

CREATE TABLE db1.hesap_kartlari_kar_merk_ind (
    hesapkartkodu text,
    karmerkezid integer
);

-- The fixtures assigned to an account card (fn_hesap_kartlari_zimmet_duzenle keeps it).
CREATE TABLE db1.hesap_kartlari_zimmetleri (
    hesapkartkodu integer NOT NULL,
    ststokid integer NOT NULL,
    serino text,
    demirbasno text,
    ststokharid integer
);

CREATE TABLE db1.hesaplar (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    bankahesapid integer,
    carikodu text,
    defhesap integer,
    deguserkodu text,
    degzaman timestamp,
    extid integer,
    extsira integer,
    hesapid integer PRIMARY KEY,
    hesapkartkodu integer,
    hesapkodu text,
    hesaptipid integer,
    kasaid integer,
    masrafmid integer,
    mhhesaptanimid integer,
    muhasebekodu text,
    parabirimi text,
    personelid integer,
    sirket integer
);

CREATE TABLE db1.hizmetler (
    aktif integer,
    birimid integer,
    hizmetadi text,
    hizmetid integer PRIMARY KEY,
    hizmetkodu text,
    hzmkasatipid integer,
    hzmkategoriid integer,
    kdvorani numeric,
    otvorani numeric
);

CREATE TABLE db1.hzm_kategoriler (
    hzmkategoriid integer,
    kategoriadi text,
    usthzmkategoriid integer
);

CREATE TABLE db1.isletme_gider_detaylari (
    aktif integer,
    ektutar numeric,
    isletmegiderdetayid integer,
    isletmegiderid integer,
    parabirimi text,
    tutar numeric
);

CREATE TABLE db1.isletme_giderleri (
    aciklama text,
    aktif integer,
    altbolgeid integer,
    bolgeid integer,
    isletmegideradi text,
    isletmegidercinsid integer,
    isletmegiderid integer,
    masrafmid integer,
    sirket integer
);

CREATE TABLE db1.isletme_odemeleri (
    aktif integer,
    donemkodu text,
    dovizkuru numeric,
    ektutar numeric,
    ektutartl text,
    isletmegiderdetayid integer,
    isletmeodemeid integer,
    odendi text,
    parabirimi text,
    tarih timestamp,
    tutar numeric,
    tutartl text
);

CREATE TABLE db1.kasalar (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    altbolgeid integer,
    deguserkodu text,
    degzaman timestamp,
    kasaadi text,
    kasaeldenodemekatsayi numeric NOT NULL DEFAULT 0,
    kasaeldenodemelimit numeric NOT NULL DEFAULT 0,
    kasaid integer PRIMARY KEY,
    kasatipi integer
);

CREATE TABLE db1.kon_acentalar (
    konacentaadi text,
    konacentaid integer
);

CREATE TABLE db1.kon_hatlar (
    konhatadi text,
    konhatid integer
);

CREATE TABLE db1.kon_kont_bicimleri (
    brandano integer,
    kontbicimadi text,
    kontbicimid integer,
    kontbicimkodu text
);

CREATE TABLE db1.kon_kont_boyutlari (
    cifttasinir integer,
    kontboyutadi text,
    kontboyutid integer
);

CREATE TABLE db1.kont_acenta_rapor_ind (
    kontacentaraporindid integer PRIMARY KEY,
    nakhizmettipid integer,
    raporsql text
);

-- When the EDI service sends an agent's report from a depot (fn_kont_edi_bl_islem): the time of
-- day and the notification definition the files are registered under.
CREATE TABLE db1.kont_acenta_rapor_saatleri (
    kontdepoid integer NOT NULL,
    konacentaid integer NOT NULL,
    kontacentaraporindid integer NOT NULL,
    bltanimid integer NOT NULL,
    saat time NOT NULL
);

CREATE TABLE db1.kont_acenta_raporlari (
    konacentaid integer,
    kontacentaraporindid integer
);

CREATE TABLE db1.kont_depolari (
    kontdepoadi text,
    kontdepoid integer PRIMARY KEY,
    degsure integer
);

CREATE TABLE db1.kont_durumlari (
    kontdurum text,
    kontdurumid integer
);

CREATE TABLE db1.kont_kantar_parametre (
    baudrate integer,
    birincitartikontrol integer,
    databit integer,
    fisyazdirmasayisi integer,
    ikincitartikontrol integer,
    islemtipi integer,
    kontdepoid integer,
    packetbyte integer,
    parity text,
    port text,
    stopbit text
);

CREATE TABLE db1.kont_konteyner (
    aciklama text,
    aktif integer DEFAULT 1,
    blokekonacentaid integer,
    blokeuserkodu text,
    blokezaman timestamp,
    karalisteuserkodu text,
    karalistezaman timestamp,
    konacentaid integer,
    konhatid integer,
    kontaktifdepoid integer,
    kontbicimid integer,
    kontboyutid integer,
    kontdara numeric,
    kontdurumid integer,
    konteynerid integer PRIMARY KEY,
    konteynerno text,
    kontmaxkilo numeric,
    kontpayload numeric,
    kontstokharaktifid integer,
    kontyukdurum integer,
    musterikartkodu integer
);

CREATE TABLE db1.kont_muhur_stok_har (
    konhatid integer,
    kontdepoid integer,
    muhurcikistarihi timestamp,
    muhurno text,
    kontmuhurstokharid serial PRIMARY KEY,
    kontstokharid integer,
    emanetstok integer,
    muhurislemtipi integer,
    muhurdurum integer
);

CREATE TABLE db1.kont_stok_har (
    aciklama text,
    aktifgirisid integer,
    aracikartkodu integer,
    bookingno text,
    dba numeric,
    dosyano text,
    edikontrol integer DEFAULT 0,
    ikincitarti numeric,
    kantardara numeric,
    kantarpayload numeric,
    kantaryukcinsi integer,
    konacentaid integer,
    konhatid integer,
    kontbicimid integer,
    kontboyutid integer,
    kontcikis integer DEFAULT 0,
    konteynerid integer,
    kontgiris integer DEFAULT 0,
    kontharsureckodid integer,
    kontmalcinsid integer,
    kontmuhursuz integer,
    kontstokharbaslikid integer,
    kontstokharid integer PRIMARY KEY,
    muhurno text,
    musterikartkodu integer,
    nakambalajsekilid integer,
    nakgemiid integer,
    nakhizmettipid integer,
    naklimanid integer,
    ptisetderecesi numeric,
    ptisetdurum integer,
    sevknakgemiid integer,
    sevknaklimanid integer,
    sevkuserkodu text,
    sevkzaman timestamp,
    stfbloktasno text,
    stffabrikapartino text,
    stfgemiseferno text,
    stfgozetim text,
    stfirsaliyeno text,
    stfmetrekare numeric,
    stfmusteripartino text,
    stfparcaadeti integer,
    stfpono text,
    stftoplamkg numeric,
    tamirbakimedioperasyontarihi timestamp,
    tamirbakimedikapanditarihi timestamp,
    deguserkodu text,
    degzaman timestamp,
    redaciklama text,
    emanetstok integer DEFAULT 0
);

CREATE TABLE db1.kont_stok_har_baslik (
    acuserkodu text,
    aktif integer DEFAULT 1,
    birincitarti numeric,
    devirkontrol integer DEFAULT 0,
    islemtarihi timestamp,
    kontdepoid integer,
    kontguzergahid integer,
    kontstokharbaslikid integer PRIMARY KEY,
    pyssoforid integer,
    soforid integer,
    stfpartino integer,
    aracid integer,
    pysaracplaka text,
    romorkaracid integer,
    pysromorkplaka text
);

-- The damaged areas of a repair movement and their prices (fn_kont_stok_har_tamir_bakim_hizmet_hesapla).
CREATE TABLE db1.kont_stok_har_tamir_bakim (
    kontstokhartamirbakimid serial PRIMARY KEY,
    kontstokharid integer NOT NULL,
    konttamirbakimhasarbolgeid integer NOT NULL,
    tutar numeric,
    kdv numeric,
    parabirimi text
);

CREATE TABLE db1.kull_grup (
    fwmusteritemsilcisi integer,
    kullgrupid integer PRIMARY KEY,
    musteritemsilcisi integer
);

CREATE TABLE db1.kull_grup_ind (
    kullgrupid integer,
    userkodu text
);

CREATE TABLE db1.kull_masrafm_yetki (
    masrafmid integer,
    userkodu text
);

CREATE TABLE db1.kullanicilar (
    userkodu text PRIMARY KEY,
    sifre text,
    adi text,
    soyadi text,
    aciklama text,
    personelid integer,
    aktif integer DEFAULT 1,
    userroleid integer DEFAULT 6,
    hesapkartkodu integer,
    mikrosifre text,
    mikrosube text,
    mikrouserkodu text
);

CREATE TABLE db1.log (
    id integer PRIMARY KEY,
    kod text,
    mesaj text,
    oturumid integer,
    zaman timestamp
);

CREATE TABLE db1.masraf_merkezleri (
    masrafmaciklama text,
    masrafmadi text,
    masrafmid integer
);

CREATE TABLE db1.mh_hesap_tanimlari (
    kisaadi text,
    mhhesaptanimadi text,
    mhhesaptanimid integer PRIMARY KEY,
    oran numeric,
    tip integer
);

CREATE TABLE db1.nak_ambalaj_sekilleri (
    nakambalajsekiladi text,
    nakambalajsekilid integer
);

CREATE TABLE db1.nak_gemiler (
    nakgemiadi text,
    nakgemiid integer
);

CREATE TABLE db1.nak_hizmet_tipleri (
    nakhizmettipadi text,
    nakhizmettipid integer
);

CREATE TABLE db1.nak_limanlar (
    naklimanadi text,
    naklimanid integer
);

CREATE TABLE db1.oturum_log (
    oturumid serial PRIMARY KEY,
    userkodu text NOT NULL,
    clienthost text,
    girizaman timestamp DEFAULT now()
);

CREATE TABLE db1.para_birimleri (
    birimadi text,
    birimkodu text
);

CREATE TABLE db1.parametreler (
    deger text,
    parametre text PRIMARY KEY,
    tip text
);

CREATE TABLE db1.pers_adresleri (
    acuserkodu text,
    aczaman timestamp,
    adres text,
    adrestipid integer,
    deguserkodu text,
    degzaman timestamp,
    ilce_semt text,
    koy_mahalle text,
    persadresid integer PRIMARY KEY,
    personelid integer,
    postakodu text
);

CREATE TABLE db1.pers_banka_hesaplari (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    bankasubeid integer,
    deguserkodu text,
    degzaman timestamp,
    extid integer,
    iban text,
    maashesabi text,
    persbankahesapid integer PRIMARY KEY,
    personelid integer
);

CREATE TABLE db1.pers_cari_har (
    aciklama text,
    acuserkodu text,
    aczaman timestamp DEFAULT now(),
    aktif integer,
    alacak numeric,
    basimsayisi integer DEFAULT 0,
    belgeserino text,
    belgetipid integer,
    bolgeid integer,
    borc numeric,
    borcdokumtarihi timestamp,
    bordrodokumtarihi timestamp,
    deguserkodu text,
    degzaman timestamp,
    departmanid integer,
    donem text,
    dovizkuru numeric,
    ekrantipi integer,
    eldenodemekasaid integer,
    evrakno text,
    hesapkesim integer,
    islemtarihi timestamp,
    masrafmid integer,
    odeme integer DEFAULT 0,
    odemezaman timestamp,
    parabirimi text,
    pb2tutar numeric,
    perscariharid integer PRIMARY KEY,
    personelid integer,
    sirket integer,
    taksitid integer,
    teslimalanpersid integer,
    teslimedenpersid integer,
    tltutar numeric,
    trafikcezaid integer
);

CREATE TABLE db1.pers_cari_har_odeme_talep (
    perscariharodemetalepid serial PRIMARY KEY,
    personelid integer NOT NULL,
    belgetipid integer,
    tutar numeric NOT NULL,
    durum integer NOT NULL DEFAULT 10,
    aciklama text,
    surecaciklama text,
    perscariharid integer,
    acuserkodu text,
    aczaman timestamp DEFAULT now(),
    deguserkodu text,
    degzaman timestamp
);

CREATE TABLE db1.pers_demirbaslari (
    id integer,
    personelid integer,
    ststokid integer,
    serino text,
    demirbasno text,
    ststokharid integer
);

CREATE TABLE db1.pers_departman_birimleri (
    aktif integer DEFAULT 1,
    departmanbirimadi text,
    departmanid integer,
    persdepartmanbirimid integer PRIMARY KEY,
    personelid integer,
    ustdepartmanbirimid integer
);

CREATE TABLE db1.pers_ehliyet (
    acuserkodu text,
    aczaman timestamp,
    belgetarihi timestamp,
    deguserkodu text,
    degzaman timestamp,
    ehliyettipid integer,
    persehliyetid integer PRIMARY KEY,
    personelid integer,
    verilistarihi timestamp
);

CREATE TABLE db1.pers_gorevleri (
    persgorevid integer PRIMARY KEY,
    perssifatid integer,
    persgorevadi text
);

CREATE TABLE db1.pers_hakedis (
    acuserkodu text,
    aczaman timestamp,
    ay integer,
    brutmaas numeric,
    brutucret numeric,
    damgavergisi numeric,
    deguserkodu text,
    degzaman timestamp,
    extid integer,
    gelirvergisi numeric,
    genelekmaliyet numeric,
    hesapkesimuserkodu text,
    iscisgkkesintiprim numeric,
    issizliksigortaiscipayi numeric,
    issizliksigortaisverenpayi numeric,
    isverenmalimesuliyet numeric,
    oncekiaydandevir numeric,
    pershakedisid integer PRIMARY KEY,
    personelid integer,
    sgkisverenpayi numeric,
    yil integer,
    hesapkesimtarihi timestamp,
    hesapkesimturu integer,
    hesapkesimdurum integer,
    hesapkesimhatalog text
);

CREATE TABLE db1.pers_hakedis_ucret_hesap_pusulasi (
    acuserkodu text,
    aczaman timestamp,
    ay integer,
    brutucret numeric,
    deguserkodu text,
    degzaman timestamp,
    doviz text,
    ekkazancgeneltatilsaat text,
    ekkazancgeneltatiltutar numeric,
    ekkazanchaftaicimesaisaat text,
    ekkazanchaftaicimesaitutar numeric,
    ekkazanctatilmesaisaat text,
    ekkazanctatilmesaitutar numeric,
    ekkazanctoplamsaat text,
    ekkazanctoplamtutar numeric,
    extid integer,
    gorevi text,
    kazancgeneltatilgun text,
    kazancgeneltatilsaat text,
    kazancgeneltatiltutar numeric,
    kazancgeneltoplamsaat text,
    kazancgeneltoplamtutar numeric,
    kazanchaftatatiligun text,
    kazanchaftatatilisaat text,
    kazanchaftatatilitutar numeric,
    kazancmazeretiznigun text,
    kazancmazeretiznisaat text,
    kazancmazeretiznitutar numeric,
    kazancnormalgun text,
    kazancnormalsaat text,
    kazancnormaltutar numeric,
    kazancraporgun text,
    kazancraporsaat text,
    kazancraportutar numeric,
    kazanctoplamgun text,
    kazanctoplamsaat text,
    kazanctoplamtutar numeric,
    kazancucretliizingun text,
    kazancucretliizinsaat text,
    kazancucretliizintutar numeric,
    netodenecek text,
    ozelkesintiavans text,
    ozelkesintiborctaksidi text,
    ozelkesintigeneltoplam text,
    ozelkesintiicrataksidi text,
    ozelkesintiizinavans text,
    ozelkesintitersbakiye numeric,
    pershakedisucrethesappusulaid integer PRIMARY KEY,
    personelid integer,
    sosyalyardimgeneltoplam text,
    sosyalyardimihbartaz text,
    sosyalyardimizin text,
    toplamkesinti text,
    toplamkesintiagioncesi text,
    ucrettipi text,
    yasalkesintiagi text,
    yasalkesintidevrgvmatrah text,
    yasalkesintidevrsgkmatrah text,
    yasalkesintidv text,
    yasalkesintidvmatrah text,
    yasalkesintigeneltoplam text,
    yasalkesintigocmenind text,
    yasalkesintigv text,
    yasalkesintigvagioncesi text,
    yasalkesintigvmatrah text,
    yasalkesintigvmuafind text,
    yasalkesintiissizliksig text,
    yasalkesintinetagioncesi text,
    yasalkesintisakatind text,
    yasalkesintisgkgunu text,
    yasalkesintisgkmatrah text,
    yasalkesintisgkmuafind text,
    yasalkesintisgkprim numeric,
    yasalkesintitopagioncesi text,
    yasalkesintitopgvmatrah text,
    yasalkesintitopind text,
    yil integer,
    yuvarlamafarki text
);

CREATE TABLE db1.pers_masraf_merkezleri (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    masrafmid integer,
    oran numeric,
    persmasrafmid integer PRIMARY KEY,
    personelid integer
);

CREATE TABLE db1.pers_meslek_tanimlari (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    deguserkodu text,
    degzaman timestamp,
    persmeslekadi text,
    persmeslekkodu text,
    persmeslektanimid integer PRIMARY KEY
);

CREATE TABLE db1.pers_puantaj (
    acuserkodu text,
    aczaman timestamp,
    ay integer,
    bayrammesaisi numeric DEFAULT 0,
    ekstramesai numeric DEFAULT 0,
    ekstramesai2 numeric DEFAULT 0,
    haftaicifazlamesai numeric DEFAULT 0,
    haftasonumesaisi numeric DEFAULT 0,
    mazeretizni numeric DEFAULT 0,
    mazeretsizgelmemek numeric DEFAULT 0,
    personelid integer,
    perspuantajid integer PRIMARY KEY,
    rapor numeric DEFAULT 0,
    toplamgun numeric,
    ucretsizizin numeric DEFAULT 0,
    yil integer,
    yillikizin numeric DEFAULT 0,
    UNIQUE (personelid, yil, ay)
);

CREATE TABLE db1.pers_puantaj_detay (
    personelid integer,
    perspuantajkodid integer,
    perspuantajtarihi date,
    perspuantajdetayid serial PRIMARY KEY,
    mesai numeric DEFAULT 0,
    perspuantajgrupid integer,
    persgorevid integer,
    acuserkodu text,
    aczaman timestamp DEFAULT now(),
    deguserkodu text,
    degzaman timestamp,
    UNIQUE (personelid, perspuantajtarihi)
);

CREATE TABLE db1.pers_puantaj_gruplari (
    aktif integer,
    ayicimesaikontrol integer,
    ayliksabitprimgunlimit integer,
    ayliksabitprimmazeret integer,
    gunlimit integer,
    perspuantajgrupid integer PRIMARY KEY
);

CREATE TABLE db1.pers_puantaj_kodlari (
    mesaidurum integer DEFAULT 0,
    perspuantajkodid integer PRIMARY KEY,
    puantajkodu text,
    toplamcalismagunu integer DEFAULT 0,
    haftatatilikontrol integer DEFAULT 0,
    resmitatilkontrol integer DEFAULT 0,
    yarimguncalismakontrol integer DEFAULT 0
);

CREATE TABLE db1.pers_puantaj_onay (
    perspuantajgrupid integer,
    perspuantajtarihi date,
    acuserkodu text,
    aczaman timestamp DEFAULT now(),
    PRIMARY KEY (perspuantajgrupid, perspuantajtarihi)
);

CREATE TABLE db1.pers_puantaj_izin_talep_list (
    perspuantajizintaleplistid serial PRIMARY KEY,
    personelid integer NOT NULL,
    izintipi integer,
    izinbaslangictarihi timestamp,
    isebaslamatarihi timestamp,
    izingun integer,
    durum integer NOT NULL DEFAULT 10,
    aciklama text,
    acuserkodu text,
    aczaman timestamp DEFAULT now(),
    deguserkodu text,
    degzaman timestamp
);

CREATE TABLE db1.pers_telefonlari (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    deguserkodu text,
    degzaman timestamp,
    mikroknt text,
    personelid integer,
    perstelid integer PRIMARY KEY,
    telno text,
    teltipid integer
);

CREATE TABLE db1.pers_yakinlari (
    acuserkodu text,
    aczaman timestamp,
    adi text,
    agi text,
    cinsiyet text,
    deguserkodu text,
    degzaman timestamp,
    dogumtarihi timestamp,
    dogumyeri text,
    evliliktarihi timestamp,
    extid integer,
    ilksoyadi text,
    okuyor text,
    personelid integer,
    persyakinid integer PRIMARY KEY,
    sakatlik text,
    soyadi text,
    tckimlikno text,
    ucretli text,
    yakinlik text
);

CREATE TABLE db1.personel (
    acuserkodu text,
    aczaman timestamp,
    adi text,
    adlisicilkaydi text,
    agiodenmiyor integer,
    aktif integer,
    anaadi text,
    ayliksabitprim numeric,
    babaadi text,
    bedenirahatsizlik text,
    bolgeid integer,
    cinsiyet text,
    cocuksayisi text,
    departmanid integer,
    dini text,
    dogumtarihi timestamp,
    dogumyeri text,
    ehl_belgeno text,
    ehl_belgeserino text,
    ehl_chipvar text,
    ehl_organb_bobrek text,
    ehl_organb_goz text,
    ehl_organb_kalp text,
    ehl_organb_karaciger text,
    ehl_organb_pankreas text,
    ehl_organb_tumu text,
    ehl_tipi text,
    ehl_verildigiilce text,
    ehl_verildigisehir text,
    eldenodemekasaid integer,
    emeklimesaiodeniyor text,
    eskihukumlu text,
    fazlamesaiatap text,
    fazlamesaimikro text,
    genelekmaliyet1 numeric,
    gozalti text,
    irsaliyeucretiodeniyor text,
    isegiristarihi timestamp,
    istencikisaciklama text,
    istencikistarihi timestamp,
    isyerindebariniyor text,
    kangrubu text,
    kidemtarihi timestamp,
    maashaczi text,
    maashesaptipi text,
    masrafmid integer,
    mazotprimiodeniyor text,
    mecburihizmet text,
    medenidurum text,
    mesaiodeniyor integer,
    netmaas numeric,
    netmaasbirimkodu text,
    nufusailesirano text,
    nufusciltno text,
    nufusilce text,
    nufusili text,
    nufuskayitno text,
    nufusmahallekoy text,
    nufusserino text,
    nufussirano text,
    nufusuyruk text,
    nufusverildigiyer text,
    nufusverilisnedeni text,
    nufusverilistarihi timestamp,
    oncekisoyadi text,
    ozurlu text,
    ozurluaciklama text,
    perscikissebepid integer,
    persgorevid integer,
    persmeslektanimid integer,
    personelid integer PRIMARY KEY,
    perspuantajgrupid integer,
    primodeniyor text,
    resmibrutmaas numeric,
    resminetmaas numeric,
    seferprimi numeric,
    seferprimiodeniyor integer,
    seyahatengeli text,
    sgkemeklicalismagunu text,
    sgksubeid integer,
    sigortagrubu text,
    sigortasicilno text,
    sirket integer,
    sirketmuhasebekodu text,
    soyadi text,
    tckimlikno text,
    terormagduru text,
    tip integer,
    vergisicilno text,
    yemekucretigunluk numeric,
    yolucretigunluk numeric,
    egitimdurumu text
);

CREATE TABLE db1.pt_arac_hatlari (
    aktif integer,
    aracid integer,
    musterihesapkartkodu text,
    ptarachatid integer
);

CREATE TABLE db1.pt_arac_kira_sozlesmeleri (
    aciklama text,
    arackirasozlesmeid integer,
    iptalkodu text,
    musterihesapkartkodu text,
    nakhizmettipid integer,
    parabirimi text,
    ptarackirasozlesmeid integer,
    pthatid integer,
    ucret numeric
);

CREATE TABLE db1.pt_hatlar (
    pthatadi text,
    pthatid integer
);

CREATE TABLE db1.pt_servis_operasyon (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aracid integer,
    arackarmerkezid integer,
    aracmulkiyet text,
    birimfiyatgider text,
    borcted_dovizkuru numeric,
    borcted_hesapkartkodu text,
    borcted_parabirimi text,
    borcted_ucret numeric,
    borcted_ucrettl text,
    deguserkodu text,
    degzaman timestamp,
    dovizkurugider text,
    hesapsekligider text,
    kapionayuserkodu text,
    mesafe numeric,
    miktargider text,
    nakhizmettipid integer,
    nhversion text,
    parabirimigider text,
    ptarackirasozlesmeid integer,
    ptdurumkodid integer,
    ptsefersaattanimid integer,
    ptservisid integer,
    ptservisoperasyonid integer,
    pyssoforid integer,
    sabitfiyatgider text,
    soforpersonelid integer,
    taleparactipid integer,
    tedarikcifaturaid integer,
    tedarikcihesapkartkodu text,
    ucretgider text,
    ucrettlgider text,
    yon integer
);

CREATE TABLE db1.pt_servisler (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    aracid integer,
    arackarmerkezid integer,
    aracmulkiyet text,
    birimfiyat numeric,
    birimfiyat2 text,
    birimfiyatgider text,
    borcted_dovizkuru numeric,
    borcted_hesapkartkodu text,
    borcted_parabirimi text,
    borcted_ucret numeric,
    borcted_ucrettl text,
    deguserkodu text,
    degzaman timestamp,
    dovizkuru numeric,
    dovizkuru2 text,
    dovizkurugider text,
    faturaid integer,
    formtipi text,
    hesapsekli text,
    hesapsekli2 text,
    hesapsekligider text,
    karbolgeid integer,
    karmerkezid integer,
    mesafe numeric,
    musterigrupsorumlukodu text,
    musterikartkodu text,
    nakhizmettipid integer,
    nhversion text,
    parabirimi text,
    parabirimi2 text,
    parabirimigider text,
    ptarackirasozlesmeid integer,
    ptdurumkodid integer,
    pthatid integer,
    ptpuantajtipid integer,
    ptsefersaattanimid integer,
    ptsefersaattanimid2 text,
    ptservisid integer,
    pttasimaturid integer,
    pttrfmusterihatfiyatid integer,
    pttrfmusterihatfiyatid2 text,
    pyssoforid integer,
    sabitfiyat numeric,
    sabitfiyat2 text,
    sabitfiyatgider text,
    serviszamani timestamp,
    siparismusterigrupid integer,
    soforpersonelid integer,
    taleparactipid integer,
    taleparactipid2 text,
    talepsayi text,
    tedarikcifaturaid integer,
    tedarikcihesapkartkodu text,
    topucrettl text,
    ucret numeric,
    ucret2 text,
    ucretgider text,
    ucrettl text,
    ucrettl2 text,
    ucrettlgider text,
    yon integer,
    yon2 text
);

CREATE TABLE db1.pt_trf_musteri_hat_fiyatlari (
    birimfiyat numeric,
    fiyat numeric,
    iptalkodu text,
    odenecekfiyat numeric,
    odenecekparabirimi text,
    parabirimi text,
    pttrfmusterihatfiyatid integer,
    pttrfmusterihatid integer,
    taleparactipid integer
);

CREATE TABLE db1.pt_trf_musteri_hatlari (
    iptalkodu text,
    maxmesafe numeric,
    mesafe numeric,
    minmesafe numeric,
    nakhizmettipid integer,
    pthatid integer,
    ptpuantajtipid integer,
    pttrfmusterihatid integer,
    pttrfmusteriid integer,
    yas text
);

CREATE TABLE db1.pt_trf_musteriler (
    iptalkodu text,
    musterikartkodu text,
    pttrfmusteriid integer
);

CREATE TABLE db1.pys_araclar (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    aktifkm numeric,
    alindigikm numeric,
    altbolgeid integer,
    aracaltmarkaid integer,
    araccinsid integer,
    arackullsekilid integer,
    aracmarkaid integer,
    aractipid integer,
    aracturid integer,
    ayaktayolcusayisi text,
    bolgeid integer,
    boy text,
    brandakarkas text,
    deguserkodu text,
    degzaman timestamp,
    dingilaraligi text,
    dingilsayisi text,
    dingilsekli text,
    en text,
    euroemisyonnormid integer,
    gps_cihazid integer,
    gps_hatno text,
    icyukseklik text,
    jant text,
    kantaragirligi text,
    kapakyuksekligi text,
    kasaturid integer,
    kataragirligi text,
    kiralayan text,
    konteynerkilitsayisi text,
    maxagirlik text,
    maxagirlikromorklu text,
    model text,
    motorgucu text,
    motorno text,
    muhasebekodu text,
    netagirlik text,
    nufusharfseri text,
    plaka text,
    pysaracdurumkodu text,
    pysaracid integer,
    pyscarihesapkodu text,
    pysromorkaracid integer,
    pyssoforid integer,
    renk text,
    romorktakar text,
    ruhsat_digerbilgiler text,
    ruhsat_ipotek text,
    ruhsat_kullsekli text,
    ruhsat_serino text,
    ruhsat_tescilsno text,
    ruhsat_tesciltarihi timestamp,
    ruhsat_verildigiyer text,
    sasino text,
    seferberlikemri text,
    silindirhacmi text,
    sirketmuhasebekodu text,
    takograftipi text,
    tasitbelgegecerliliktarihi timestamp,
    tasitbelgeid integer,
    trafigecikistarihi timestamp,
    yakittankhacmi text,
    yakitturid integer,
    yolcusayisi text,
    yukseklik text
);

CREATE TABLE db1.pys_sofor_telefonlari (
    pyssoforid integer,
    pyssofortelid integer,
    telno text,
    teltipid integer,
    acuserkodu text,
    aczaman timestamp,
    deguserkodu text,
    degzaman timestamp
);

CREATE TABLE db1.pys_soforler (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    adi text,
    aktif integer,
    anaadi text,
    askerlikaciklama text,
    askerlikdurumu text,
    babaadi text,
    bankahesapno text,
    bankaiban text,
    bankaid integer,
    bankasubesi text,
    cinsiyet text,
    cocuksayisi text,
    deguserkodu text,
    degzaman timestamp,
    dini text,
    dogumtarihi timestamp,
    dogumyeri text,
    egitimdurumu text,
    ehl_belgeno text,
    ehl_belgeserino text,
    ehl_chipvar text,
    ehl_duzenleyen text,
    ehl_organb_bobrek text,
    ehl_organb_goz text,
    ehl_organb_kalp text,
    ehl_organb_karaciger text,
    ehl_organb_pankreas text,
    ehl_organb_tumu text,
    ehl_verildigiilce text,
    ehl_verildigisehirid integer,
    eposta text,
    irsaliyeucretiodeniyor text,
    kangrubu text,
    kullandigiaracid integer,
    mazotprimiodeniyor text,
    medenidurum text,
    nufusailesirano text,
    nufusciltno text,
    nufusharfseri text,
    nufusilce text,
    nufusili text,
    nufuskayitno text,
    nufusmahallekoy text,
    nufusserino text,
    nufussirano text,
    nufusuyruk text,
    nufusverildigiyer text,
    nufusverilisnedeni text,
    nufusverilistarihi timestamp,
    oncekisoyadi text,
    psikoteknikdegtarihi timestamp,
    pyssofordurumkodu text,
    pyssoforid integer,
    sigortasicilno text,
    sirkettecalisanakraba text,
    soyadi text,
    tckimlikno text,
    tip integer,
    vergisicilno text,
    webilceid integer
);

CREATE TABLE db1.rapor_kull_grup_yetki (
    kullgrupid integer,
    raporkodu text,
    yetki integer
);

CREATE TABLE db1.raporlar (
    defyetki integer NOT NULL DEFAULT 0,
    raporkodu text PRIMARY KEY
);

CREATE TABLE db1.resmi_tatil_gunleri (
    tatilsure numeric,
    tatiltarihi timestamp PRIMARY KEY
);

CREATE TABLE db1.sayaclar (
    anahtar text PRIMARY KEY,
    sayac integer NOT NULL DEFAULT 0
);

CREATE TABLE db1.sgk_subeleri (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    deguserkodu text,
    degzaman timestamp,
    extid integer,
    sgkfirmaunvani text,
    sgkisyeriadresi text,
    sgksicilno text,
    sgksubeadi text,
    sgksubeid integer PRIMARY KEY,
    sirket integer
);

CREATE TABLE db1.siparis (
    durumid integer,
    faturano text,
    faturaserino text,
    faturatarihi timestamp,
    log_trg text,
    nhversion text,
    siparisid integer
);

CREATE TABLE db1.siparis_kont_mal_cinsleri (
    adi text,
    kontmalcinsid integer
);

CREATE TABLE db1.sirketler (
    mikrosube text,
    sirket integer,
    sirketadi text
);

CREATE TABLE db1.st_bagli_stoklar (
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    asilserino text,
    asilststokid integer,
    deguserkodu text,
    degzaman timestamp,
    serino text,
    stbaglistokid integer,
    ststokid integer
);

CREATE TABLE db1.st_demirbas_kural_tipleri (
    defarackural integer,
    defhesapkartikural integer,
    defisletmekural integer,
    defpersonelkural integer,
    stdemirbaskuraltipid integer
);

CREATE TABLE db1.st_demirbas_kurallari (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aktif integer,
    arackural integer,
    aracmulkiyet text,
    aracogssinifi text,
    aracturid integer,
    belgesirketkural integer,
    deguserkodu text,
    degzaman timestamp,
    hesapkartikural integer,
    isletmekural integer,
    mesaj text,
    personelkural integer,
    sirketkural integer,
    stdemirbaskuralid integer,
    stdemirbaskuraltipid integer,
    ststokid integer,
    teltarifeid integer
);

CREATE TABLE db1.st_depo_adresleri (
    stdepoadresadi text,
    stdepoadresid integer,
    stdepoid integer
);

CREATE TABLE db1.st_depolar (
    eksicalisir integer,
    giriscikiseslestir integer,
    stdepoadi text,
    stdepoid integer PRIMARY KEY
);

CREATE TABLE db1.st_kategoriler (
    kategoriadi text,
    stkategoriid integer,
    ustkategoriid integer
);

CREATE TABLE db1.st_serino_kayit (
    aracid integer,
    aracmulkiyet text,
    aracturid integer,
    aylikodeme numeric,
    bankahesapno text,
    bankaid integer,
    bankasubeid integer,
    iban text,
    ogssinifi text,
    pc_domain text,
    pc_ip text,
    pc_name text,
    pc_user text,
    personelid integer,
    serino text,
    sirket integer,
    ststokid integer,
    teltarifeid integer
);

CREATE TABLE db1.st_serino_kayit_kural_tanimlari (
    araccinsi integer,
    arackural integer,
    aracmulkiyet integer,
    aracogssinifi integer,
    aracturu integer,
    banka integer,
    bankahesapbilgi integer,
    belgesirketkural integer,
    garantibilgi integer,
    garantibitis integer,
    hesapkartikural integer,
    isletmekural integer,
    odemehesap integer,
    odemetutar numeric,
    pcnetwork integer,
    personelkural integer,
    sirketkural integer,
    stserinokayitkuraltanimid integer,
    teltarife integer
);

CREATE TABLE db1.st_serino_kayit_kurallari (
    stserinokayitkuraltanimid integer,
    ststokid integer
);

CREATE TABLE db1.st_stok_har (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aracid integer,
    aratoplam numeric,
    aratoplambaslik numeric,
    aratoplambasliktl numeric,
    aratoplamtl numeric,
    bagliaracid integer,
    birimfiyat numeric,
    birimid integer,
    cikismiktar numeric,
    cikisstdepoadresid integer,
    cikisstdepoid integer,
    deguserkodu text,
    degzaman timestamp,
    demirbasno text,
    donem text,
    dovizkuru numeric,
    extid integer,
    gidertipi integer,
    girismiktar numeric,
    girisstdepoadresid integer,
    girisstdepoid integer,
    girisststokharid integer,
    hesapkartkodugider integer,
    hizmetid integer,
    iptalststokharid integer,
    isk_orani numeric,
    isk_suzbirimfiyat numeric,
    isk_tutari numeric,
    isletmegiderid integer,
    kalan numeric,
    karmerkezid integer,
    kdv numeric,
    kdvbaslik numeric,
    kdvmhhesaptanimid integer,
    kdvorani numeric,
    kdvtl numeric,
    kontstokhartamirbakimid integer,
    masrafbolgeid integer,
    masrafmid integer,
    otv numeric,
    otvbaslik numeric,
    otvmhhesaptanimid integer,
    otvorani numeric,
    otvtl numeric,
    parabirimi text,
    parcalikullanim integer,
    personelid integer,
    satirno integer NOT NULL,
    satirtipi integer NOT NULL,
    serino text,
    sirket integer,
    stasiparisid integer,
    stdepoadresid integer,
    ststokharbaslikid integer,
    ststokharid integer PRIMARY KEY,
    ststokid integer,
    tevkifat numeric,
    tevkifatbaslik numeric,
    tevkifatmhhesaptanimid integer,
    tevkifattl numeric,
    tsservisid integer,
    tutar numeric,
    tutarbaslik numeric,
    tutarpb2 numeric,
    tutartl numeric,
    urunserino text,
    urunststokid integer,
    yatirim integer NOT NULL DEFAULT 0,
    zimmet integer NOT NULL DEFAULT 0,
    aracmasrafmid integer
);

CREATE TABLE db1.st_stok_har_baslik (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    adres text,
    adresid integer,
    alsatbirimid integer,
    belgeno bigint,
    belgeseri text,
    belgetarihi timestamp,
    belgetipid integer NOT NULL,
    carigrupindid integer,
    cikis integer,
    deguserkodu text,
    degzaman timestamp,
    donem text,
    dovizkuru numeric,
    ebelgeno text,
    ekrantipi integer,
    evrakno integer,
    extdurumid integer,
    extid integer,
    faturagirisno integer,
    faturagirisseri text,
    faturano bigint,
    faturaseri text,
    faturatarihi timestamp,
    giris integer,
    hesapid integer,
    hesapkartkodu integer,
    iptalststokharbaslikid integer,
    islemzamani timestamp NOT NULL,
    karmerkezid integer,
    kaynaktipid integer,
    masrafmid integer,
    modulid integer,
    odemedurumid integer,
    onay1userkodu text,
    onay1zaman timestamp,
    onay2userkodu text,
    onay2zaman timestamp,
    onay3userkodu text,
    onay3zaman timestamp,
    onay4userkodu text,
    onay4zaman timestamp,
    parabirimi text,
    sirket integer,
    stasiparisbaslikid integer,
    ststokharbaslikid integer PRIMARY KEY,
    sttevkifattanimid integer,
    teslimalanpersid integer,
    teslimedenpersid integer,
    tevkifatmhhesaptanimid integer,
    toparatoplam numeric,
    toparatoplamtl numeric,
    topkdv numeric,
    topkdvtl numeric,
    topotv numeric,
    topotvtl numeric,
    toptevkifat numeric,
    toptevkifattl numeric,
    toptutar numeric,
    toptutartl numeric,
    vadetarihi timestamp,
    cikisstdepoid integer,
    ebelgecinsi integer
);

CREATE TABLE db1.st_stok_ozellikleri (
    acuserkodu text,
    aczaman timestamp,
    deger text,
    deguserkodu text,
    degzaman timestamp,
    ststokid integer,
    ststokozellikid integer,
    tanim text,
    tip integer
);

CREATE TABLE db1.st_stoklar (
    baglistok integer,
    birimid integer,
    defdepoadres text,
    girisbirimfiyat numeric,
    girisparabirimi text,
    kdvorani numeric,
    muhasebekodu text,
    otvorani numeric,
    parcalikullanim integer,
    serinotakip integer,
    stokadi text,
    stokkodu text,
    ststokid integer PRIMARY KEY,
    zimmetlerkenbirimfiyathesapla integer
);

-- The parts mounted in an assembled product (fn_st_urun_montaj_zimmet_duzenle keeps it).
CREATE TABLE db1.st_urun_montajlari (
    urunststokid integer NOT NULL,
    urunserino text NOT NULL,
    ststokid integer NOT NULL,
    serino text,
    demirbasno text,
    ststokharid integer
);

CREATE TABLE db1.st_teklif_detay (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aracid integer,
    birimfiyat numeric,
    deguserkodu text,
    degzaman timestamp,
    dovizkuru numeric,
    gidertipi text,
    hesapkartkodugider text,
    hizmetid integer,
    isletmegiderid integer,
    miktar numeric,
    parabirimi text,
    personelid integer,
    satirno text,
    satirtipi text,
    serino text,
    ststokid integer,
    stteklifdetayid integer,
    stteklifid integer,
    tutar numeric,
    tutartl text
);

CREATE TABLE db1.st_teklif_stok_ozellikleri (
    acuserkodu text,
    aczman text,
    defdeger text,
    deger text,
    deguserkodu text,
    degzaman timestamp,
    ststokid integer,
    ststokozellikid integer,
    stteklifdetayid integer,
    stteklifstokozellikid integer,
    tanim text,
    tip integer,
    tipadi text
);

CREATE TABLE db1.st_teklifler (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    basltarihi timestamp,
    bitistarihi timestamp,
    deguserkodu text,
    degzaman timestamp,
    durumid integer,
    iptaltarihi timestamp,
    stteklifid integer,
    tedarikcihesapkartkodu text,
    vade text
);

CREATE TABLE db1.sta_siparis (
    stasiparisbaslikid integer,
    statalepid integer
);

CREATE TABLE db1.sta_siparis_baslik (
    durumid integer,
    stasiparisbaslikid integer
);

CREATE TABLE db1.sta_talep (
    durumid integer,
    statalepid integer
);

CREATE TABLE db1.stoklar (
    stokadi text,
    stokkodu text
);

CREATE TABLE db1.sureli_belge_tipleri (
    satistatasi text,
    surelibelgetipid integer
);

CREATE TABLE db1.sureli_belgeler (
    aracid integer,
    surelibelgetipid integer
);

CREATE TABLE db1.talep_arac_tipleri (
    adi text,
    taleparactipid integer
);

CREATE TABLE db1.tel_tipleri (
    ceptel integer,
    teltipid integer
);

CREATE TABLE db1.toplu_islemler (
    aciklama text,
    islem text,
    islemzamani timestamp,
    topluislemid integer PRIMARY KEY,
    userkodu text
);

CREATE TABLE db1.trf_kont_tamir_bakim_baslik (
    acuserkodu text,
    aczaman timestamp,
    baslamatarihi timestamp,
    bitistarihi timestamp,
    iptalkodu integer DEFAULT 0,
    kdvorani numeric,
    konhatid integer,
    konhatparabirimkodu text,
    kontdepoid integer,
    kontdepoiscilikucretcarpani numeric,
    kontdepoparabirimkodu text,
    trfkonttamirbakimbaslikid integer PRIMARY KEY
);

CREATE TABLE db1.trf_kont_tamir_bakim_detay (
    aciklama text,
    acuserkodu text,
    aczaman timestamp,
    aktif integer DEFAULT 1,
    iscilikucreti numeric,
    iszamani numeric,
    konttamirbakimhasarbolgeid integer,
    malzemefiyati numeric,
    toplamtutar numeric,
    trfkonttamirbakimbaslikid integer,
    trfkonttamirbakimdetayid integer PRIMARY KEY
);

CREATE TABLE db1.web_ilceler (
    webilceadi text,
    webilceid integer
);

CREATE TABLE db12008.yakit_har (
    artifark text,
    artifarkkatki text,
    artifarkkatki2 text,
    artifarkkatkitutar numeric,
    artifarkkatkitutar2 text,
    artifarkyakit text,
    artifarkyakittutar numeric,
    birimfiyat numeric,
    depokodu text,
    donem text,
    eksifark text,
    eksifarkkatki text,
    eksifarkkatki2 text,
    eksifarkkatkitutar numeric,
    eksifarkkatkitutar2 text,
    eksifarkyakit text,
    eksifarkyakittutar numeric,
    giriscikis integer,
    islemzamani timestamp,
    katkibirimfiyat numeric,
    katkibirimfiyat2 text,
    katkimiktar numeric,
    katkimiktar2 text,
    katkistokkodu text,
    katkitutar numeric,
    katkitutar2 text,
    miktar numeric,
    saticihesapid integer,
    tutar numeric,
    yakitbirimfiyat numeric,
    yakitharid integer,
    yakitharislemtipi text,
    yakitmiktar numeric,
    yakitorani numeric,
    yakittutar numeric,
    yenibirimfiyat numeric,
    yenikatkibirimfiyat numeric,
    yenikatkibirimfiyat2 text,
    yenikatkiorani numeric,
    yenikatkiorani2 text,
    yenimiktar numeric,
    yeniyakitbirimfiyat numeric,
    yeniyakitorani numeric
);

-- The exchange rates fn_kur_al reads: TL per unit of the currency, from the date on.
CREATE TABLE db1.doviz_kurlari (
    tarih date NOT NULL,
    parabirimi text NOT NULL,
    kur numeric NOT NULL,
    PRIMARY KEY (tarih, parabirimi)
);

CREATE SEQUENCE db1.araclar_seq;
CREATE SEQUENCE db1.cari_har_seq;
CREATE SEQUENCE dorlaria.dorlaria_komutlari_seq;
CREATE SEQUENCE db1.isletme_odemeleri_seq;
CREATE SEQUENCE db1.kont_konteyner_seq;
CREATE SEQUENCE db1.kont_stok_har_baslik_seq;
CREATE SEQUENCE db1.kont_stok_har_seq;
CREATE SEQUENCE db1.log_seq;
CREATE SEQUENCE db1.pers_adresleri_seq;
CREATE SEQUENCE db1.pers_banka_hesaplari_seq;
CREATE SEQUENCE db1.pers_cari_har_seq;
CREATE SEQUENCE db1.pers_ehliyet_seq;
CREATE SEQUENCE db1.pers_hakedis_seq;
CREATE SEQUENCE db1.pers_hakedis_ucret_hesap_pusulasi_seq;
CREATE SEQUENCE db1.pers_masraf_merkezleri_seq;
CREATE SEQUENCE db1.pers_meslek_tanimlari_seq;
CREATE SEQUENCE db1.pers_puantaj_seq;
CREATE SEQUENCE db1.pers_telefonlari_seq;
CREATE SEQUENCE db1.pers_yakinlari_seq;
CREATE SEQUENCE db1.personel_seq;
CREATE SEQUENCE db1.pt_servis_operasyon_seq;
CREATE SEQUENCE db1.pt_servisler_seq;
CREATE SEQUENCE db1.sgk_subeleri_seq;
CREATE SEQUENCE db1.st_bagli_stoklar_seq;
CREATE SEQUENCE db1.st_stok_har_baslik_seq;
CREATE SEQUENCE db1.st_stok_har_seq;
CREATE SEQUENCE db1.toplu_islemler_seq;
CREATE SEQUENCE db1.trf_kont_tamir_bakim_baslik_seq;
CREATE SEQUENCE db1.trf_kont_tamir_bakim_detay_seq;
