/*
 * Sends invoice headers and lines from the PostgreSQL tables into the accounting package's SQL
 * Server database and records each attempt. YeniKomut queues a command row. TelteRiaIslem later
 * loads that row by uuid and runs HizmetFaturasiGonder under the process-wide lock, while
 * TelteRiaIslemWebReq passes the uuid to a web endpoint instead. A send picks or checks the
 * document number, serializes the invoice to XML, imports it through DorlariaServer.Server, reads
 * warnings with HataIslem and reads the stored rows back through a ...Dogrula method. That outcome
 * sets the header's extdurumid, its linked orders' invoice fields and the command's durumkodid.
 * Other helpers look up account names and rewrite a document's note lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using MeldeVik.utils;
using static MeldeVik.stok.StokHarModels;
using System.Data;
using System.Data.SqlClient;
using MeldeVik.dorlaria;
using static MeldeVik.utils.BelgeUtils;
using prj1;
using prj1.utils;
using Npgsql;
using DorlariaCariUtils = MeldeVik.dorlaria.DorlariaCariUtils;
using MelneZa.web;
using System.Data.OleDb;
 


namespace MelneZa.melneZaUtils
{
    /// <summary>
    /// Sends invoices from st_stok_har_baslik into the external accounting package and tracks each
    /// send as a row in dorlaria.dorlaria_komutlari. That row's durumkodid moves through 10 (new), 5
    /// (superseded), 30 (failed) and 40 (done).
    /// </summary>
    public class DorlariaKomutUtils
    {
        /// <summary>
        /// This is one process-wide lock, so only one invoice is built and imported at a time.
        /// Number allocation from max(cha_evrakno_sira) and the shared DorlariaServer.Server login
        /// both depend on that.
        /// </summary>
        private static readonly object _object = new object();

        /// <summary>
        /// Creates a pending send command for one invoice header and returns its uuid, or
        /// Guid.Empty when nothing was queued. Most refusals come back through args.Sonuc and
        /// args.Mesaj. An unsupported command type sets only Mesaj, and a failed insert sets
        /// neither. The header is read through args.Conn but the row is inserted through
        /// args.genel.myDBUtils, so the caller must fill both.
        /// </summary>
        public static Guid YeniKomut(DorlariaKomutArg args)
        {
            // The send permission is checked before anything else. With
            // DORLARIA_ENTEGRASYON_GONDER at 0 the method returns Guid.Empty with Sonuc -1, leaves
            // Mesaj untouched and never reads the header.
            var ws = MeldeVik.utils.GuvenOzelYetkiler.StokOzelYetkileri;
            if (ws.DORLARIA_ENTEGRASYON_GONDER == 0)
            {
                args.Sonuc = -1;
                return Guid.Empty;
            }

            // Only these six invoice command types get a command row. Any other Komut goes to the
            // else branch, which sets a message and returns Guid.Empty.
            if (args.Komut == DorlariaKomutTipleri.HizmetSatisFaturaGonder
                || args.Komut == DorlariaKomutTipleri.HizmetAlisFaturaGonder
                || args.Komut == DorlariaKomutTipleri.MalAlisFaturaGonder
                || args.Komut == DorlariaKomutTipleri.MalSatisFaturaGonder
                || args.Komut == DorlariaKomutTipleri.HizmetAlisIadeFaturaGonder
                || args.Komut == DorlariaKomutTipleri.HizmetSatisIadeFaturaGonder
            )
            {
                // The header id is an integer placed straight into the SQL text. An id with no
                // header row ends the call with "Kayıt Bulunamadı" and Sonuc -1.
                var dt = MyDBUtils.GetAsTable("Select * from st_stok_har_baslik where ststokharbaslikid = " + args.ZalrilioMasterId.ToString(), args.Conn);
                if (dt.Rows.Count == 0)
                {
                    args.Sonuc = -1;
                    args.Mesaj = "Kayıt Bulunamadı";
                    return Guid.Empty;
                }

                var row = dt.Rows[0];
                // extdurumid 20 is the value the send methods write after a clean import. A header
                // that already carries it is refused, so it is not queued a second time.
                if (Convert.ToInt32(row["extdurumid"]) == 20)
                {
                    args.Sonuc = -1;
                    args.Mesaj = "Fatura zaten eşleştirilmiş";
                    return Guid.Empty;
                }

                // The limit is on the text form of faturano. An 11-digit number such as
                // 12345678901 is refused, while 1234567890 passes. A null faturano converts to an
                // empty string and passes.
                if (Convert.ToString(row["faturano"]).Length > 10)
                {
                    args.Sonuc = -1;
                    args.Mesaj = "Fatura numarası 10 haneden büyük olamaz";
                    return Guid.Empty;
                }

                // Before the new row is added, any earlier row for the same header and command
                // type that is still at 10 or 20 is moved to 5. This leaves at most one open row
                // per header and type. Rows already at 30 or 40 keep their state.
                MyDBUtils.execSQL(string.Format(@"UPDATE dorlaria.dorlaria_komutlari set durumkodid = {0} 
                                WHERE (durumkodid = {1} or durumkodid = {2} ) 
                                        and ststokharbaslikid = {3} 
                                        and komuttipid = {4}", 5, 10, 20, args.ZalrilioMasterId, (int)args.Komut), args.Conn);

                var komutUuid = Guid.NewGuid();
                // The new row starts at durumkodid 10 with mikrouserid 21. Its uuid is the key
                // that TelteRiaIslem and TelteRiaIslemWebReq later look up.
                var sql = $@"INSERT INTO dorlaria.dorlaria_komutlari(
                    mikrokomutid, komutuuid, komuttipid, ststokharbaslikid, acuserkodu, 
                    aczaman, mikrouserid, durumkodid, deguserkodu, degzaman, oturumid, 
                    sonuc)
                            VALUES ( nextval('dorlaria.dorlaria_komutlari_seq'), {MyFunctions.SQLEscapeText(komutUuid.ToString())}, {(int)args.Komut}, {args.ZalrilioMasterId}, {MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser)}, 
                                    {MyFunctions.SQLTarihSaat(MyDBUtils.GetDbDateTime())}, {21}, {10}, null, null, {GuvenlikUtil.oturumid}, 
                                    null);
                        ";

                // execSQL returning 0 means no row was written. The caller then gets Guid.Empty,
                // with Sonuc and Mesaj unchanged from the checks above.
                if (args.genel.myDBUtils.execSQL(sql) == 0)
                    return Guid.Empty;

                return komutUuid;
            }
            else
            {
                args.Mesaj = "Belgenin Dorlaria karşılık komutu tanımlı değil";
            }

            return Guid.Empty;
        }

        public int DorlariaKomutIslem(Guid komutId)
        {
            return 0;
        }

        /// <summary>
        /// Runs a queued command by passing its uuid to a web endpoint instead of importing
        /// locally. The command row supplies the type and the header id. Types 1 to 6 are posted to
        /// the host chosen for the header's company. Any other type returns an args whose Sonuc
        /// this method never set. A negative Sonuc is written to the log before returning.
        /// </summary>
        public DorlariaKomutArg TelteRiaIslemWebReq(string komutuuid, NpgsqlConnection conn)
        {
            var dt = MyDBUtils.GetAsTable($@"select * from dorlaria.dorlaria_komutlari k where k.komutuuid = {MyFunctions.SQLEscapeText(komutuuid)}", conn);
            DorlariaKomutArg args = null;
            if (dt.Rows.Count == 0)
            {
                // An unknown uuid yields a new args with type Yok, header id -1 and Sonuc -1, so
                // callers can read Sonuc and Mesaj without a null check.
                return new DorlariaKomutArg(DorlariaKomutTipleri.Yok, -1) { Sonuc = -1, Mesaj = "Komut Bulunamadı !" };
            }

            int komutTipid = Convert.ToInt32(dt.Rows[0]["komuttipid"]);
            int ststokharbaslikid = Convert.ToInt32(dt.Rows[0]["ststokharbaslikid"]);
            args = new DorlariaKomutArg((DorlariaKomutTipleri)komutTipid, ststokharbaslikid);
            args.Uuid = komutuuid;
            // genel is cleared because this path talks only to the endpoint and to conn.
            args.genel = null;


            if (komutTipid == 1 || komutTipid == 2 || komutTipid == 3 || komutTipid == 4 || komutTipid == 5 || komutTipid == 6)
            {
                MelneZa.web.DorlariaWebKomutArg invokeArg = new MelneZa.web.DorlariaWebKomutArg();
                invokeArg.uuid = new Guid(args.Uuid);
                invokeArg.OturumId = GuvenlikUtil.oturumid;
                try
                {
                    // The header's company selects the API host through
                    // DorlariaUtils.GetDorlariaApiHost. If the header row is missing, Rows[0]
                    // throws and the catch below turns that into Sonuc -1.
                    int sirket = Convert.ToInt32(MyDBUtils.GetAsTable("select sirket from st_stok_har_baslik b where ststokharbaslikid = " + ststokharbaslikid, conn).Rows[0][0]);
                    invokeArg = DorlariaWebUtils.DorlariaKomutIslem(DorlariaUtils.GetDorlariaApiHost(sirket, conn), invokeArg);
                }
                catch (Exception ex)
                {
                    // A failure is shown in a message box as well as returned, so this path
                    // expects an interactive desktop session. The returned args carries the
                    // exception text in Mesaj and Sonuc -1.
                    MessageBox.Show("Dorlaria Gönderim Hatası\n" + ex.Message);
                    invokeArg.sonucKodu = -1;
                    invokeArg.mesaj = ex.Message;
                    args.Mesaj = ex.Message;
                    args.Sonuc = -1;
                    return args;
                }
                // On success, the endpoint's sonucKodu and mesaj become the args result unchanged.
                // Only a negative code leads to the log entry below.
                args.Sonuc = invokeArg.sonucKodu;
                args.Mesaj = invokeArg.mesaj;
            }

            if (args != null && args.Sonuc < 0)
                Genel.GenelStatic.LogYazdir(args.Mesaj, "HATA-DORLARIA EXPORT");
            return args;
        }
        /// <summary>
        /// Runs a queued command locally. It reads the command row by uuid and copies its type,
        /// header id and creator into a new args bound to conn. It then sends through
        /// HizmetFaturasiGonder whatever the command type is. No exception leaves the method:
        /// before args exists the result is Sonuc -1, and afterwards it is Sonuc -158, with the
        /// exception text in Mesaj in both cases.
        /// </summary>
        public DorlariaKomutArg TelteRiaIslem(string komutuuid, NpgsqlConnection conn)
        {
            DorlariaKomutArg args = null;
            try
            {
                var dt = MyDBUtils.GetAsTable($@"select * from dorlaria.dorlaria_komutlari k where k.komutuuid = {MyFunctions.SQLEscapeText(komutuuid)}", conn);

                if (dt.Rows.Count == 0)
                {
                    return new DorlariaKomutArg(DorlariaKomutTipleri.Yok, -1) { Sonuc = -1, Mesaj = "Komut Bulunamadı !" };
                }

                int komutTipid = Convert.ToInt32(dt.Rows[0]["komuttipid"]);
                int ststokharbaslikid = Convert.ToInt32(dt.Rows[0]["ststokharbaslikid"]);
                // acuserkodu is the user who queued the command, and it becomes args.Userkodu. The
                // send uses it for the package login, the branch lookup and the approval columns,
                // so a send started later runs under the queuing user rather than the current one.
                string userkodu = Convert.ToString(dt.Rows[0]["acuserkodu"]);

                args = new DorlariaKomutArg((DorlariaKomutTipleri)komutTipid, ststokharbaslikid);
                args.Userkodu = userkodu;
                args.Uuid = komutuuid;
                args.genel = null;
                args.Conn = conn;


                // The send's return value replaces args. Every return statement in
                // HizmetFaturasiGonder hands back the same object it was given, with Sonuc and
                // Mesaj filled in.
                args = HizmetFaturasiGonder(args);


                if (args != null && args.Sonuc < 0)
                    Genel.LogYazdir2(args.Mesaj, "HATA-DORLARIA EXPORT");
            }
            catch (Exception ex) 
            {

                // args is still null only when reading or parsing the command row threw, so a new
                // Yok args is made to carry the error.
                if (args == null) 
                {
                    args = new DorlariaKomutArg(DorlariaKomutTipleri.Yok, -1);
                    args.Sonuc = -1;
                    args.Mesaj = ex.Message;
                    return args;
                }
                // -158 marks an exception thrown inside the send, such as a missing folder or a
                // null header. This keeps it apart from the numbered codes that the send and
                // validation return.
                args.Sonuc = -158;
                args.Mesaj = ex.Message;
                Genel.LogYazdir2("Dorlaria Export:" + ex.Message, "HATA-DORLARIA EXPORT");
            }
            return args;
        }
        /// <summary>
        /// Builds one goods-invoice document with a single cari row and one detail per line, then
        /// imports and validates it. The whole body runs under _object, so number allocation,
        /// import and validation of two invoices in this process never interleave. Lines must be
        /// numbered 1 to Hareketler.Count, because each detail is stored at index satirno - 1.
        /// </summary>
        private DorlariaKomutArg StokFaturasiGonder(DorlariaKomutArg komutArgs)
        {

            lock (_object)
            {


                // All header and line data comes from this one StStokHarBilgiYukle call. Later
                // steps read this snapshot and do not reread the tables before the final updates.
                var bilgi = new StokHarUtils().StStokHarBilgiYukle(komutArgs.ZalrilioMasterId, komutArgs.Conn);



                if (string.IsNullOrEmpty(bilgi.Baslik.faturaseri))
                {
                    komutArgs.Mesaj = "Fatura Seri No Boş";
                    komutArgs.Sonuc = -1;
                }

                if (bilgi.Baslik.topotv > 0)
                {
                    komutArgs.Mesaj = "ÖTV bulunan faturaların Dorlaria'ya gönderim işlemi yapılamıyor.";
                    komutArgs.Sonuc = -1;
                }

                long? yeniNo = null;

                var bt = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), komutArgs.Conn);

                SqlConnection dorlariaSConn = null;


                // With no stored number (null, or not above 0), a new number is taken as one more
                // than the highest cha_evrakno_sira for this series and package type. With a
                // stored number, the method only checks that the package does not already hold it.
                if (bilgi.Baslik.faturano == null || bilgi.Baslik.faturano <= 0)
                {
                    if (dorlariaSConn == null)
                        dorlariaSConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, komutArgs.Conn);

                    // MAX over no matching rows returns one row holding NULL, which the DBNull
                    // branch turns into 1. A highest number of 41 gives 42. Only the process-wide
                    // lock keeps two sends in this process from drawing the same number between
                    // this read and the import.
                    DataTable dt = DorlariaUtils.MsSQLGetAsTable($@"select max(cha_evrakno_sira) 
                                from [CARI_HESAP_HAREKETLERI] 
                                where cha_evrakno_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                and cha_evrak_tip = {bt.telteRiaTipi}", dorlariaSConn);

                    if (dt.Rows.Count == 0)
                    {
                        yeniNo = 1;
                    }
                    else
                    {
                        var dr = dt.Rows[0];
                        if (dr[0] == DBNull.Value)
                        {
                            yeniNo = 1;
                        }
                        else
                        {
                            yeniNo = MyFunctions.TamSayiOlarak(dr[0]) + 1;
                        } 
                    }
                }
                else
                {
                    yeniNo = bilgi.Baslik.faturano;
                    if (dorlariaSConn == null)
                        dorlariaSConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, komutArgs.Conn);


                    // If the package already has the stored number under the same series and type,
                    // the send stops with -44 and appends the command uuid to Mesaj. This keeps a
                    // retried invoice from being imported twice under one number.
                    if (DorlariaUtils.MsSQLGetAsTable($@"select 1
                                from [CARI_HESAP_HAREKETLERI] 
                                where cha_evrakno_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                and cha_evrak_tip = {bt.telteRiaTipi} 
                                and cha_evrakno_sira = {yeniNo}
                                ", dorlariaSConn).Rows.Count > 0)
                    {
                        komutArgs.Mesaj = "  -- BU SERİ VE NOYA SAHİP BELGE MIKAO'DA ZATEN MEVCUT ! -- ";
                        komutArgs.Mesaj += komutArgs.Uuid;
                        komutArgs.Sonuc = -44;
                        return komutArgs;
                    }

                }

                // The chosen number is written into the loaded header before the XML is built,
                // because the validation after the import reads faturano from this same object.
                bilgi.Baslik.faturano = yeniNo;

                #region XML Olustur
                //XMLE Çevir
                var evrakKart = new telteria.DorlariaFaturaMal();
                // Evrak is 11 for both purchase and sale, and only EvrakDesc follows telteRiaTipi:
                // 0 gives the purchase text and 63 the sale text. Any other type leaves EvrakDesc
                // unset here and is stopped with -3 inside the line loop.
                evrakKart.Evrak = 11;

                if (bt.telteRiaTipi == 0)
                    evrakKart.EvrakDesc = "Stok Alış Faturası Evrağı";
                else if (bt.telteRiaTipi == 63)
                    evrakKart.EvrakDesc = "Stok Satış Faturası Evrağı";

                // This document has exactly one cari row. Every line adds a detail to it and adds
                // its amounts into that row's totals.
                evrakKart.row = new telteria.DorlariaRowMal[1];

                var row = new telteria.DorlariaRowMal();
                row.cha_satir_no = 0;

                row.detail = new telteria.DorlariaRowDetail[bilgi.Hareketler.Count];

                // Row-level fields such as currency, dates, account and note are reassigned on
                // every pass, so the last line's values remain. Amount fields use += and
                // accumulate: two lines with tutar 118 and 59 leave cha_meblag at 177.
                foreach (var hareket in bilgi.Hareketler)
                {

                    var dtl = new telteria.DorlariaRowDetail();


                    if (dorlariaSConn == null)
                        dorlariaSConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, komutArgs.Conn);

                    // Each line's stock code must exist in STOKLAR of the company database. The
                    // first missing code ends the send with -8, before anything is imported.
                    if (DorlariaUtils.MsSQLGetAsTable($@"
                        select sto_isim
                        FROM [STOKLAR]
                        where sto_kod = {MyFunctions.SQLEscapeText(hareket.stokkodu)} ", dorlariaSConn).Rows.Count == 0)
                    {
                        komutArgs.Mesaj = "DALLEREN'da stok kodu karşılığı bulunamadı !";
                        komutArgs.Sonuc = -8;
                        return komutArgs;
                    }


                    dtl.sth_satirno = hareket.satirno - 1;

                    row.cha_kasa_hizmet = "0";
                    dtl.sth_stok_kod = hareket.stokkodu;

                    // TL sends cins 0 with rate 1 and group 0. USD sends cins 1 and EUR cins 3,
                    // both with the header's dovizkuru and group 1, while the detail currency is 1
                    // for both. Any other currency ends with -4. A USD or EUR header without
                    // dovizkuru throws on .Value.
                    if (bilgi.Baslik.parabirimi == "TL")
                    {
                        row.cha_d_cins = "0";
                        row.cha_d_kur = 1;
                        row.cha_grupno = "0";
                        dtl.sth_har_doviz_cinsi = "0";
                        dtl.sth_har_doviz_kuru = 1;
                    }
                    else if (bilgi.Baslik.parabirimi == "USD")
                    {
                        row.cha_d_cins = "1";
                        row.cha_d_kur = bilgi.Baslik.dovizkuru.Value;
                        row.cha_grupno = "1";
                        dtl.sth_har_doviz_cinsi = "1";
                        dtl.sth_har_doviz_kuru = bilgi.Baslik.dovizkuru.Value;
                    }
                    else if (bilgi.Baslik.parabirimi == "EUR")
                    {
                        row.cha_d_cins = "3";
                        row.cha_d_kur = bilgi.Baslik.dovizkuru.Value;
                        row.cha_grupno = "1";
                        dtl.sth_har_doviz_cinsi = "1";
                        dtl.sth_har_doviz_kuru = bilgi.Baslik.dovizkuru.Value;
                    }
                    else
                    {
                        komutArgs.Mesaj = "DALLEREN DÖVİZ CİNSİ KARŞILIĞI BULUNAMADI !";
                        komutArgs.Sonuc = -4;
                        return komutArgs;
                    }
                    // The alternative rate is the USD rate on the invoice date whatever the
                    // invoice currency is. It is fetched again for the detail two lines below.
                    row.cha_altd_kur = Convert.ToDecimal(MeldeVik.utils.DovizKuruAl.KurAl(bilgi.Baslik.faturatarihi.Value, "USD", komutArgs.Conn));
                    // Dates are written with the pattern d.MM.yyyy: the day without a leading
                    // zero, a two-digit month and a four-digit year, separated by dots.
                    row.cha_tarihi = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");

                    row.cha_belge_tarih = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");
                    row.cha_aciklama = hareket.aciklama;
                    dtl.sth_alt_doviz_kuru = Convert.ToDecimal(DovizKuruAl.KurAl(bilgi.Baslik.faturatarihi.Value, "USD", komutArgs.Conn));
                    dtl.sth_tarih = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");
                    dtl.sth_belge_tarih = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");

                    // Package type 0 takes the incoming quantity and type 63 the outgoing one,
                    // copied into both quantity fields. Any other type ends with -3.
                    if (bt.telteRiaTipi == 0)
                    {
                        dtl.sth_miktar = hareket.girismiktar.Value;
                        dtl.sth_miktar2 = hareket.girismiktar.Value;
                        dtl.sth_evraktip = "3";
                    }
                    else if (bt.telteRiaTipi == 63)
                    {
                        dtl.sth_miktar = hareket.cikismiktar.Value;
                        dtl.sth_miktar2 = hareket.cikismiktar.Value;
                    }

                    else
                    {
                        komutArgs.Mesaj = "Belge borç alacak durumu belirlenmedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }



                    dtl.sth_birim_pntr = "1";

                    // The VAT rate selects the tax slot. 18% goes to cha_vergi4 with pointer 4, 1%
                    // to slot 2, 0% to slot 1 with no tax, and 8% to slot 3. Any other rate ends
                    // with -3. Rates are compared as exact decimals, so 0.180 matches 0.18 but
                    // 0.1799 does not.
                    if (hareket.kdvorani == 0.18m)
                    {
                        row.cha_vergi4 += hareket.kdv.Value;

                        dtl.sth_vergi_pntr = "4";
                        dtl.sth_vergi = hareket.kdv.Value;

                        // Withholding definition 510 adds the line's tevkifat to the slot's ...105
                        // field and sets detail type 9. Definition 910 adds it to the ...91 field
                        // with type 2. Any other non-null id ends with -3, and a null id sends no
                        // per-slot withholding.
                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat4105 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {

                            row.cha_tevkifat491 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }



                    }
                    else if (hareket.kdvorani == 0.01m)
                    {
                        row.cha_vergi2 += hareket.kdv.Value;
                        dtl.sth_vergi_pntr = "2";
                        dtl.sth_vergi = hareket.kdv.Value;
                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat2105 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            row.cha_tevkifat291 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }
                    }
                    else if (hareket.kdvorani == 0)
                    {
                        // A zero-rate line sets pointer 1 and tax 0. No per-slot withholding field
                        // is filled for it, whatever the header's withholding id is.
                        row.cha_vergi1 += 0;
                        dtl.sth_vergi_pntr = "1";
                        dtl.sth_vergi = 0;
                    }
                    else if (hareket.kdvorani == 0.08m)
                    {
                        row.cha_vergi3 += hareket.kdv.Value;
                        dtl.sth_vergi_pntr = "3";
                        dtl.sth_vergi = hareket.kdv.Value;
                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat3105 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            row.cha_tevkifat391 += hareket.tevkifat.Value;
                            dtl.sth_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }
                    }
                    else
                    {
                        komutArgs.Mesaj = "KDV Oranı için dorlaria karşılığı tesbit edilemedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }

                    // The cari row itself is sent with withholding type 0 and pointer 0. Rate and
                    // withholding detail travel in the slot fields and in each detail's
                    // sth_Tevkifat_turu.
                    row.cha_Tevkifat_turu = 0;
                    row.cha_vergipntr = "0";


                    // The line's pre-tax amount serves as the detail amount and as both main and
                    // original cost. The alternative cost is that amount times the USD rate: 1000
                    // at rate 30 gives 30000.
                    dtl.sth_tutar = hareket.aratoplam.Value;

                    dtl.sth_maliyet_ana = hareket.aratoplam.Value;
                    dtl.sth_maliyet_orjinal = hareket.aratoplam.Value;
                    dtl.sth_maliyet_alternatif = hareket.aratoplam.Value * dtl.sth_alt_doviz_kuru;

                    // cha_meblag sums tutar and cha_aratoplam sums aratoplam over all lines. The
                    // validation later compares these sums with the header's toptutar and
                    // toparatoplam.
                    row.cha_meblag += hareket.tutar.Value;
                    row.cha_aratoplam += hareket.aratoplam.Value;


                    // The debit/credit side comes from the document type: cariBorcAlacak 2 gives
                    // cha_tip "1", 1 gives "0", and anything else ends with -3.
                    if (bt.cariBorcAlacak == 2)
                        row.cha_tip = "1";
                    else if (bt.cariBorcAlacak == 1)
                        row.cha_tip = "0";
                    else
                    {
                        komutArgs.Mesaj = "Belge borç alacak durumu belirlenmedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }

                    int dorlariaSubeNo = 0;

                    // A branch number is looked up only for package type 63. The queuing user's
                    // mikrosube is used when the header's company row has mikrosube = 1.
                    // Otherwise, or when the user has no row in kullanicilar, the branch stays 0.
                    if (bt.telteRiaTipi == 63)
                    {
                        DataTable dt = prj1.MyDBUtils.GetAsTable($@"SELECT mikrosube FROM
                            kullanicilar where userkodu = {MyFunctions.SQLEscapeText(komutArgs.Userkodu)} 
                                and exists(select 1 
                                    from sirketler s 
                                    where s.sirket = {bilgi.Baslik.sirket} 
                                        and s.mikrosube = 1)
                        ", komutArgs.Conn);

                        if (dt.Rows.Count > 0)
                        {
                            dorlariaSubeNo = prj1.utils.MyFunctions.TamSayiOlarak(dt.Rows[0]["mikrosube"]);
                        }
                    }


                    // On this path the returns flag is always "0". The service path takes it from
                    // BelgeTipleri.iade.
                    row.cha_normal_Iade = "0";
                    row.cha_evrak_tip = Convert.ToString(bt.telteRiaTipi);
                    row.cha_evrakno_seri = bilgi.Baslik.faturaseri;
                    row.cha_evrakno_sira = Convert.ToString(yeniNo);

                    //DETAIL KISMI
                    dtl.sth_normal_iade = "0";
                    // Detail evraktip is set to 3 here for every line, so both package types send
                    // 3.
                    dtl.sth_evraktip = "3";
                    dtl.sth_evrakno_seri = bilgi.Baslik.faturaseri;
                    dtl.sth_evrakno_sira = Convert.ToString(yeniNo);

                    // The account mapping is looked up by company, currency, account code and
                    // account type. No mapping ends with -2 and a locked account ends with -11,
                    // both before anything is imported.
                    var mikHeslapbilgi = DorlariaCariUtils.GetDorlariaHesapBilgi(komutArgs.Conn, bilgi.Baslik.sirket.Value, bilgi.Baslik.parabirimi, bilgi.Baslik.muhasebekodu, bilgi.Baslik.muhHesapTipi);

                    if (mikHeslapbilgi == null)
                    {
                        komutArgs.Mesaj = "Muhasebe eşleştirmesi bulunamadı.";
                        komutArgs.Sonuc = -2;
                        return komutArgs;
                    }

                    if (mikHeslapbilgi.cari_cari_kilitli_flg)
                    {
                        komutArgs.Mesaj = "Bu hesap Dorlaria'da kilitlenmiştir..";
                        komutArgs.Sonuc = -11;
                        return komutArgs;
                    }

                    row.cha_kod = bilgi.Baslik.muhasebekodu;
                    row.cha_ciro_cari_kodu = mikHeslapbilgi.cha_ciro_cari_kodu();
                    row.cha_cari_cins = mikHeslapbilgi.cha_cari_cinsi();
                    row.cha_tpoz = mikHeslapbilgi.cha_tpoz();

                    dtl.sth_cari_kodu = bilgi.Baslik.muhasebekodu;
                    dtl.sth_cari_cinsi = mikHeslapbilgi.cha_cari_cinsi();

                    // Due days are sent negated, so vadegun 30 becomes cha_vade "-30". With no
                    // vadegun the field keeps the value the object was created with.
                    if (bilgi.Baslik.vadegun != null)
                        row.cha_vade = (bilgi.Baslik.vadegun * -1).ToString();

                    row.cha_firmano = 0;
                    row.cha_subeno = dorlariaSubeNo;
                    row.cha_cinsi = "8";

                    // Every detail gets the same fixed values: company and branch 0, both
                    // warehouses 1, address 1, stock rate "1", ÖTV pointer and amount 0,
                    // sth_isk_mas1 "0" and sth_isk_mas2 to sth_isk_mas10 "1".
                    dtl.sth_firmano = "0";
                    dtl.sth_subeno = "0";

                    dtl.sth_cins = "0";
                    dtl.sth_tip = "0";
                    dtl.sth_giris_depo_no = "1";
                    dtl.sth_cikis_depo_no = "1";
                    dtl.sth_adres_no = "1";
                    dtl.sth_stok_doviz_kuru = "1";
                    dtl.sth_otv_pntr = "0";
                    dtl.sth_otv_vergi = "0";

                    dtl.sth_isk_mas1 = "0";
                    dtl.sth_isk_mas2 = "1";
                    dtl.sth_isk_mas3 = "1";
                    dtl.sth_isk_mas4 = "1";
                    dtl.sth_isk_mas5 = "1";
                    dtl.sth_isk_mas6 = "1";
                    dtl.sth_isk_mas7 = "1";
                    dtl.sth_isk_mas8 = "1";
                    dtl.sth_isk_mas9 = "1";
                    dtl.sth_isk_mas10 = "1";


                    // The withholding total grows by every line's tevkifat, including lines at a
                    // rate with no withholding slot.
                    row.cha_tevkifat_toplam += hareket.tevkifat.Value;

                    // Lines numbered 1 to Count fill the detail array exactly. A number above
                    // Count throws, and a skipped number leaves a null detail.
                    row.detail[hareket.satirno - 1] = dtl;




                }



                evrakKart.row[0] = row;


                // Header notes are split on Environment.NewLine, and each piece becomes one
                // Aciklama of the single row. "a\r\nb" gives two entries, and empty lines are kept
                // as empty entries.
                if (!string.IsNullOrEmpty(bilgi.Baslik.aciklama))
                {
                    string[] aciklamalar = bilgi.Baslik.aciklama.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                    evrakKart.row[0].Aciklamalar = new telteria.TelteRiaAciklamalarAciklama[aciklamalar.Length];

                    for (int i = 0; i < aciklamalar.Length; i++)
                    {
                        var ml = new telteria.TelteRiaAciklamalarAciklama();
                        ml = new telteria.TelteRiaAciklamalarAciklama();
                        ml.Value = aciklamalar[i];

                        evrakKart.row[0].Aciklamalar[i] = ml;

                    }

                }

                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its xsi and xsd declarations to the root element.
                var xns = new XmlSerializerNamespaces();
                xns.Add("", "");

                XmlSerializer xser = new XmlSerializer(typeof(telteria.DorlariaFaturaMal));


                // The XML is written in the windows-1254 code page and keeps its declaration,
                // which names that encoding. The bytes are then decoded with the same encoding
                // into the string handed to the import.
                Encoding enc = Encoding.GetEncoding("windows-1254");


                XmlWriterSettings xws = new XmlWriterSettings();

                xws.Encoding = enc;
                xws.Indent = true;
                xws.OmitXmlDeclaration = false;

                System.IO.MemoryStream m = new MemoryStream();
                string s;

                // A serialization failure ends with -4, before any login.
                try
                {
                    using (XmlWriter xwr = XmlWriter.Create(m, xws)) { xser.Serialize(xwr, evrakKart, xns); }

                    s = enc.GetString(m.ToArray());
                }
                catch (Exception ex)
                {
                    komutArgs.Mesaj = "XML Oluşturma Hatası. \n" + ex.Message;
                    komutArgs.Sonuc = -4;
                    return komutArgs;
                }

                #endregion


                #region Dorlaria'dan gönder

                // The import runs between one LogIn and the LogOff in the finally block, which
                // also runs when EvrakImportXMLStr2 throws. Login uses the queuing user, the
                // header's company and the invoice year. A -1 from LogIn ends with -2.
                DorlariaServer.Server = null;
                var result = DorlariaServer.Server.LogIn(komutArgs.Userkodu, bilgi.Baslik.sirket.Value, bilgi.Baslik.faturatarihi.Value.Year, komutArgs.Conn);
                if (result == -1)
                {
                    komutArgs.Mesaj = "Dorlaria bağlantı hatası.";
                    komutArgs.Sonuc = -2;
                    return komutArgs;
                }
                else
                {
                    //Mikroya aktar

                    string logsout;
                    try
                    {
                        // Import messages go to a log file named after the header id. HataIslem
                        // reads that file right after the import, and a later attempt for the same
                        // header writes to the same name.
                        logsout = $@"c:\Zalrilio2Data\mikrolog_{bilgi.Baslik.ststokharbaslikid}.xml";
                        result = DorlariaServer.Server.MyeMain.EvrakImportXMLStr2(s, null, logsout);
                    }
                    finally
                    {
                        DorlariaServer.Server.LogOff();
                        DorlariaServer.Server = null;
                    }
                    DorlariaServer.Server.LogOff();

                    // A non-zero import code becomes Sonuc. Mesaj gets the HataMesaj text for that
                    // code plus any warnings read from the log file.
                    komutArgs.Sonuc = result;
                    if (result != 0)
                    {
                        komutArgs.Mesaj += HataMesaj(result, false) + "\n";

                        komutArgs.Mesaj += HataIslem(komutArgs.Uuid, logsout);
                    }
                    else
                    {
                        // Even when the import returns 0, any UYARI text in the log turns the
                        // result into -99 and is added to Mesaj.
                        var hataIslem = HataIslem(komutArgs.Uuid, logsout);
                        if (!string.IsNullOrEmpty(hataIslem))
                        {
                            result = -99;
                            komutArgs.Mesaj += hataIslem;
                            komutArgs.Sonuc = result;
                        }

                        // The imported rows are read back and compared with the snapshot. A
                        // negative result sets the header's extdurumid to 5 and becomes the
                        // result.
                        int dogrulamaSonuc = DorlariaStokFaturasiGonderDogrula(dorlariaSConn, bilgi, bt, komutArgs);

                        if (dogrulamaSonuc < 0)
                        {
                            string sqlggg = @"update st_stok_har_baslik 
                                    SET extdurumid = {0}
                                    where ststokharbaslikid = {1}";

                            MyDBUtils.execSQL(string.Format(sqlggg, 5, MyFunctions.SQLEscapeText(komutArgs.ZalrilioMasterId.ToString())), komutArgs.Conn);

                            result = dogrulamaSonuc;
                            komutArgs.Mesaj += "Dorlaria'ya kayıt İşlemi Doğrulanamadı!";
                            komutArgs.Sonuc = dogrulamaSonuc;
                        }

                        komutArgs.Sonuc = dogrulamaSonuc;

                        if (result == 0)
                        {
                            komutArgs.Mesaj += "Dorlaria'ya kayıt İşlemi Başarılı";
                        }
                    }

                    // The header and its orders are updated for a clean import (0), an import with
                    // warnings (-99), or a failed amount, count, quantity or tax check (-102 to
                    // -150). Only 0 writes extdurumid 20, and the others write 5. A missing remote
                    // row (-101) and import errors skip this block.
                    if (result == 0 || (result <= -102 && result >= -150) || result == -99)
                    {

                        bilgi.Baslik.faturano = yeniNo;


                        string mlt = "";

                        // For each approval level the document type requires and the header still
                        // lacks, the update also stamps the logged-in user and now(). Levels
                        // already approved keep their stamp.
                        if ((int)bilgi.Baslik.BelgeTipi.onay1 > 0 && bilgi.Baslik.onay1userkodu == null)
                            mlt += ", onay1userkodu = " + MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser) + ", onay1zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay2 > 0 && bilgi.Baslik.onay2userkodu == null)
                            mlt += ", onay2userkodu = " + MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser) + ", onay2zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay3 > 0 && bilgi.Baslik.onay3userkodu == null)
                            mlt += ", onay3userkodu = " + MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser) + ", onay3zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay4 > 0 && bilgi.Baslik.onay4userkodu == null)
                            mlt += ", onay4userkodu = " + MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser) + ", onay4zaman = now() ";


                        string sql = @"update st_stok_har_baslik 
                                    SET extdurumid = {0},
                                        faturano = {1}
                                        {3}
                                where ststokharbaslikid = {2}";

                        MyDBUtils.execSQL(string.Format(sql, result == 0 ? 20 : 5, yeniNo, MyFunctions.SQLEscapeText(komutArgs.ZalrilioMasterId.ToString()), mlt), komutArgs.Conn);

                        // GROUP BY collects each order linked to this header through ft_eslestir
                        // once, so each order is updated once.
                        var dtss = MyDBUtils.GetAsTable(@"select siparisid
                                from ft_eslestir_baslik eb, ft_eslestir e
                                where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                and e.siparisid is not null
                                and eb.ststokharbaslikid = " + bilgi.Baslik.ststokharbaslikid + " group by siparisid", komutArgs.Conn);

                        foreach (DataRow siprow in dtss.Rows)
                        {
                            // Each linked order gets faturaserino and faturano rebuilt as
                            // comma-joined distinct values over all headers matched to it with
                            // eb.durumid >= 10. Numbers 42 and 57 give "42,57". log_trg and
                            // nhversion each go up by one.
                            MyDBUtils.execSQL($@"
			                UPDATE siparis s
                            set log_trg = log_trg +1,
                            	nhversion = nhversion + 1,
                                faturaserino = (
                                    select string_agg(sb.faturaseri,',') from
                                    (
                                        select sb.faturaseri
                                        from ft_eslestir_baslik eb, ft_eslestir e, st_stok_har_baslik sb
                                        where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                        and eb.ststokharbaslikid = sb.ststokharbaslikid
                                        and siparisid = {Convert.ToString(siprow["siparisid"])}
                                        and eb.durumid >= 10
                                        group by sb.faturaseri                               
								    ) sb
                                )
                                ,                        
                                faturano = (select string_agg(sb.faturano::character varying,',') from
                                    (
                                        select sb.faturano
                                        from ft_eslestir_baslik eb, ft_eslestir e, st_stok_har_baslik sb
                                        where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                        and eb.ststokharbaslikid = sb.ststokharbaslikid
                                        and siparisid = {Convert.ToString(siprow["siparisid"])}
                                        and eb.durumid >= 10
                                        group by sb.faturano
                                    ) sb
                                )
                               where s.siparisid = {Convert.ToString(siprow["siparisid"])}                     
                                    ", komutArgs.Conn);

                        }

                        // The command is marked 40 here. For any non-zero result the next update
                        // moves it to 30, so only a result of 0 stays at 40.
                        MyDBUtils.execSQL($@"UPDATE  dorlaria.dorlaria_komutlari k 
                                    SET durumkodid = {40}
                                where k.komutuuid = {MyFunctions.SQLEscapeText(komutArgs.Uuid)}", komutArgs.Conn);
                    }

                    if (result != 0)
                    {
                        MyDBUtils.execSQL($@"UPDATE dorlaria.dorlaria_komutlari k 
                                    SET durumkodid = {30}
                                where k.komutuuid = {MyFunctions.SQLEscapeText(komutArgs.Uuid)}", komutArgs.Conn);
                    }
                    return komutArgs;
                }
                #endregion
            }
        }

        /// <summary>
        /// Reruns the service validation for a header that was already sent, outside any send. Only
        /// package types 63 and 0 are checked. Other types return -1 with a not-supported message,
        /// and a null load gives -140.
        /// </summary>
        public static int DorlariaBelgeGonderimDogrula(int stStokHarBaslikId, ref string mesaj, NpgsqlConnection conn)
        {
            var bilgi = new StokHarUtils().StStokHarBilgiYukle(stStokHarBaslikId, conn);

            if (bilgi == null)
            {
                mesaj = "Belge kaydı bulunamadı ! ";
                return -140;
            }

            int sonuc = -1;
            mesaj = "Bu belge tipi için doğrulama kodları henüz yazılmamış";

            var st = bilgi.Hareketler[0].satirtipi;

            var bt = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), conn);

            if (bt.telteRiaTipi == 63)
            {
                // The command type only labels the args. The validator reads the header and the
                // document type, not Komut.
                var args = new DorlariaKomutArg(DorlariaKomutTipleri.HizmetSatisFaturaGonder, stStokHarBaslikId);
                args.genel = null;
                args.Conn = conn;

                // Passing null makes the validator open its own company connection. Its Mesaj is
                // copied back to the caller through the ref parameter.
                sonuc = DorlariaHizmetkFaturasiGonderDogrula(null, bilgi, bt, args);
                mesaj = args.Mesaj;
            }
            else if (bt.telteRiaTipi == 0)
            {
                var args = new DorlariaKomutArg(DorlariaKomutTipleri.HizmetAlisFaturaGonder, stStokHarBaslikId);
                args.genel = null;
                args.Conn = conn;
                sonuc = DorlariaHizmetkFaturasiGonderDogrula(null, bilgi, bt, args);
                mesaj = args.Mesaj;
            }

            return sonuc;

        }

        /// <summary>
        /// Compares what the package stored for a service invoice with the local header and lines.
        /// It needs a series and a non-zero number. It reads every CARI_HESAP_HAREKETLERI row with
        /// that series, number and type, and checks totals and row count, then each row's quantity,
        /// type, VAT slot and withholding. The first mismatch sets Mesaj, logs it and returns its
        /// code; 0 means every check passed.
        /// </summary>
        public static int DorlariaHizmetkFaturasiGonderDogrula(SqlConnection sConn, StStokHarBilgi bilgi, BelgeTipleri BelgeTipi, DorlariaKomutArg args)
        {
            if (sConn == null)
                sConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, args.Conn);

            if (string.IsNullOrEmpty(bilgi.Baslik.faturaseri))
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı ! Seri tanımlı değil " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -101;
            }

            if (bilgi.Baslik.faturano == null || bilgi.Baslik.faturano == 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı ! Fatura no tanımlı değil " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -101;
            }


            // The number is compared as a quoted string. Each local line is expected to have
            // produced one cari row here.
            var dt = DorlariaUtils.MsSQLGetAsTable(string.Format(@"select cha_RECno, cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira, cha_d_kur, 
                cha_altd_kur, cha_meblag, cha_aratoplam, cha_vergi1, cha_vergi2, cha_vergi3, cha_vergi4, cha_vergi5,
                    cha_vergi6, cha_vergi7, cha_vergi8, cha_vergi9, cha_vergi10, cha_tevkifat_toplam,
                    cha_satir_no, cha_miktari, cha_vergipntr
                        from  [dbo].[CARI_HESAP_HAREKETLERI] 
                        where cha_evrakno_seri = {0}
                        and cha_evrakno_sira = '{1}'
                        and cha_evrak_tip = {2}", MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri), bilgi.Baslik.faturano.ToString(), BelgeTipi.telteRiaTipi), sConn);


            if (dt.Rows.Count == 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı" + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -101;
            }


            // The sums cover all fetched rows. For lines with tutar 118 and 59, the remote rows
            // must total 177, or the result is -102.
            var sumMeblag = Convert.ToDecimal(dt.Compute("Sum(cha_meblag)", ""));


            if (bilgi.Baslik.toptutar != sumMeblag)
            {
                args.Mesaj = "Dorlaria hareket kaydı, mablağ doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -102;
            }


            var toaratoplam = Convert.ToDecimal(dt.Compute("Sum(cha_aratoplam)", ""));

            if (bilgi.Baslik.toparatoplam != toaratoplam)
            {
                args.Mesaj = "Dorlaria hareket kaydı, mablağ doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -103;
            }

            // Only slots 1 to 4 are summed, matching the four rates the send maps. A null local
            // topkdv counts as 0.
            var topvergi = Convert.ToDecimal(dt.Compute("Sum(cha_vergi1) + Sum(cha_vergi2) + Sum(cha_vergi3) + Sum(cha_vergi4)", ""));
            if ((bilgi.Baslik.topkdv ?? 0) != topvergi)
            {
                args.Mesaj = "Dorlaria hareket kaydı, KDV vergisi toplamı doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -104;
            }


            var tevkifatToplam = Convert.ToDecimal(dt.Compute("Sum(cha_tevkifat_toplam)", ""));
            if (bilgi.Baslik.toptevkifat != tevkifatToplam)
            {
                args.Mesaj = "Dorlaria hareket kaydı, tevkifat toplamı doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -105;
            }


            // Each local line must appear as exactly one cari row, so 3 lines against 2 rows gives
            // -106.
            if (bilgi.Hareketler.Count != dt.Rows.Count)
            {
                args.Mesaj = "Dorlaria hareket kaydı, Stok satır sayısı doğrulanamdı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -106;
            }

            foreach (DataRow satir in dt.Rows)
            {
                // Remote rows are paired with local lines by cha_satir_no = satirno - 1. A remote
                // row with no local partner gives -121.
                int satirNo = Convert.ToInt32(satir["cha_satir_no"]);
                StStokHar hareket = null;

                foreach (var har in bilgi.Hareketler)
                {
                    if (har.satirno - 1 == satirNo)
                    {
                        hareket = har;
                        break;
                    }
                }

                if (hareket == null)
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Hareket kaydı bulunamadı ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -121;
                }

                decimal miktar = Convert.ToDecimal(satir["cha_miktari"]);

                // girisCikis 1 or 3 checks the incoming quantity. Every other value checks the
                // outgoing one.
                if (BelgeTipi.girisCikis == 1 || BelgeTipi.girisCikis == 3)
                {
                    if (miktar != hareket.girismiktar)
                    {
                        args.Mesaj = "Dorlaria hareket kaydı, Stok miktarı doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                        Genel.LogYazdir2(args.Mesaj);
                        return -122;
                    }
                }
                else if (miktar != hareket.cikismiktar)
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Stok miktarı doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -123;
                }

                if (Convert.ToString(satir["cha_evrak_tip"]) != Convert.ToString(BelgeTipi.telteRiaTipi))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, cha_evrak_tip doğrulanamadı" + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -125;
                }

                // Withholding details are kept in CARI_HESAP_HAREKETLERI_EK, keyed by the cari
                // row's RECno. The VAT slot and withholding checks below run once per EK row, so a
                // row without an EK record skips them.
                int cha_RECno = Convert.ToInt32(satir["cha_RECno"]);

                var dk = DorlariaUtils.MsSQLGetAsTable($@"select cha_Tevkifat_turu, cha_tevkifat4102,cha_tevkifat4105, cha_tevkifat491, cha_tevkifat3105, cha_tevkifat391, cha_tevkifat2105,
                    cha_tevkifat291, cha_Tevkifat_turu
                    from [dbo].[CARI_HESAP_HAREKETLERI_EK] 
                    where chaek_related_RECno = {cha_RECno}", sConn);

                foreach (DataRow ek in dk.Rows)
                {
                    // For each rate, the row must carry the slot's pointer and the line's kdv in
                    // that slot, or the result is -123. Withholding 510 must show type 9 and the
                    // matching ...105 field, and 910 must show type 2 and the ...91 field, or the
                    // result is -124. Other withholding ids are not checked.
                    if (hareket.kdvorani == 0.18m)
                    {
                        if (Convert.ToString(satir["cha_vergipntr"]) != "4" || Convert.ToDecimal(satir["cha_vergi4"]) != hareket.kdv.Value)
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -123;
                        }

                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "9")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat4105"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat4105 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "2")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat491"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat491 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                    }
                    else if (hareket.kdvorani == 0.01m)
                    {
                        if (Convert.ToString(satir["cha_vergipntr"]) != "2" || Convert.ToDecimal(satir["cha_vergi2"]) != hareket.kdv.Value)
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -123;
                        }

                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "9")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat2105"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat2105 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "2")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat291"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat291 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                    }
                    else if (hareket.kdvorani == 0.08m)
                    {
                        if (Convert.ToString(satir["cha_vergipntr"]) != "3" || Convert.ToDecimal(satir["cha_vergi3"]) != hareket.kdv.Value)
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -123;
                        }

                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "9")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat3105"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat3105 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "2")
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                            if (Convert.ToDecimal(ek["cha_tevkifat391"]) != hareket.tevkifat.Value)
                            {
                                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat391 ! " + bilgi.Baslik.ststokharbaslikid;
                                Genel.LogYazdir2(args.Mesaj);
                                return -124;
                            }
                        }
                    }
                    else
                    {
                        // Lines at any other rate, 0 included, must show withholding type 0 and
                        // nothing in slot 4.
                        if (Convert.ToString(ek["cha_Tevkifat_turu"]) != "0")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }

                        if (Convert.ToDecimal(satir["cha_vergi4"]) != 0)
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -123;
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Reports whether the package already has rows for the header's series, number and type,
        /// using the service lookup for package types 63 and 0. Other types and a null load return
        /// false, with mesaj giving the reason.
        /// </summary>
        public static bool DorlariaBelgeVarmi(int stStokHarBaslikId, ref string mesaj, NpgsqlConnection conn)
        {
            var bilgi = new StokHarUtils().StStokHarBilgiYukle(stStokHarBaslikId, conn);

            if (bilgi == null)
            {
                mesaj = "Belge kaydı bulunamadı ! ";
                return false;
            }

            bool sonuc = false;
            mesaj = "Bu belge tipi için doğrulama kodları henüz yazılmamış";

            var st = bilgi.Hareketler[0].satirtipi;

            var bt = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), conn);

            if (bt.telteRiaTipi == 63)
            {
                var args = new DorlariaKomutArg(DorlariaKomutTipleri.HizmetSatisFaturaGonder, stStokHarBaslikId);
                args.genel = null;
                args.Conn = conn;

                sonuc = DorlariaHizmetkFaturasiVarmi(null, bilgi, bt, args);
                mesaj = args.Mesaj;
            }
            else if (bt.telteRiaTipi == 0)
            {
                var args = new DorlariaKomutArg(DorlariaKomutTipleri.HizmetAlisFaturaGonder, stStokHarBaslikId);
                args.genel = null;
                args.Conn = conn;
                sonuc = DorlariaHizmetkFaturasiVarmi(null, bilgi, bt, args);
                mesaj = args.Mesaj;
            }

            return sonuc;

        }

        /// <summary>
        /// Only checks that rows exist, using the same guards and query as the service validator.
        /// It returns true when at least one row matches. False covers a missing series, a missing
        /// number and no rows alike, so Mesaj tells them apart.
        /// </summary>
        public static bool DorlariaHizmetkFaturasiVarmi(SqlConnection sConn, StStokHarBilgi bilgi, BelgeTipleri BelgeTipi, DorlariaKomutArg args)
        {
            if (sConn == null)
                sConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, args.Conn);

            if (string.IsNullOrEmpty(bilgi.Baslik.faturaseri))
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı ! Seri tanımlı değil " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return false;
            }

            if (bilgi.Baslik.faturano == null || bilgi.Baslik.faturano == 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı ! Fatura no tanımlı değil " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return false;
            }


            var dt = DorlariaUtils.MsSQLGetAsTable(string.Format(@"select cha_RECno, cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira, cha_d_kur, 
                cha_altd_kur, cha_meblag, cha_aratoplam, cha_vergi1, cha_vergi2, cha_vergi3, cha_vergi4, cha_vergi5,
                    cha_vergi6, cha_vergi7, cha_vergi8, cha_vergi9, cha_vergi10, cha_tevkifat_toplam,
                    cha_satir_no, cha_miktari, cha_vergipntr
                        from  [dbo].[CARI_HESAP_HAREKETLERI] 
                        where cha_evrakno_seri = {0}
                        and cha_evrakno_sira = '{1}'
                        and cha_evrak_tip = {2}", MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri), bilgi.Baslik.faturano.ToString(), BelgeTipi.telteRiaTipi), sConn);


            if (dt.Rows.Count == 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı Bulunamadı " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Belgeyi Mikroya Gönderir
        /// </summary>
        /// <param name="komutArgs">Gönderilecek Komut Argüman Paketi</param>
        /// <returns></returns>
        public DorlariaKomutArg HizmetFaturasiGonder(DorlariaKomutArg komutArgs)
        {

            // Builds one cari row per line, imports the document under the same lock as the goods
            // path and validates it with DorlariaHizmetkFaturasiGonderDogrula. The outcome is
            // always written back to the command row: 40 for a result of 0 and 30 otherwise. If
            // the load returns null, the next line throws and TelteRiaIslem reports -158.
            lock (_object)
            {
                var bilgi = new StokHarUtils().StStokHarBilgiYukle(komutArgs.ZalrilioMasterId, komutArgs.Conn);
                // BelgeTipi is stored on the header so the approval step at the end can read onay1
                // to onay4. A second instance for the same id, belgeTipi, drives the mapping.
                bilgi.Baslik.BelgeTipi = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), komutArgs.Conn);

                // A missing series or any topotv above 0 returns at once with Sonuc -1.
                if (string.IsNullOrEmpty(bilgi.Baslik.faturaseri))
                {
                    komutArgs.Mesaj = "Fatura Seri No Boş";
                    komutArgs.Sonuc = -1;
                    return komutArgs;
                }

                if (bilgi.Baslik.topotv > 0)
                {
                    komutArgs.Mesaj = "ÖTV bulunan faturaların Dorlaria'ya gönderim işlemi yapılamıyor.";
                    komutArgs.Sonuc = -1;
                    return komutArgs;
                }
                prj1.utils.Genel.LogYazdir2("HizmetFaturasiGonder", "DEBUG-LOG");
                long? yeniNumara = null;

                var belgeTipi = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), komutArgs.Conn);

                SqlConnection dorlariaSConn = null;

                // Numbering follows the goods path: with no stored number, one more than the
                // highest cha_evrakno_sira for this series and type; with a stored number, a
                // duplicate check.
                if (bilgi.Baslik.faturano == null || bilgi.Baslik.faturano <= 0)
                {
                    if (dorlariaSConn == null)
                    {
                        dorlariaSConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, komutArgs.Conn);
                    }

                    DataTable dt = DorlariaUtils.MsSQLGetAsTable($@"select max(cha_evrakno_sira) 
                                from [CARI_HESAP_HAREKETLERI] 
                                where cha_evrakno_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                and cha_evrak_tip = {belgeTipi.telteRiaTipi}", dorlariaSConn);

                    // MAX over no matching rows gives one NULL row and so number 1. A highest
                    // number of 41 gives 42.
                    if (dt.Rows.Count == 0)
                    {
                        yeniNumara = 1;
                    }
                    else
                    {
                        var dr = dt.Rows[0];
                        if (dr[0] == DBNull.Value)
                        {
                            yeniNumara = 1;
                        }
                        else
                        {

                            yeniNumara = MyFunctions.TamSayiOlarak(dr[0]) + 1;
                        }
                    }
                }
                else
                {
                    yeniNumara = bilgi.Baslik.faturano;
                    if (dorlariaSConn == null)
                        dorlariaSConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, komutArgs.Conn);


                    // An existing row with the stored number, series and type stops the send with
                    // -44 and appends the uuid to Mesaj.
                    if (DorlariaUtils.MsSQLGetAsTable($@"select 1
                                from [CARI_HESAP_HAREKETLERI] 
                                where cha_evrakno_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                and cha_evrak_tip = {belgeTipi.telteRiaTipi} 
                                and cha_evrakno_sira = {long.Parse(yeniNumara.ToString())}
                                ", dorlariaSConn).Rows.Count > 0)
                    {
                        komutArgs.Mesaj = "  -- BU SERİ VE NOYA SAHİP BELGE MIKRAO'DA ZATEN MEVCUT ! -- ";
                        komutArgs.Mesaj += komutArgs.Uuid;
                        komutArgs.Sonuc = -44;
                        return komutArgs;
                    }
                }

                // The number is stored on the header before the XML is built, because validation
                // reads faturano from this object.
                bilgi.Baslik.faturano = yeniNumara;

                #region XML Olustur
                //XMLE Çevir
                var evrakKart = new telteria.DorlariaFaturaHizmet();
                evrakKart.Evrak = 11;

                // HizmetFaturasimi chooses between the service and the goods descriptions. Within
                // each pair, returns reverse the direction: a sales return is described as a
                // purchase and a purchase return as a sale. A command type outside these pairs
                // leaves EvrakDesc unset.
                if (bilgi.HizmetFaturasimi())
                {
                    if (komutArgs.Komut == DorlariaKomutTipleri.HizmetAlisFaturaGonder
                        || komutArgs.Komut == DorlariaKomutTipleri.HizmetSatisIadeFaturaGonder)
                        evrakKart.EvrakDesc = "Hizmet Alış Faturası Evrağı";
                    else if (komutArgs.Komut == DorlariaKomutTipleri.HizmetSatisFaturaGonder
                        || komutArgs.Komut == DorlariaKomutTipleri.HizmetAlisIadeFaturaGonder)
                        evrakKart.EvrakDesc = "Hizmet Satış Faturası Evrağı";

                }
                else
                {
                    if (komutArgs.Komut == DorlariaKomutTipleri.MalAlisFaturaGonder
                     || komutArgs.Komut == DorlariaKomutTipleri.MalSatisIadeFaturaGonder)
                        evrakKart.EvrakDesc = "Stok Alış Faturası Evrağı";
                    else if (komutArgs.Komut == DorlariaKomutTipleri.MalSatisFaturaGonder
                        || komutArgs.Komut == DorlariaKomutTipleri.MalAlisIadeFaturaGonder)
                        evrakKart.EvrakDesc = "Stok Satış Faturası Evrağı";

                }

                // One row per line, stored at satirno - 1. Lines must be numbered 1 to Count, or
                // the store below throws or leaves a null row.
                evrakKart.row = new telteria.DorlariaRow[bilgi.Hareketler.Count];

                foreach (var hareket in bilgi.Hareketler)
                {
                    var row = new telteria.DorlariaRow();

                    row.cha_satir_no = hareket.satirno - 1;

                    // satirtipi 1 sends cha_kasa_hizmet "5". Any other line needs a hizmetid, and
                    // that service's hzmKasaTipId becomes the value; a null hizmetid throws on
                    // .Value.
                    if (hareket.satirtipi == 1)
                        row.cha_kasa_hizmet = "5";
                    else
                    {
                        var hzmtInfo = MeldeVik.utils.HizmetUtils.HizmetBilgiAl(hareket.hizmetid.Value, komutArgs.Conn);
                        row.cha_kasa_hizmet = Convert.ToString(hzmtInfo.hzmKasaTipId);
                    }

                    // satirtipi 2 takes its code from DorlariaMuhasebeKodu for the header's
                    // company. Every other line sends its stokmuhasebekodu.
                    if (hareket.satirtipi == 2)
                        row.cha_kasa_hizkod = hareket.DorlariaMuhasebeKodu(bilgi.Baslik.sirket.Value, komutArgs.Conn);
                    else
                        row.cha_kasa_hizkod = hareket.stokmuhasebekodu;

                    // Same currency mapping as the goods path: TL 0 with rate 1, USD 1 and EUR 3
                    // with the header rate and group 1, and -4 for anything else. No detail fields
                    // exist on this path.
                    if (bilgi.Baslik.parabirimi == "TL")
                    {
                        row.cha_d_cins = "0";
                        row.cha_d_kur = 1;
                        row.cha_grupno = "0";

                    }
                    else if (bilgi.Baslik.parabirimi == "USD")
                    {
                        row.cha_d_cins = "1";
                        row.cha_d_kur = bilgi.Baslik.dovizkuru.Value;
                        row.cha_grupno = "1";
                    }
                    else if (bilgi.Baslik.parabirimi == "EUR")
                    {
                        row.cha_d_cins = "3";
                        row.cha_d_kur = bilgi.Baslik.dovizkuru.Value;
                        row.cha_grupno = "1";
                    }
                    else
                    {
                        komutArgs.Mesaj = "DALLEREN DÖVİZ CİNSİ KARŞILIĞI BULUNAMADI !";
                        komutArgs.Sonuc = -4;
                        return komutArgs;
                    }
                    row.cha_altd_kur = Convert.ToDecimal(MeldeVik.utils.DovizKuruAl.KurAl(bilgi.Baslik.faturatarihi.Value, "USD", komutArgs.Conn));
                    row.cha_tarihi = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");

                    row.cha_belge_tarih = bilgi.Baslik.faturatarihi.Value.ToString("d.MM.yyyy");
                    row.cha_aciklama = hareket.aciklama;


                    // The quantity follows girisCikis: 1 or 3 takes the incoming quantity and 2
                    // the outgoing one. Any other value ends with -3.
                    if (belgeTipi.girisCikis == 1 || belgeTipi.girisCikis == 3)
                    {
                        row.cha_miktari = hareket.girismiktar.Value;
                    }
                    else if (belgeTipi.girisCikis == 2)
                    {
                        row.cha_miktari = hareket.cikismiktar.Value;
                    }
                    else
                    {
                        komutArgs.Mesaj = "Belge borç alacak durumu belirlenmedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }

                    // Same rate-to-slot and withholding mapping as the goods path. Values are
                    // assigned, not added, because each line has its own row.
                    if (hareket.kdvorani == 0.18m)
                    {
                        row.cha_vergi4 = hareket.kdv.Value;
                        row.cha_vergipntr = "4";

                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat4105 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            row.cha_tevkifat491 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }

                    }
                    else if (hareket.kdvorani == 0.01m)
                    {
                        row.cha_vergi2 = hareket.kdv.Value;
                        row.cha_vergipntr = "2";
                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat2105 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            row.cha_tevkifat291 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }
                    }
                    else if (hareket.kdvorani == 0)
                    {
                        row.cha_vergi1 = 0;
                        row.cha_vergipntr = "1";
                    }
                    else if (hareket.kdvorani == 0.08m)
                    {
                        row.cha_vergi3 = hareket.kdv.Value;
                        row.cha_vergipntr = "3";
                        if (bilgi.Baslik.sttevkifattanimid == 510)
                        {
                            row.cha_tevkifat3105 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 9;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid == 910)
                        {
                            row.cha_tevkifat391 = hareket.tevkifat.Value;
                            row.cha_Tevkifat_turu = 2;
                        }
                        else if (bilgi.Baslik.sttevkifattanimid != null)
                        {
                            komutArgs.Mesaj = "Tevkifat Dorlaria karşılığı bulunamadı !";
                            komutArgs.Sonuc = -3;
                            return komutArgs;
                        }
                    }
                    else
                    {
                        komutArgs.Mesaj = "KDV Oranı için dorlaria karşılığı tesbit edilemedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }

                    // tutar and aratoplam go on each row as they are. The validator sums them
                    // across rows and compares them with the header totals.
                    row.cha_meblag = hareket.tutar.Value;
                    row.cha_aratoplam = hareket.aratoplam.Value;

                    if (belgeTipi.cariBorcAlacak == 2)
                        row.cha_tip = "1";
                    else if (belgeTipi.cariBorcAlacak == 1)
                        row.cha_tip = "0";
                    else
                    {
                        komutArgs.Mesaj = "Belge borç alacak durumu belirlenmedi";
                        komutArgs.Sonuc = -3;
                        return komutArgs;
                    }

                    int dorlariaSubeNo = 0;

                    if (belgeTipi.telteRiaTipi == 63)
                    {
                        DataTable dt = prj1.MyDBUtils.GetAsTable($@"SELECT mikrosube FROM
                            kullanicilar where userkodu = {MyFunctions.SQLEscapeText(komutArgs.Userkodu)} 
                                and exists(select 1 
                                    from sirketler s 
                                    where s.sirket = {bilgi.Baslik.sirket} 
                                        and s.mikrosube = 1)
                        ", komutArgs.Conn);

                        if (dt.Rows.Count > 0)
                        {
                            dorlariaSubeNo = prj1.utils.MyFunctions.TamSayiOlarak(dt.Rows[0]["mikrosube"]);
                        }
                    }


                    // The returns flag comes from BelgeTipleri.iade: 1 sends "1", and any other
                    // value sends "0".
                    if (belgeTipi.iade == 1)
                        row.cha_normal_Iade = "1";
                    else
                        row.cha_normal_Iade = "0";

                    row.cha_evrak_tip = Convert.ToString(belgeTipi.telteRiaTipi);
                    row.cha_evrakno_seri = bilgi.Baslik.faturaseri;
                    row.cha_evrakno_sira = Convert.ToString(yeniNumara);

                    var mikHeslapbilgi = DorlariaCariUtils.GetDorlariaHesapBilgi(komutArgs.Conn, bilgi.Baslik.sirket.Value, bilgi.Baslik.parabirimi, bilgi.Baslik.muhasebekodu, bilgi.Baslik.muhHesapTipi);

                    if (mikHeslapbilgi == null)
                    {
                        komutArgs.Mesaj = "Muhasebe eşleştirmesi bulunamadı.";
                        komutArgs.Sonuc = -2;
                        return komutArgs;
                    }

                    if (mikHeslapbilgi.cari_cari_kilitli_flg)
                    {
                        komutArgs.Mesaj = "Bu hesap Dorlaria'da kilitlenmiştir..";
                        komutArgs.Sonuc = -11;
                        return komutArgs;
                    }

                    row.cha_kod = bilgi.Baslik.muhasebekodu;
                    row.cha_ciro_cari_kodu = mikHeslapbilgi.cha_ciro_cari_kodu();
                    row.cha_cari_cins = mikHeslapbilgi.cha_cari_cinsi();
                    row.cha_tpoz = mikHeslapbilgi.cha_tpoz();
                    if (bilgi.Baslik.vadegun != null)
                        row.cha_vade = (bilgi.Baslik.vadegun * -1).ToString();

                    row.cha_firmano = 0;
                    row.cha_subeno = dorlariaSubeNo;
                    row.cha_cinsi = "8";

                    // Each row's withholding total equals its line's tevkifat, including zero-rate
                    // lines.
                    row.cha_tevkifat_toplam = hareket.tevkifat.Value;




                    // The e-document kind is sent only when the header has one.
                    if (bilgi.Baslik.ebelgecinsi != null)
                        row.cha_ebelge_cinsi = Convert.ToString(bilgi.Baslik.ebelgecinsi);

                    evrakKart.row[hareket.satirno - 1] = row;

                }


                // Header notes are attached to the last row. This needs at least one line, because
                // an empty list makes the index -1.
                if (!string.IsNullOrEmpty(bilgi.Baslik.aciklama))
                {
                    string[] aciklamalar = bilgi.Baslik.aciklama.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                    evrakKart.row[bilgi.Hareketler.Count - 1].Aciklamalar = new telteria.TelteRiaAciklamalarAciklama[aciklamalar.Length];

                    for (int i = 0; i < aciklamalar.Length; i++)
                    {
                        var ml = new telteria.TelteRiaAciklamalarAciklama();
                        ml = new telteria.TelteRiaAciklamalarAciklama();
                        ml.Value = aciklamalar[i];

                        evrakKart.row[bilgi.Hareketler.Count - 1].Aciklamalar[i] = ml;

                    }

                }



                var xns = new XmlSerializerNamespaces();
                xns.Add("", "");

                XmlSerializer xser = new XmlSerializer(typeof(telteria.DorlariaFaturaHizmet));


                Encoding enc = Encoding.GetEncoding("windows-1254");


                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Encoding = enc;
                xws.Indent = true;
                xws.OmitXmlDeclaration = false;
                // Unlike the goods path, a serialization failure is not caught here. It leaves the
                // lock as an exception, and TelteRiaIslem turns it into -158.
                using (System.IO.MemoryStream m = new MemoryStream())
                {
                    using (XmlWriter xwr = XmlWriter.Create(m, xws))
                    {
                        xser.Serialize(xwr, evrakKart, xns);
                    }

                    string s = enc.GetString(m.ToArray());
                    // A copy of the exported XML is saved before login, named by header id and a
                    // timestamp in 12-hour form with an AM/PM designator, so each attempt keeps
                    // its own file. If the folder does not exist, WriteAllText throws and the send
                    // stops before login.
                    System.IO.File.WriteAllText($@"c:\Zalrilio2Data\xmlExp_{bilgi.Baslik.ststokharbaslikid} {DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss-tt")}.xml", s);
                    prj1.utils.Genel.LogYazdir2("Dorlaria Login Call.", "LOG-DORLARIA");

                    #endregion


                    #region Dorlaria'dan gönder

                    // The import runs between one LogIn and the LogOff in the finally block. Login
                    // uses the queuing user, the company and the invoice year, and -1 ends with
                    // -2.
                    DorlariaServer.Server = null;
                    var result = DorlariaServer.Server.LogIn(komutArgs.Userkodu, bilgi.Baslik.sirket.Value, bilgi.Baslik.faturatarihi.Value.Year, komutArgs.Conn);
                    if (result == -1)
                    {
                        komutArgs.Mesaj = "Dorlaria bağlantı hatası.";
                        komutArgs.Sonuc = -2;
                        return komutArgs;
                    }

                    // The log line records the current user next to the queuing user and the
                    // package user code, so a mismatch between them shows up in the log.
                    prj1.utils.Genel.LogYazdir2($@"LOGİN OK - .GuvenlikUtil.LoggedUser: {prj1.utils.GuvenlikUtil.LoggedUser} komutArgs.Userkodu: {komutArgs.Userkodu}{DorlariaServer.Server.DorlariaUserkodu} ststokharbaslikid:%{komutArgs.ZalrilioMasterId}% #{komutArgs.Uuid}", "LOG-DORLARIA");

                    string logsout;
                    try
                    {
                        // The log file name carries the same kind of timestamp, and HataIslem
                        // reads exactly this path after the import.
                        logsout = $@"c:\Zalrilio2Data\mikrolog_{bilgi.Baslik.ststokharbaslikid} {DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss-tt")}.xml";
                        result = DorlariaServer.Server.MyeMain.EvrakImportXMLStr2(s, null, logsout);
                    }
                    finally
                    {
                        DorlariaServer.Server.LogOff();
                        DorlariaServer.Server = null;
                    }

                    // A non-zero import code becomes Sonuc, and Mesaj gets its HataMesaj text plus
                    // the warnings from the log file.
                    komutArgs.Sonuc = result;
                    if (result != 0)
                    {
                        komutArgs.Mesaj += HataMesaj(result, false) + "\n";

                        komutArgs.Mesaj += HataIslem(komutArgs.Uuid, logsout);
                    }
                    else
                    {
                        // With import code 0, any UYARI in the log turns the result into -99.
                        var hataIslem = HataIslem(komutArgs.Uuid, logsout);
                        if (!string.IsNullOrEmpty(hataIslem))
                        {
                            result = -99;
                            komutArgs.Mesaj += hataIslem;
                            komutArgs.Sonuc = result;
                        }

                        // Validation reuses the connection opened for numbering and reads the
                        // faturano assigned above.
                        int dogrulamaSonuc = DorlariaHizmetkFaturasiGonderDogrula(dorlariaSConn, bilgi, belgeTipi, komutArgs);

                        // A negative validation result writes extdurumid 5 at once. For codes from
                        // -102 to -150, the block below writes it again together with the number
                        // and the approvals. For -101 only this write happens.
                        if (dogrulamaSonuc < 0)
                        {
                            string sqlggg = @"update st_stok_har_baslik 
                                    SET extdurumid = {0}
                                    where ststokharbaslikid = {1}";

                            MyDBUtils.execSQL(string.Format(sqlggg, 5, MyFunctions.SQLEscapeText(komutArgs.ZalrilioMasterId.ToString())), komutArgs.Conn);

                            result = dogrulamaSonuc;
                            komutArgs.Mesaj += "Dorlaria'ya kayıt İşlemi Doğrulanamadı!";
                            komutArgs.Sonuc = dogrulamaSonuc;
                        }

                        // result is still 0 only when the log had no warnings and validation
                        // passed.
                        if (result == 0)
                        {
                            komutArgs.Mesaj += "Dorlaria'ya kayıt İşlemi Başarılı";
                        }
                    }

                    // The range rule is the same as in the goods path. For example, -103 stores
                    // the number, stamps the approvals, refreshes the orders and leaves extdurumid
                    // at 5, while -101 skips all of this.
                    if (result == 0 || (result <= -102 && result >= -150) || result == -99)
                    {

                        bilgi.Baslik.faturano = yeniNumara;


                        string mlt = "";

                        // Approval stamps here use komutArgs.Userkodu, the user who queued the
                        // command, while the goods path uses GuvenlikUtil.LoggedUser.
                        if ((int)bilgi.Baslik.BelgeTipi.onay1 > 0 && bilgi.Baslik.onay1userkodu == null)
                            mlt += ", onay1userkodu = " + MyFunctions.SQLEscapeText(komutArgs.Userkodu) + ", onay1zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay2 > 0 && bilgi.Baslik.onay2userkodu == null)
                            mlt += ", onay2userkodu = " + MyFunctions.SQLEscapeText(komutArgs.Userkodu) + ", onay2zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay3 > 0 && bilgi.Baslik.onay3userkodu == null)
                            mlt += ", onay3userkodu = " + MyFunctions.SQLEscapeText(komutArgs.Userkodu) + ", onay3zaman = now() ";

                        if ((int)bilgi.Baslik.BelgeTipi.onay4 > 0 && bilgi.Baslik.onay4userkodu == null)
                            mlt += ", onay4userkodu = " + MyFunctions.SQLEscapeText(komutArgs.Userkodu) + ", onay4zaman = now() ";


                        string sql = @"update st_stok_har_baslik 
                                    SET extdurumid = {0},
                                        faturano = {1}
                                        {3}
                                where ststokharbaslikid = {2}";

                        MyDBUtils.execSQL(string.Format(sql, result == 0 ? 20 : 5, yeniNumara, MyFunctions.SQLEscapeText(komutArgs.ZalrilioMasterId.ToString()), mlt), komutArgs.Conn);

                        var dtss = MyDBUtils.GetAsTable(@"select siparisid
                                from ft_eslestir_baslik eb, ft_eslestir e
                                where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                and e.siparisid is not null
                                and eb.ststokharbaslikid = " + bilgi.Baslik.ststokharbaslikid, komutArgs.Conn);

                        foreach (DataRow siprow in dtss.Rows)
                        {
                            // Each linked order's faturaserino and faturano are rebuilt from all
                            // headers matched to it with eb.durumid >= 10, and log_trg and
                            // nhversion are raised by one.
                            MyDBUtils.execSQL($@"
			                UPDATE siparis s
                            set log_trg = log_trg +1,
                            	nhversion = nhversion + 1,
                                faturaserino = (
                                    select string_agg(sb.faturaseri,',') from
                                    (
                                        select sb.faturaseri
                                        from ft_eslestir_baslik eb, ft_eslestir e, st_stok_har_baslik sb
                                        where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                        and eb.ststokharbaslikid = sb.ststokharbaslikid
                                        and siparisid = {Convert.ToString(siprow["siparisid"])}
                                        and eb.durumid >= 10
                                        group by sb.faturaseri                               
								    ) sb
                                )
                                ,                        
                                faturano = (select string_agg(sb.faturano::character varying,',') from
                                    (
                                        select sb.faturano
                                        from ft_eslestir_baslik eb, ft_eslestir e, st_stok_har_baslik sb
                                        where eb.fteslestirbaslikid = e.fteslestirbaslikid
                                        and eb.ststokharbaslikid = sb.ststokharbaslikid
                                        and siparisid = {Convert.ToString(siprow["siparisid"])}
                                        and eb.durumid >= 10
                                        group by sb.faturano
                                    ) sb
                                )
                               where s.siparisid = {Convert.ToString(siprow["siparisid"])}                     
                                    ", komutArgs.Conn);

                        }

                        // Only a result of 0 marks the command 40.
                        if (result == 0)
                        {
                            MyDBUtils.execSQL($@"UPDATE  dorlaria.dorlaria_komutlari k 
                                        SET durumkodid = {40}
                                    where k.komutuuid = {MyFunctions.SQLEscapeText(komutArgs.Uuid)}", komutArgs.Conn);
                        }
                    }

                    // Every non-zero result, warnings (-99) included, marks the command 30.
                    if (result != 0)
                    {
                        MyDBUtils.execSQL($@"UPDATE  dorlaria.dorlaria_komutlari k 
                                    SET durumkodid = {30}
                                where k.komutuuid = {MyFunctions.SQLEscapeText(komutArgs.Uuid)}", komutArgs.Conn);
                    }

                    return komutArgs;

                    #endregion
                }
            }
        }

        /// <summary>
        /// Compares a goods import with the snapshot. It checks the cari rows' totals, then each
        /// STOK_HAREKETLERI line's quantity, VAT pointer, withholding type and kdv. Finally it
        /// checks the withholding sums per slot against the EK rows. The first mismatch sets Mesaj,
        /// logs it and returns its code; 0 means every check passed.
        /// </summary>
        public static int DorlariaStokFaturasiGonderDogrula(SqlConnection sConn, StStokHarBilgi bilgi, BelgeTipleri BelgeTipi, DorlariaKomutArg args)
        {
            if (sConn == null)
                sConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, args.Conn);

            // This query places the number unquoted and reads only the total columns, because the
            // line checks below use the stock lines.
            var dt = DorlariaUtils.MsSQLGetAsTable(string.Format(@"select cha_RECno, cha_evrak_tip, cha_evrakno_seri, cha_evrakno_sira, cha_d_kur, 
                cha_altd_kur, cha_meblag, cha_aratoplam, cha_vergi1, cha_vergi2, cha_vergi3, cha_vergi4, cha_vergi5,
                    cha_vergi6, cha_vergi7, cha_vergi8, cha_vergi9, cha_vergi10, cha_tevkifat_toplam

                        from  [dbo].[CARI_HESAP_HAREKETLERI] 
                        where cha_evrakno_seri = {0}
                        and cha_evrakno_sira = {1}
                        and cha_evrak_tip = {2}", MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri), bilgi.Baslik.faturano.ToString(), BelgeTipi.telteRiaTipi), sConn);

            if (dt.Rows.Count == 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı doğrulanamadı" + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -101;
            }

            // A local total of 177 must equal the sum of cha_meblag over all matched cari rows, or
            // the result is -102.
            var sumMeblag = Convert.ToDecimal(dt.Compute("Sum(cha_meblag)", ""));
            if (bilgi.Baslik.toptutar != sumMeblag)
            {
                args.Mesaj = "Dorlaria hareket kaydı, mablağ doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -102;
            }

            var toaratoplam = Convert.ToDecimal(dt.Compute("Sum(cha_aratoplam)", ""));
            if (bilgi.Baslik.toparatoplam != toaratoplam)
            {
                args.Mesaj = "Dorlaria hareket kaydı, mablağ doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -103;
            }

            // KDV is the sum of slots 1 to 4, the only slots the send fills.
            var topvergi = Convert.ToDecimal(dt.Compute("Sum(cha_vergi1) + Sum(cha_vergi2) + Sum(cha_vergi3) + Sum(cha_vergi4)", ""));
            if (bilgi.Baslik.topkdv != topvergi)
            {
                args.Mesaj = "Dorlaria hareket kaydı, KDV vergisi toplamı doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -104;
            }

            var tevkifatToplam = Convert.ToDecimal(dt.Compute("Sum(cha_tevkifat_toplam)", ""));
            if (bilgi.Baslik.toptevkifat != tevkifatToplam)
            {
                args.Mesaj = "Dorlaria hareket kaydı, tevkifat toplamı doğrulanamadı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -105;
            }

            // Stock lines are matched by series and number only. Their count must equal the local
            // line count, or the result is -106.
            var dtStok = DorlariaUtils.MsSQLGetAsTable(string.Format(@"select sth_satirno, sth_evraktip,
                        sth_stok_doviz_kuru, sth_miktar,sth_miktar2,sth_birim_pntr,sth_tutar,
                        sth_vergi_pntr, sth_vergi, sth_maliyet_ana, sth_maliyet_orjinal, sth_Tevkifat_turu 
                        from STOK_HAREKETLERI
                        where sth_evrakno_seri = {0}
                        and sth_evrakno_sira = {1}", MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri), bilgi.Baslik.faturano.ToString()), sConn);

            if (bilgi.Hareketler.Count != dtStok.Rows.Count)
            {
                args.Mesaj = "Dorlaria hareket kaydı, Stok satır sayısı doğrulanamdı. " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -106;
            }

            decimal tevkifat4105 = 0;
            decimal tevkifat491 = 0;
            decimal tevkifat2105 = 0;
            decimal tevkifat291 = 0;
            decimal tevkifat3105 = 0;
            decimal tevkifat391 = 0;

            foreach (DataRow satir in dtStok.Rows)
            {
                int satirNo = Convert.ToInt32(satir["sth_satirno"]);
                StStokHar hareket = null;

                foreach (var har in bilgi.Hareketler)
                {
                    if (har.satirno - 1 == satirNo)
                    {
                        hareket = har;
                        break;
                    }
                }

                if (hareket == null)
                {
                    args.Mesaj = "Dorlaria hareket kaydı, stok hareketi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -121;
                }

                decimal miktar = Convert.ToDecimal(satir["sth_miktar"]);

                // Here only girisCikis 1 compares the incoming quantity. Every other value, 3
                // included, compares the outgoing one.
                if (BelgeTipi.girisCikis == 1)
                {
                    if (miktar != hareket.girismiktar)
                    {
                        args.Mesaj = "Dorlaria hareket kaydı, Stok miktarı doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                        Genel.LogYazdir2(args.Mesaj);
                        return -122;
                    }
                }
                else if (miktar != hareket.cikismiktar)
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Stok miktarı doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -123;
                }

                // Each rate must show its pointer (4, 2 or 3). Withholding 510 must show type 9
                // and 910 type 2. The line's tevkifat is added to the bucket for that rate and
                // definition.
                if (hareket.kdvorani == 0.18m)
                {
                    if (Convert.ToString(satir["sth_vergi_pntr"]) != "4")
                    {
                        args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                        Genel.LogYazdir2(args.Mesaj);
                        return -123;
                    }

                    if (bilgi.Baslik.sttevkifattanimid == 510)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "9")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        // The buckets are later compared with the EK sums. For example, two 18%
                        // lines under 510 with tevkifat 9 and 6 make tevkifat4105 15.
                        tevkifat4105 += hareket.tevkifat.Value;
                    }
                    else if (bilgi.Baslik.sttevkifattanimid == 910)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "2")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        tevkifat491 += hareket.tevkifat.Value;
                    }
                }
                else if (hareket.kdvorani == 0.01m)
                {
                    if (Convert.ToString(satir["sth_vergi_pntr"]) != "2")
                    {
                        args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                        Genel.LogYazdir2(args.Mesaj);
                        return -123;
                    }

                    if (bilgi.Baslik.sttevkifattanimid == 510)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "9")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        tevkifat2105 += hareket.tevkifat.Value;
                    }
                    else if (bilgi.Baslik.sttevkifattanimid == 910)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "2")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        tevkifat291 += hareket.tevkifat.Value;
                    }
                }
                else if (hareket.kdvorani == 0.08m)
                {
                    if (Convert.ToString(satir["sth_vergi_pntr"]) != "3")
                    {
                        args.Mesaj = "Dorlaria hareket kaydı, KDV Vergi Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                        Genel.LogYazdir2(args.Mesaj);
                        return -123;
                    }

                    if (bilgi.Baslik.sttevkifattanimid == 510)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "9")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        tevkifat3105 += hareket.tevkifat.Value;
                    }
                    else if (bilgi.Baslik.sttevkifattanimid == 910)
                    {
                        if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "2")
                        {
                            args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                            Genel.LogYazdir2(args.Mesaj);
                            return -124;
                        }
                        tevkifat391 += hareket.tevkifat.Value;
                    }
                }
                else if (Convert.ToString(satir["sth_Tevkifat_turu"]) != "0")
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat Tipi doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -124;
                }

                // Every stock line's sth_vergi must equal its local kdv, or the result is -124.
                if (Convert.ToDecimal(satir["sth_vergi"]) != hareket.kdv.Value)
                {
                    args.Mesaj = "Dorlaria hareket kaydı, KDV Miktarı doğrulanamadı! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -124;
                }
            }

            // The bucket totals are compared with the EK rows of the first matched cari row only.
            int cha_RECno = Convert.ToInt32(dt.Rows[0]["cha_RECno"]);

            var dk = DorlariaUtils.MsSQLGetAsTable($@"select cha_tevkifat4102,cha_tevkifat4105, cha_tevkifat491, cha_tevkifat3105, cha_tevkifat391, cha_tevkifat2105,
                    cha_tevkifat291 from [dbo].[CARI_HESAP_HAREKETLERI_EK] 
                    where chaek_related_RECno = {cha_RECno}", sConn);

            // All six buckets must match their EK sums, with a separate code for each. With no EK
            // rows, a positive toptevkifat gives -134, while zero or null passes.
            if (dk.Rows.Count > 0)
            {
                if (tevkifat4105 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat4105)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat4105 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -126;
                }

                if (tevkifat491 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat491)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat491 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -132;
                }

                if (tevkifat3105 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat3105)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat3105 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -127;
                }

                if (tevkifat391 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat391)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat391 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -128;
                }

                if (tevkifat2105 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat2105)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat2105 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -129;
                }

                if (tevkifat291 != Convert.ToDecimal(dk.Compute("Sum(cha_tevkifat291)", "")))
                {
                    args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat391 ! " + bilgi.Baslik.ststokharbaslikid;
                    Genel.LogYazdir2(args.Mesaj);
                    return -130;
                }
            }
            else if ((bilgi.Baslik.toptevkifat ?? 0) > 0)
            {
                args.Mesaj = "Dorlaria hareket kaydı, Tevkifat doğrulanamadı - cha_tevkifat391 ! " + bilgi.Baslik.ststokharbaslikid;
                Genel.LogYazdir2(args.Mesaj);
                return -134;
            }

            return 0;
        }

        /// <summary>
        /// Reads the import result file. It returns the joined UYARI texts from Row elements, empty
        /// when there are none. When no Row exists it returns the last child text of the Dorlaria
        /// element. An unreadable file gives a read-error text.
        /// </summary>
        public string HataIslem(string uuid, string dosyaAdi)
        {
            // Builds an XmlDataDocument from the import log file. Setting XmlResolver to null
            // keeps it from resolving external DTDs or entities while loading.
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.XmlResolver = null;
            XmlNodeList xmlnode;

            int i = 0;
            // The stream is opened before the try, so a missing or locked file throws to the
            // caller instead of producing the read-error text.
            FileStream fs = new FileStream(dosyaAdi, FileMode.Open, FileAccess.Read);
            try
            {
                xmldoc.Load(fs);



                xmlnode = xmldoc.GetElementsByTagName("Row");
                // Without Row elements, the log is treated as one failure message taken from the
                // Dorlaria element's last child. The date-range message is returned in a shortened
                // form.
                if (xmlnode.Count == 0)
                {
                    xmlnode = xmldoc.GetElementsByTagName("Dorlaria");

                    if (xmlnode[0].LastChild.InnerText.Contains("Evrak tarihi izin verilen tarih aralığı dışındadır"))
                    {
                        return "Evrak tarihi izin verilen tarih aralığı dışındadır";
                    }
                    return "Fatura Gönderim Hatası " + xmlnode[0].LastChild.InnerText;
                }
                string retVal = "";
                for (i = 0; i <= xmlnode.Count - 1; i++)
                {
                    string satirNo = xmlnode[i].ChildNodes.Item(0).InnerText.Trim();

                    var dk = "";

                    for (int a = 0; a < xmlnode[i].ChildNodes.Count; a++)
                    {
                        // Only children named UYARI contribute, joined by newlines. A non-empty
                        // return is what turns an import code of 0 into -99 in the send methods.
                        if (xmlnode[i].ChildNodes.Item(a).Name == "UYARI")
                        {
                            if (retVal != "")
                                retVal += "\n";
                            retVal += xmlnode[i].ChildNodes.Item(a).InnerText;
                        }

                        dk += xmlnode[i].ChildNodes.Item(a).Name + ":" + xmlnode[i].ChildNodes.Item(a).InnerText + "#";
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                return "sonuç XML okuma Hatası ! " + dosyaAdi;
            }
        }

        /// <summary>
        /// Loads the header and its document type, then passes them to the three-argument overload
        /// and returns its result.
        /// </summary>
        public static int EvrakAciklamaGonder(int stStokHarBaslikId, NpgsqlConnection conn)
        {
            var bilgi = new StokHarUtils().StStokHarBilgiYukle(stStokHarBaslikId, conn);

            var bt = new BelgeTipleri(Convert.ToInt32(bilgi.Baslik.belgetipid), conn);

            return EvrakAciklamaGonder(bilgi, bt, conn);

        }

        /// <summary>
        /// Returns the package account's cari_vdaire_no and cari_unvan1 joined by " - ", looked up
        /// by account code in the company's database. No match or several matches return fixed
        /// texts. The connection is opened here and closed after the query.
        /// </summary>
        public static string CariHesapUnvan(int sirket, string muhKodu, NpgsqlConnection conn)
        {

            var dorlariaConn = DorlariaUtils.GetDorlariaSirketConnection(sirket, conn);
            dorlariaConn.Open();
            // Both lookups are refreshed before HDorlariaVeriTabanlari is indexed by company to
            // build the database-qualified table name.
            DorlariaUtils.GetHashHDorlariaVeriTabanlari(conn);
            DorlariaUtils.GetHashHDorlariaParaBirimleri(conn);


            DataTable dtDorlariaBelge = DorlariaUtils.MsSQLGetAsTable($@" select cari_vdaire_no + ' - ' +  cari_unvan1 
                            from {DorlariaUtils.HDorlariaVeriTabanlari[sirket]}.dbo.CARI_HESAPLAR k
                            where cari_muh_kod = '{MyFunctions.SQLEscapeText(muhKodu, false)}'  ", dorlariaConn);
            dorlariaConn.Close();

            // Exactly one row is required. Zero rows and more than one each return their own fixed
            // text instead of a name.
            if (dtDorlariaBelge.Rows.Count == 0)
            {
                return "KAYIT BULUNAMDI";
            }
            else if (dtDorlariaBelge.Rows.Count > 1)
            {
                return "BİRDEN FAZLA KAYIT BULUNDU";
            }

            return Convert.ToString(dtDorlariaBelge.Rows[0][0]);
        }

        /// <summary>
        /// Same pattern as CariHesapUnvan, but it reads kas_isim from KASALAR rows with kas_tip 0
        /// and the given account code.
        /// </summary>
        public static string KasaHesapAdi(int sirket, string muhKodu, NpgsqlConnection conn)
        {
            var dorlariaConn = DorlariaUtils.GetDorlariaSirketConnection(sirket, conn);
            dorlariaConn.Open();
            DorlariaUtils.GetHashHDorlariaVeriTabanlari(conn);
            DorlariaUtils.GetHashHDorlariaParaBirimleri(conn);


            DataTable dtDorlariaBelge = DorlariaUtils.MsSQLGetAsTable($@" SELECT kas_isim 
                            FROM {DorlariaUtils.HDorlariaVeriTabanlari[sirket]}.dbo.KASALAR 
                            where kas_tip = 0 
                                and kas_muh_kod = '{MyFunctions.SQLEscapeText(muhKodu, false)}'", dorlariaConn);
            dorlariaConn.Close();

            if (dtDorlariaBelge.Rows.Count == 0)
            {
                return "KAYIT BULUNAMDI";
            }
            else if (dtDorlariaBelge.Rows.Count > 1)
            {
                return "BİRDEN FAZLA KAYIT BULUNDU";
            }

            return Convert.ToString(dtDorlariaBelge.Rows[0][0]);
        }

        /// <summary>
        /// Replaces the document's note lines in EVRAK_ACIKLAMALARI with the header's aciklama
        /// split into at most ten lines. The delete and insert run in one SQL Server transaction.
        /// Only package types 0 and 63 are handled, and others return -1. The method returns 0
        /// whether the transaction commits or rolls back.
        /// </summary>
        public static int EvrakAciklamaGonder(StStokHarBilgi bilgi, BelgeTipleri belgeTipi, NpgsqlConnection conn)
        {

            var dorlariaConn = DorlariaUtils.GetDorlariaSirketConnection(bilgi.Baslik.sirket.Value, conn);
            dorlariaConn.Open();
            DorlariaUtils.GetHashHDorlariaVeriTabanlari(conn);
            DorlariaUtils.GetHashHDorlariaParaBirimleri(conn);

            string cha_evrak_tip = null;


            // Package type 0 and 63 map to the egk_evr_tip text used in the WHERE clauses. Any
            // other type returns -1 before anything is written.
            if (belgeTipi.telteRiaTipi == 0)
                cha_evrak_tip = "0";
            else if (belgeTipi.telteRiaTipi == 63)
                cha_evrak_tip = " 63 ";
            else
                return -1;

            bool aciklamaVarmi;
            // A note counts as existing only when exactly one matching row is found, so the delete
            // below runs only in that case.
            if (DorlariaUtils.MsSQLGetAsTable($@"
                    select * 
                        from {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].[EVRAK_ACIKLAMALARI]
                         where egk_evr_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                            and egk_evr_sira = {MyFunctions.SQLEscapeText(Convert.ToString(bilgi.Baslik.faturano))}
                            and egk_evr_tip = {cha_evrak_tip} ", dorlariaConn).Rows.Count == 1)
            {
                aciklamaVarmi = true;
            }
            else
            {
                aciklamaVarmi = false;
            }


            // A null aciklama becomes one empty line. Lines past the tenth are dropped, and
            // missing ones are padded with "": three lines fill slots 1 to 3 and leave 4 to 10
            // empty.
            string[] aciklamalar = (bilgi.Baslik.aciklama ?? "").Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            string[] aciklamalarx = new string[10];

            for (int i = 0; i < 10; i++)
            {
                if (aciklamalar.Length > i)
                    aciklamalarx[i] = aciklamalar[i];
                else
                    aciklamalarx[i] = "";
            }

            // The creating user is taken from the first matching cari row. The invoice must
            // already be in CARI_HESAP_HAREKETLERI, because an empty result throws here, outside
            // the try.
            int creUser = Convert.ToInt32(DorlariaUtils.MsSQLGetAsTable($@"select * from {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].[CARI_HESAP_HAREKETLERI] h
                                        where cha_evrakno_sira = {MyFunctions.SQLEscapeText(Convert.ToString(bilgi.Baslik.faturano))}
                                        and cha_evrakno_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                        ", dorlariaConn).Rows[0]["cha_create_user"]);

            // The VALUES list is positional and must stay aligned with the 41 columns named in the
            // INSERT below, from egk_RECid_DBCno to egk_Evrakopno_verildi_fl.
            var sqlx = " VALUES ( ";

            sqlx += " 0, ";
            // egk_RECid_RECno starts as MAX(egk_RECno)+1, or 0 on an empty table. The UPDATE after
            // the insert sets it equal to the row's own egk_RECno.
            sqlx += $@" (SELECT ISNULL(MAX(egk_RECno) + 1, 0) FROM {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].EVRAK_ACIKLAMALARI), ";
            sqlx += " 0, ";
            sqlx += " 0, ";
            sqlx += " 66, ";
            sqlx += " 0, ";
            sqlx += " 0, ";
            sqlx += " 0, ";
            sqlx += " 0, ";
            sqlx += " " + creUser + ", ";
            sqlx += " getdate(), ";
            sqlx += " " + creUser + ", ";
            sqlx += " getdate(), ";
            sqlx += "  '', ";
            sqlx += "  '', ";
            sqlx += "  '', ";
            sqlx += " 51, ";

            // Type 0 writes egk_hareket_tip 1 and egk_evr_tip 0. Type 63 writes egk_hareket_tip 0
            // and egk_evr_tip 63.
            if (belgeTipi.telteRiaTipi == 0)
            {
                sqlx += " 1, ";
                sqlx += " 0, ";
            }
            else if (belgeTipi.telteRiaTipi == 63)
            {
                sqlx += " 0, ";
                sqlx += " 63, ";
            }
            else
                return -1;

            sqlx += " " + MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri) + ", ";
            sqlx += " " + bilgi.Baslik.faturano + ", ";
            sqlx += "  '', ";
            sqlx += "  0, ";

            for (int i = 0; i < 10; i++)
            {
                // Each of the ten note lines is escaped and placed in quotes, in the order of
                // egk_evracik1 to egk_evracik10.
                sqlx += "'" + MyFunctions.SQLEscapeText(aciklamalarx[i], false) + "', ";
            }

            sqlx += " 0, ";
            sqlx += " '', ";
            sqlx += " NULL, ";
            sqlx += " '1899-12-30 00:00:00.000', ";
            sqlx += " '', ";
            sqlx += " 0, ";
            sqlx += " 0, ";
            sqlx += " 0 ";
            sqlx += ") ";

            try
            {

                // BEGIN, COMMIT and ROLLBACK are sent as separate statements on the same open
                // connection, so all writes between them belong to one transaction.
                DorlariaUtils.MSSQLExecSQL($@"  BEGIN TRAN  ", dorlariaConn);


                // The existing note is deleted before the insert, so the document ends with one
                // note row or none.
                if (aciklamaVarmi)
                {
                    DorlariaUtils.MSSQLExecSQL($@"
                    delete  
                        from {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].[EVRAK_ACIKLAMALARI]
                         where egk_evr_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                            and egk_evr_sira = {MyFunctions.SQLEscapeText(Convert.ToString(bilgi.Baslik.faturano))}
                            and egk_evr_tip = {cha_evrak_tip} ", dorlariaConn);

                }


                // An empty aciklama skips the insert, so an existing note is only removed.
                if (!string.IsNullOrEmpty(bilgi.Baslik.aciklama))
                {

                    DorlariaUtils.MSSQLExecSQL(string.Format($@"INSERT INTO {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].[EVRAK_ACIKLAMALARI] 
                           ( 
                           [egk_RECid_DBCno]
                           ,[egk_RECid_RECno]
                           ,[egk_SpecRECno]
                           ,[egk_iptal]
                           ,[egk_fileid]
                           ,[egk_hidden]
                           ,[egk_kilitli]
                           ,[egk_degisti]
                           ,[egk_checksum]
                           ,[egk_create_user]
                           ,[egk_create_date]
                           ,[egk_lastup_user]
                           ,[egk_lastup_date]
                           ,[egk_special1]
                           ,[egk_special2]
                           ,[egk_special3]
                           ,[egk_dosyano]
                           ,[egk_hareket_tip]
                           ,[egk_evr_tip]
                           ,[egk_evr_seri]
                           ,[egk_evr_sira]
                           ,[egk_evr_ustkod]
                           ,[egk_evr_doksayisi]
                           ,[egk_evracik1]
                           ,[egk_evracik2]
                           ,[egk_evracik3]
                           ,[egk_evracik4]
                           ,[egk_evracik5]
                           ,[egk_evracik6]
                           ,[egk_evracik7]
                           ,[egk_evracik8]
                           ,[egk_evracik9]
                           ,[egk_evracik10]
                           ,[egk_sipgenkarorani]
                           ,[egk_kargokodu]
                           ,[egk_kargono]
                           ,[egk_tesaltarihi]
                           ,[egk_tesalkisi]
                           ,[egk_prevwiewsayisi]
                           ,[egk_emailsayisi]
                           ,[egk_Evrakopno_verildi_fl]) " + sqlx, DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]), dorlariaConn);

                    // Copies each new row's egk_RECno into egk_RECid_RECno where the two differ,
                    // so the pair ends equal whatever the MAX+1 estimate was.
                    DorlariaUtils.MSSQLExecSQL($@"UPDATE {DorlariaUtils.HDorlariaVeriTabanlari[bilgi.Baslik.sirket]}.[dbo].[EVRAK_ACIKLAMALARI] 
                                SET egk_RECid_RECno = egk_RECno
                                    where egk_evr_seri = {MyFunctions.SQLEscapeText(bilgi.Baslik.faturaseri)}
                                        and egk_evr_sira = {MyFunctions.SQLEscapeText(Convert.ToString(bilgi.Baslik.faturano))}
                                        and egk_evr_tip = {cha_evrak_tip} 
                                        and egk_RECid_RECno <> egk_RECno", dorlariaConn);
                }

                DorlariaUtils.MSSQLExecSQL($@"  COMMIT TRAN  ", dorlariaConn);
            }
            catch (Exception ex)
            {

                // On any failure the transaction is rolled back and a message box shows the error.
                DorlariaUtils.MSSQLExecSQL($@"  ROLLBACK TRAN ", dorlariaConn);
                MessageBox.Show("Gönderim Başarısız ! \n" + ex.Message);
            }

            if (dorlariaConn != null)
            {
                dorlariaConn.Close();
            }

            return 0;
        }

        /// <summary>
        /// Turns an import return code into a text. 0 gives the success text, -1 and 1 to 16 give
        /// fixed texts, and any other code gives a generic text with the number, so 42 becomes
        /// "SONUC 42 : ...". The box is shown only when mesajGoster is true and Genel.MVCApp is
        /// false; both send methods pass false.
        /// </summary>
        public string HataMesaj(int result, bool mesajGoster)
        {
            string hataMesaj = "";
            if (result == 0)
            {
                hataMesaj = "i" + "şlem Başarılı";
            }
            else
            {
                string Message = "";
                switch (result)
                {
                    case -1:
                        Message = "SONUC -1 : İşlem Başarısız. Tanımlanmamış Hata!";
                        break;
                    case 1:
                        Message = "SONUC  1 : Hatali Table No";
                        break;
                    case 2:
                        Message = "SONUC  2 : Hatali Parametre No";
                        break;
                    case 3:
                        Message = "SONUC  3 : Header`da Tanim (APN) dosyasi belirtilmemis";
                        break;
                    case 4:
                        Message = "SONUC  4 : Tanim dosyasi yok";
                        break;
                    case 5:
                        Message = "SONUC  5 : Import dosyasi bulunamadi yada XML Hatali";
                        break;
                    case 6:
                        Message = "SONUC  6 : Tekrarlayan Index";
                        break;
                    case 7:
                        Message = "SONUC  7 : Sirket Bulunamadi";
                        break;
                    case 8:
                        Message = "SONUC  8 : Kullanici / Sifre Hatali";
                        break;
                    case 9:
                        Message = "SONUC  9 : Firma Calisma dizini Hatali";
                        break;
                    case 10:
                        Message = "SONUC 10 : Parametre Hatasi";
                        break;
                    case 11:
                        Message = "SONUC 11 : Firma Yolu Bulunamadi";
                        break;
                    case 12:
                        Message = "SONUC 12 : Firma Bilgileri Bulunamadi";
                        break;
                    case 13:
                        Message = "SONUC 13 : Export Dosyasi Yaratilamiyor";
                        break;
                    case 14:
                        Message = "SONUC 14 : Alan ismi Bulunamadi";
                        break;
                    case 15:
                        Message = "SONUC 15 : Sisteme Girilmemis";
                        break;
                    case 16:
                        Message = "SONUC 16 : Kayit yapilamadi";
                        break;
                    default:
                        Message = $"SONUC {result} : Hatanın kapsamı bilinmiyor";
                        break;
                }
                hataMesaj = Message;
            }

            if (mesajGoster && !Genel.MVCApp)
                MessageBox.Show(hataMesaj);

            return hataMesaj;
        }
    }
}
