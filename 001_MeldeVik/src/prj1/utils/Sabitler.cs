/*
 * Holds the program's fixed codes in one static class: enums, const ints and const strings,
 * grouped by area in nested classes, plus methods that turn a set of codes into a Hashtable from
 * code to display text. Most of these methods build a new table on every call, keyed by the enum's
 * number through Convert.ToInt32, so a lookup passes an int. Five static properties instead build
 * their table on first read, keep it in a private static field and give the same instance to every
 * later caller; their setters replace it. SiparisDurumAdindanRenkBul joins two of those cached
 * tables to turn a SiparisDurumKodlari label into a color, and the Muhasebe methods convert
 * between KDVOranlari members and decimal rates. No call order is needed, since each cached table
 * fills itself when first read.
 */
using System;
using System.Collections;
using prj1.utils;

namespace prj1.utils
{
    /// <summary>
    /// Summary description for Sabitler
    /// </summary>
    public class Sabitler
    {
        /// <summary>
        /// A public static field rather than a const or readonly one, so any code can reassign it
        /// at run time and every later reader sees the new value.
        /// </summary>
        public static string superUser = "admin";

        /// <summary>
        /// The only instance member of Sabitler, and nothing in this class assigns it, so on a new
        /// Sabitler it holds null until a caller sets it. The constants of clsSureliBelgeTipTurleri
        /// are read through the type name, as Sabitler.clsSureliBelgeTipTurleri.X, because C# does
        /// not allow a const to be reached through an instance.
        /// </summary>
        public Sabitler.clsSureliBelgeTipTurleri SureliBelgeTipTurleri;

        /*Genel sisteme ait sabitler*/
        private static System.Collections.Hashtable hashSiparisDurumAdlari = null;
        /// <summary>
        /// Builds a new table on each call, from each SureliBelgeKaynakTipleri member's number to
        /// its upper-case text, so the caller owns the result and may change it freely. The eight
        /// keys 1, 2, 3, 7, 10, 11, 12 and 13 are distinct, which Hashtable.Add requires: a
        /// repeated key throws ArgumentException. A lookup such as table[7] works, while
        /// table[SureliBelgeKaynakTipleri.PysSoforBelgeleri] returns null, because a boxed enum
        /// never equals a boxed int.
        /// </summary>
        public static System.Collections.Hashtable HashKaynakTipleri()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.AracBelgeleri), "ARAÇ BELGELERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PersonelBelgeleri), "PERSONEL BELGELERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.SirketBelgeleri), "ŞİRKET BELGELERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PysSoforBelgeleri), "PİYASA ŞÖFÖR BELGLERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PersonelIsgBelgeleri), "PERSONEL İSG BELGLERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PersonelTmgdBelgeleri), "PERSONEL TMGD BELGLERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PysSoforIsgBelgeleri), "PİYASA ŞOFÖR İSG BELGLERİ");
            hashDurum.Add(Convert.ToInt32(SureliBelgeKaynakTipleri.PysSoforTmgdBelgeleri), "PİYASA ŞOFÖR TMGD BELGLERİ");
            return hashDurum;
        }
        /// <summary>
        /// New table on each call from the TirKarneDurumKodlari numbers 0, 10 and 20 to texts.
        /// Kullanılabilir is 0, so a zero code, such as an int left at its default, maps to that
        /// first entry.
        /// </summary>
        public static System.Collections.Hashtable HashTirKarneDurumKodlari()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(TirKarneDurumKodlari.Kullanılabilir), "Kullanılmamış");
            hashDurum.Add(Convert.ToInt32(TirKarneDurumKodlari.Kullanildi), "Kullanıldı");
            hashDurum.Add(Convert.ToInt32(TirKarneDurumKodlari.IadeEdildi), "İade Edildi");

            return hashDurum;
        }

        /// <summary>
        /// Returns only the WHEN branches of a SQL CASE expression, numbered 1 to 9, with no
        /// leading CASE, no ELSE and no END; the caller has to wrap it, as in "case " + column +
        /// YakitHarIslemTipleriSqlCase() + " end", so each row's number becomes its text inside the
        /// query. The numbers and texts repeat the constants of YakitHarIslemTipleri one for one,
        /// so a kind added there must be added here as well, or its rows get NULL, which a CASE
        /// without ELSE yields for an unmatched value.
        /// </summary>
        public static string YakitHarIslemTipleriSqlCase()
        {
            // Each text passes through MyFunctions.EscapeText before it is joined, and the result
            // starts with a space, so it can follow the caller's text directly. From 4 on the
            // numbers are int operands; C# concatenation turns " when " + 4 into " when 4", the
            // same text as the literal branches above.
            return " when 1 then " + MyFunctions.EscapeText("Depo Dolum") +
                   " when 2 then " + MyFunctions.EscapeText("Araç Dolum") +
                   " when 3 then " + MyFunctions.EscapeText("Depodan Çıkış") +
                   " when " + 4 + " then " + MyFunctions.EscapeText("Artı Fark") +
                   " when " + 5 + " then " + MyFunctions.EscapeText("Eksi Fark") +
                   " when " + 6 + " then " + MyFunctions.EscapeText("Başka Depoya Traansfer") +
                   " when " + 7 + " then " + MyFunctions.EscapeText("Başka Depodon Transfer") +
                   " when " + 8 + " then " + MyFunctions.EscapeText("Hesaba Çıkış") +
                   " when " + 9 + " then " + MyFunctions.EscapeText("Depoya İade");
        }

        /// <summary>
        /// New table from the five HesapKartDurumlar numbers 0, 1, 3, 4 and 5 to texts. No member
        /// has 2, so table[2] returns null, as does any other code outside that set.
        /// </summary>
        public static System.Collections.Hashtable HashHesapKartDurumlari()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(HesapKartDurumlar.OnKayit), "ÖN KAYIT");
            hashDurum.Add(Convert.ToInt32(HesapKartDurumlar.Kayyitli), "GÜVENİLİR");
            hashDurum.Add(Convert.ToInt32(HesapKartDurumlar.Riskli), "RİSKLİ");
            hashDurum.Add(Convert.ToInt32(HesapKartDurumlar.Kısıtılı), "KISITLI");
            hashDurum.Add(Convert.ToInt32(HesapKartDurumlar.Bloke), "BLOKE");

            return hashDurum;
        }

        /// <summary>
        /// Shared table from the SiparisDurumKodlari numbers 50 to 250 to texts. Unlike the methods
        /// that build a new table per call, every reader gets the same instance, so adding or
        /// removing an entry through it changes the table for all later callers,
        /// SiparisDurumAdindanRenkBul included.
        /// </summary>
        public static System.Collections.Hashtable HashSiparisDurumAdlari
        {
            get
            {
                // A null field, whether at start or after the setter stored null, makes this read
                // build the default table from GetHashSiparisDurumlari; any later read returns the
                // stored one without rebuilding.
                if (hashSiparisDurumAdlari == null)
                {
                    hashSiparisDurumAdlari = GetHashSiparisDurumlari();
                }
                return hashSiparisDurumAdlari;
            }
            // Replaces the shared table for every later reader; storing null does not remove the
            // names for good, since the getter then rebuilds the default table.
            set { hashSiparisDurumAdlari = value; }
        }

        /// <summary>
        /// Finds the color for a label by scanning the name table for an entry whose value equals
        /// kod, then reading the color table under that entry's key. For example "KAPANDI" matches
        /// key 200 (Kapandi), and the color table gives Honeydew for 200. A text with no match,
        /// including null, an empty string or a different case such as "kapandi", falls through to
        /// White.
        /// </summary>
        public static System.Drawing.Color SiparisDurumAdindanRenkBul(string kod)
        {
            foreach (System.Collections.DictionaryEntry item in HashSiparisDurumAdlari)
            {
                // The string == operator compares by ordinal value, so case and the dotted capital
                // İ in texts such as İPTAL must match exactly. The cast needs every value in the
                // name table to be a string or null; a replaced table holding other value types
                // would throw InvalidCastException here.
                if ((string)item.Value == kod)
                {
                    // The color table has to hold every key the name table holds: for a missing
                    // key the indexer returns null, and unboxing null to Color throws
                    // NullReferenceException. With the default tables both hold the same five keys
                    // 50, 100, 150, 200 and 250.
                    return (System.Drawing.Color)HashSiparisDurumRenkKodlari[item.Key];
                }
            }

            // Also the result when the name table is empty.
            return System.Drawing.Color.White;
        }

        private static System.Collections.Hashtable hashSiparisDurumRenkKodlari = null;
        /// <summary>
        /// Shared table from SiparisDurumKodlari numbers to System.Drawing.Color values, built on
        /// first read by GetHashSiparisDurumRenkleri; the setter replaces it, and a stored null
        /// makes the next read rebuild it. Its keys must mirror HashSiparisDurumAdlari for
        /// SiparisDurumAdindanRenkBul to find a color.
        /// </summary>
        public static System.Collections.Hashtable HashSiparisDurumRenkKodlari
        {
            get
            {
                if (hashSiparisDurumRenkKodlari == null)
                {
                    hashSiparisDurumRenkKodlari = GetHashSiparisDurumRenkleri();
                }
                return hashSiparisDurumRenkKodlari;
            }
            set { hashSiparisDurumRenkKodlari = value; }
        }

        /// <summary>
        /// Pairs each of the five SiparisDurumKodlari numbers with a named System.Drawing.Color,
        /// e.g. 50 (Iptal) with Tomato and 250 (Faturalandi) with LightGoldenrodYellow. It is only
        /// reached through the HashSiparisDurumRenkKodlari getter, so it runs once unless that
        /// cache is reset to null.
        /// </summary>
        private static System.Collections.Hashtable GetHashSiparisDurumRenkleri()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Iptal), System.Drawing.Color.Tomato);
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Talep), System.Drawing.Color.SkyBlue);
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Operasyonda), System.Drawing.Color.Yellow);
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Kapandi), System.Drawing.Color.Honeydew);
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Faturalandi), System.Drawing.Color.LightGoldenrodYellow);
            return hashDurum;
        }
        /// <summary>
        /// Sipariş Durumlarının id'lerini ad'a karşı çevirmek için kullanılır.
        /// </summary>
        private static System.Collections.Hashtable GetHashSiparisDurumlari()
        {
            // Keys are the enum's numbers 50, 100, 150, 200 and 250, so a stored status of 150
            // finds the OPERASYON text. The texts must stay distinct, since
            // SiparisDurumAdindanRenkBul returns the color of the first entry whose text matches.
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Iptal), "İPTAL");
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Talep), "TALEP");
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Operasyonda), "OPERASYON");
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Kapandi), "KAPANDI");
            hashDurum.Add(Convert.ToInt32(SiparisDurumKodlari.Faturalandi), "FATURALANDI");
            return hashDurum;
        }

        /// <summary>
        /// New table labelling SiparisRaporlari members by their implicit numbers 0 to 15. The enum
        /// has twenty members, so the last four, RpKargoTopluTasimaIrs through RpSiparisListInci at
        /// 16 to 19, get no entry and a lookup of them returns null.
        /// </summary>
        public static System.Collections.Hashtable HashSiparisRaporlari()
        {
            System.Collections.Hashtable hashRaporlar = new System.Collections.Hashtable();
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList1), "Liste 1");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList2), "Liste 2");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList3), "Liste 3");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList1A), "Liste 4");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisListesiUgraklar), "Uğrak Yerleri ile");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisSigorta), "Sigorta");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisListOdenecek), "Taşıyıcı Şirketlere Ödeme");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisSigortaSehirIci), "Sigorta - Şehir İçi");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList1OzelFiyat), "Özel Fiyat");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisSigortaKargo), "Sigorta - Kargo");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisDemiryolu), "Liste - GDT");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisListesiGumruk), "Liste Gümrük");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList1_kargo), "Kargo");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisIrsaliye), "İrsaliye Listesi");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RVSiparisGumrukEkHizmet), "Gümrük Ek Hizmet Raporu");
            hashRaporlar.Add(Convert.ToInt32(SiparisRaporlari.RpSiparisList1TedOzelFiyat), "Özel Fiyat - Ödenecek");
            return hashRaporlar;
        }

        /// <summary>
        /// Texts for the four TrenKonumTipleri numbers 1 to 4; private, and reached only through
        /// the cached HashTrenKonumTipAdlari property.
        /// </summary>
        private static System.Collections.Hashtable GetHashTrenKonumTipleri()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(TrenKonumTipleri.Liman), "LİMAN");
            hashDurum.Add(Convert.ToInt32(TrenKonumTipleri.VagonAlani), "VAGON ALANI");
            hashDurum.Add(Convert.ToInt32(TrenKonumTipleri.AktarmaAlani), "AKTARMA ALANI");
            hashDurum.Add(Convert.ToInt32(TrenKonumTipleri.Terminal), "TERMİNAL");
            return hashDurum;
        }

        private static System.Collections.Hashtable hashTrenKonumTipAdlari = null;
        /// <summary>
        /// Same lazy pattern as HashSiparisDurumAdlari: built on the first read, shared by every
        /// caller, replaced by the setter and rebuilt after a null is stored.
        /// </summary>
        public static System.Collections.Hashtable HashTrenKonumTipAdlari
        {
            get
            {
                if (hashTrenKonumTipAdlari == null)
                {
                    hashTrenKonumTipAdlari = GetHashTrenKonumTipleri();
                }
                return hashTrenKonumTipAdlari;
            }
            set { hashTrenKonumTipAdlari = value; }
        }

        /// <summary>
        /// Texts for the two TrenSeferleriGidisDonusTipleri numbers 1 and 2; called from the
        /// property below only while its cache field is null.
        /// </summary>
        private static System.Collections.Hashtable GetHashTrenSeferleriGidisDonusTipleri()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(TrenSeferleriGidisDonusTipleri.Gidis), "GİDİŞ");
            hashDurum.Add(Convert.ToInt32(TrenSeferleriGidisDonusTipleri.Donus), "DÖNÜŞ");
            return hashDurum;
        }

        private static System.Collections.Hashtable hashTrenSeferleriGidisDonusTipAdlari = null;
        /// <summary>
        /// Cached and shared like the other properties of this kind, so a caller that edits the
        /// returned table changes it for all later readers.
        /// </summary>
        public static System.Collections.Hashtable HashTrenSeferleriGidisDonusTipAdlari
        {
            get
            {
                if (hashTrenSeferleriGidisDonusTipAdlari == null)
                {
                    hashTrenSeferleriGidisDonusTipAdlari = GetHashTrenSeferleriGidisDonusTipleri();
                }
                return hashTrenSeferleriGidisDonusTipAdlari;
            }
            set { hashTrenSeferleriGidisDonusTipAdlari = value; }
        }

        /// <summary>
        /// Texts for TrenSeferleriDurumKodlari 100, 150 and 200. These equal the numbers of Talep,
        /// Operasyonda and Kapandi in SiparisDurumKodlari, but the two enums are separate types and
        /// their tables are built separately.
        /// </summary>
        private static System.Collections.Hashtable GetHashTrenSeferleriDurumKodlari()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(TrenSeferleriDurumKodlari.Talep), "TALEP");
            hashDurum.Add(Convert.ToInt32(TrenSeferleriDurumKodlari.Operasyon), "OPERASYONDA");
            hashDurum.Add(Convert.ToInt32(TrenSeferleriDurumKodlari.Kapandi), "KAPANDI");
            return hashDurum;
        }

        private static System.Collections.Hashtable hashTrenSeferleriDurumKodAdlari = null;
        /// <summary>
        /// The getter fills the field from GetHashTrenSeferleriDurumKodlari whenever it finds null,
        /// and otherwise returns the stored instance.
        /// </summary>
        public static System.Collections.Hashtable HashTrenSeferleriDurumKodAdlari
        {
            get
            {
                if (hashTrenSeferleriDurumKodAdlari == null)
                {
                    hashTrenSeferleriDurumKodAdlari = GetHashTrenSeferleriDurumKodlari();
                }
                return hashTrenSeferleriDurumKodAdlari;
            }
            set { hashTrenSeferleriDurumKodAdlari = value; }
        }

        /// <summary>
        /// New table from the seven perspuantajmazeretizintipleri numbers 0 to 6 to texts. Because
        /// evlilik is 0, a default int code maps to it. The entries for diger (5) and dogum (6)
        /// keep declaration order here, but Hashtable enumeration follows no insertion order
        /// anyway.
        /// </summary>
        public static System.Collections.Hashtable GetPuantajMazeretIzinTipi()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.evlilik), "EVLİLİK");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.olumanne), "ÖLÜM-ANNE");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.olumbaba), "ÖLÜM-BABA");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.olumes), "ÖLÜM-EŞ");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.olumcocuk), "ÖLÜM-ÇOCUK");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.diger), "DİĞER");
            hashDurum.Add(Convert.ToInt32(perspuantajmazeretizintipleri.dogum), "DOĞUM");
            return hashDurum;
        }

        /// <summary>
        /// New table for perscariharmakbuztalepdurum: red 5, talep 10 and onay 20. Any other
        /// number, including 0, has no entry.
        /// </summary>
        public static System.Collections.Hashtable HashPersCariHarMakbuzTalepDurumlari()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(perscariharmakbuztalepdurum.red), "RED EDİLDİ");
            hashDurum.Add(Convert.ToInt32(perscariharmakbuztalepdurum.talep), "TALEP EDİLDİ");
            hashDurum.Add(Convert.ToInt32(perscariharmakbuztalepdurum.onay), "ONAYLANDI");
            return hashDurum;
        }

        /// <summary>
        /// Same shape as the table above, built from sofortesttalepdurumkodu, whose numbers 5, 10
        /// and 20 match it; the texts differ only for 5.
        /// </summary>
        public static System.Collections.Hashtable HashSoforTestTalepDurumlari()
        {
            System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
            hashDurum.Add(Convert.ToInt32(sofortesttalepdurumkodu.iptal), "İPTAL EDİLDİ");
            hashDurum.Add(Convert.ToInt32(sofortesttalepdurumkodu.talep), "TALEP EDİLDİ");
            hashDurum.Add(Convert.ToInt32(sofortesttalepdurumkodu.onay), "ONAYLANDI");
            return hashDurum;
        }

        /// <summary>
        /// Values rise by 50 from Iptal (50) to Faturalandi (250), and no member is 0. These
        /// numbers are the keys of both cached SiparisDurum tables and of the default name-to-color
        /// lookup.
        /// </summary>
        public enum SiparisDurumKodlari
        {
            Iptal = 50,
            Talep = 100,
            Operasyonda = 150,
            Kapandi = 200,
            Faturalandi = 250,
        }
        /// <summary>
        /// Members have no explicit values, so each takes its position: RpSiparisList1 is 0 and
        /// RpSiparisListInci is 19. Inserting or reordering a member renumbers every member after
        /// it, which changes the meaning of any number already stored or passed around for these
        /// reports.
        /// </summary>
        public enum SiparisRaporlari
        {
            RpSiparisList1,
            RpSiparisList2,
            RpSiparisList3,
            RpSiparisList1A,
            RpSiparisListesiUgraklar,
            RpSiparisSigorta,
            RpSiparisListOdenecek, //Taşıyıcı Şirket Fiyatı Görünen
            RpSiparisSigortaSehirIci,
            RpSiparisList1OzelFiyat,
            RpSiparisSigortaKargo,
            RpSiparisDemiryolu,
            RpSiparisListesiGumruk, //Sipariş Listesi (Gömrük Bilgileri Olsun)
            RpSiparisList1_kargo,
            RpSiparisIrsaliye,
            RVSiparisGumrukEkHizmet,
            RpSiparisList1TedOzelFiyat,
            RpKargoTopluTasimaIrs,
            RpKargoCCIGorevList,
            RpSiparisCciIrsaliye,
            RpSiparisListInci
        }

        /// <summary>
        /// A single member with value 20; no member has 0, so default(SiparisKopyaTipleri) is an
        /// unnamed value.
        /// </summary>
        public enum SiparisKopyaTipleri
        {
            EsasMusteriyeYansitma = 20
        }

        /// <summary>
        /// Values rise by 10 with each larger unit, from milisaniye at 10 to yil at 80, so numeric
        /// order matches unit size; none is 0, so default(ZamanBirimleri) names no unit.
        /// </summary>
        public enum ZamanBirimleri
        {
            milisaniye = 10,
            saniye = 20,
            dakika = 30,
            saat = 40,
            gun = 50,
            hafta = 60,
            ay = 70,
            yil = 80
        }

        /// <summary>
        /// Numbers 1 to 7, one per module, with no 0 member.
        /// </summary>
        public enum Moduller
        {
            personel = 1,
            araclar = 2,
            personelTasima = 3,
            siparis = 4,
            forwarder = 5,
            stok = 6,
            cari = 7
        }

        /// <summary>
        /// No member has 2: Riskli follows Kayyitli at 3. OnKayit is 0, the default of the type.
        /// </summary>
        public enum HesapKartDurumlar
        {
            OnKayit = 0,
            Kayyitli = 1,
            Riskli = 3,
            Kısıtılı = 4,
            Bloke = 5
        }

        /// <summary>
        /// Groups account types and KDV settings; GetKDVOrani and GetKDVIndex convert between
        /// KDVOranlari members and decimal rates and undo each other for the four known rates.
        /// </summary>
        public class Muhasebe
        {
            public enum HesapTipleri
            {
                Yok = 0,
                cari = 1,
                kasa = 2,
                banka = 3,
                mhhesaplari = 4
            }
            /// <summary>
            /// Default rate as a fraction, so GetKDVIndex(defKDVOrani) gives KDVOranlari.onSekiz.
            /// Like DEF_KDV_INDEX it is a static field, not a const, so code can change it at run
            /// time.
            /// </summary>
            public static decimal defKDVOrani = 0.18M;
            /// <summary>
            /// The percent form of the default rate, equal to the number of KDVOranlari.onSekiz;
            /// keep it in step with defKDVOrani, since nothing here derives one from the other.
            /// </summary>
            public static int DEF_KDV_INDEX = 18;
            /// <summary>
            /// talep is 0, so an unset value reads as talep.
            /// </summary>
            public enum CariHareketDurumKodlari
            {
                talep = 0,
                onay = 1
            }
            /// <summary>
            /// Values are not in declaration order (10, 8, 1, then 1000 and 1001): the three kdv
            /// members take small numbers and the other two start at 1000.
            /// </summary>
            public enum mhHesapTanimlari
            {
                yok = 0,
                kdvY10 = 10,
                kdvY8 = 8,
                kdvY1 = 1,
                persGiderleri = 1000,
                giderHesabi = 1001
            }

            /// <summary>
            /// Each named member's number is its rate in percent: Bir 1, sekiz 8, onSekiz 18.
            /// GetKDVOrani turns that number into a fraction and GetHashKDVOranlari labels the same
            /// four numbers.
            /// </summary>
            public enum KDVOranlari
            {
                /// <summary>
                /// First and without an initializer, so its value is 0.
                /// </summary>
                Yok,
                Bir = 1,
                sekiz = 8,
                onSekiz = 18
            }
            /// <summary>
            /// Returns the rate as a decimal fraction, the percent number divided by 100: sekiz (8)
            /// gives 0.08M and onSekiz (18) gives 0.18M.
            /// </summary>
            public static decimal GetKDVOrani(KDVOranlari kdvOrani)
            {
                switch (kdvOrani)
                {
                    case KDVOranlari.Yok: return 0;
                    case KDVOranlari.Bir: return 0.01M;
                    case KDVOranlari.sekiz: return 0.08M;
                    case KDVOranlari.onSekiz: return 0.18M;
                    // An int cast to KDVOranlari that names no member, such as (KDVOranlari)20,
                    // returns 0 here, the same as Yok.
                    default: return 0;
                }
            }

            /// <summary>
            /// New table from the four KDVOranlari numbers 0, 1, 8 and 18 to percent texts, e.g. 18
            /// to "% 18"; key 0 gets the plain text "0".
            /// </summary>
            public static System.Collections.Hashtable GetHashKDVOranlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(KDVOranlari.Yok), "0");
                hashDurum.Add(Convert.ToInt32(KDVOranlari.Bir), "% 1");
                hashDurum.Add(Convert.ToInt32(KDVOranlari.sekiz), "% 8");
                hashDurum.Add(Convert.ToInt32(KDVOranlari.onSekiz), "% 18");
                return hashDurum;
            }
            /// <summary>
            /// Undoes GetKDVOrani for the four known rates: 0.08M returns sekiz. Any other rate,
            /// such as 0.20M or a negative number, returns Yok, so converting it back with
            /// GetKDVOrani gives 0, not the rate passed in.
            /// </summary>
            public static KDVOranlari GetKDVIndex(decimal oran)
            {
                // decimal equality compares values, not scale, so 0.180M matches 0.18M below; a
                // rate with more digits, such as 0.1799M, matches none of the branches.
                if (oran == 0)
                {
                    return KDVOranlari.Yok;
                }
                else if (oran == 0.01M)
                {
                    return KDVOranlari.Bir;
                }
                else if (oran == 0.08M)
                {
                    return KDVOranlari.sekiz;
                }
                else if (oran == 0.18M)
                {
                    return KDVOranlari.onSekiz;
                }
                else
                {
                    return KDVOranlari.Yok;
                }
            }
        }

        /// <summary>
        /// Groups the Fatura enums, most paired with a method that builds a new text table keyed by
        /// the enum's numbers on each call.
        /// </summary>
        public class Fatura
        {
            /// <summary>
            /// Labels five of the six faturaKaynakTipleri members; dorlariaImport (7) has no entry,
            /// so table[7] returns null.
            /// </summary>
            public static System.Collections.Hashtable GetHashfaturaKaynakTipleri()
            {
                System.Collections.Hashtable htKaynakTipleri = new System.Collections.Hashtable();
                htKaynakTipleri.Add(Convert.ToInt32(faturaKaynakTipleri.yok), "YOK");
                htKaynakTipleri.Add(Convert.ToInt32(faturaKaynakTipleri.ptServisler), "Personel Taşıma");
                htKaynakTipleri.Add(Convert.ToInt32(faturaKaynakTipleri.siparis), "Yük Taşımacılığı");
                htKaynakTipleri.Add(Convert.ToInt32(faturaKaynakTipleri.satinAlmaSiparis), "Satın Alma Sipariş");
                htKaynakTipleri.Add(Convert.ToInt32(faturaKaynakTipleri.fwSiparis), "Forwarder");
                return htKaynakTipleri;
            }

            /// <summary>
            /// Only tekFatura has a value; the others count up from it, making cokluFatura 2,
            /// kontrolYok 3 and sadecefaturaNoGirilecek 4.
            /// </summary>
            public enum ToplamKontrolSekilleri
            {
                tekFatura = 1,
                cokluFatura,
                kontrolYok,
                sadecefaturaNoGirilecek //id_fatura formunda
            }

            public enum faturaKaynakTipleri
            {
                yok = 0,
                ptServisler = 3,
                siparis = 4,
                fwSiparis = 5,
                satinAlmaSiparis = 6,
                dorlariaImport = 7,
            }

            /// <summary>
            /// Values 0, 1 and 2, all labelled by GetHashftEslestirAciklamaTipleri.
            /// </summary>
            public enum ftEslestirAciklamaTipleri
            {
                Yok = 0,
                SiparisId = 1,
                Konumlar = 2,
            }

            /// <summary>
            /// Keys 4, 1, 2 and 3. Adding sadecefaturaNoGirilecek first does not put it first when
            /// the table is enumerated, as a Hashtable keeps no insertion order.
            /// </summary>
            public static System.Collections.Hashtable GetHashToplamKontrolSekilleri()
            {
                System.Collections.Hashtable htToplamKontrolSekilleri = new System.Collections.Hashtable();
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ToplamKontrolSekilleri.sadecefaturaNoGirilecek), "Sadece Fat.No ");
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ToplamKontrolSekilleri.tekFatura), "Tek Fatura");
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ToplamKontrolSekilleri.cokluFatura), "Birden Fazla Fatura");
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ToplamKontrolSekilleri.kontrolYok), "Toplam Kontrolü Yok");
                return htToplamKontrolSekilleri;
            }

            /// <summary>
            /// The local variable shares its name with the one in the method above, but this table
            /// holds the ftEslestirAciklamaTipleri numbers 0, 1 and 2.
            /// </summary>
            public static System.Collections.Hashtable GetHashftEslestirAciklamaTipleri()
            {
                System.Collections.Hashtable htToplamKontrolSekilleri = new System.Collections.Hashtable();
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ftEslestirAciklamaTipleri.Yok), "Yok");
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ftEslestirAciklamaTipleri.SiparisId), "Siparis Numaraları");
                htToplamKontrolSekilleri.Add(Convert.ToInt32(ftEslestirAciklamaTipleri.Konumlar), "Konum Bilgileri");
                return htToplamKontrolSekilleri;
            }

            /// <summary>
            /// faturalanmaz is 0, so an unset int reads as that state; the others follow at 1, 2
            /// and 3.
            /// </summary>
            public enum FaturaDurumKodlari
            {
                faturalanmaz = 0,
                faturalanacak = 1,
                faturalaniyor = 2,
                faturalandi = 3
            }

            /// <summary>
            /// Labels all four FaturaDurumKodlari numbers 0 to 3.
            /// </summary>
            public static System.Collections.Hashtable GetHashfaturaDurumlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(FaturaDurumKodlari.faturalanmaz), "Faturalanmaz");
                hashDurum.Add(Convert.ToInt32(FaturaDurumKodlari.faturalanacak), "Faturalanacak");
                hashDurum.Add(Convert.ToInt32(FaturaDurumKodlari.faturalaniyor), "Faturalanıyor");
                hashDurum.Add(Convert.ToInt32(FaturaDurumKodlari.faturalandi), "Faturalandı");
                return hashDurum;
            }

            /// <summary>
            /// The literal 00 is simply 0: C# has no octal literals, so leading zeros never change
            /// a value. hata is 5, below the codes that step by 10, so sorting by number puts it
            /// between eslestirilmeyecek and esletirilecek.
            /// </summary>
            public enum ExtDurumId
            {
                eslestirilmeyecek = 00,
                esletirilecek = 10,
                eslestirildi = 20,
                dogrulandi = 30,
                imported = 40,
                hata = 5
            }

            /// <summary>
            /// Labels all six ExtDurumId numbers 0, 10, 20, 30, 40 and 5.
            /// </summary>
            public static System.Collections.Hashtable GetHashExtDurumId()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(ExtDurumId.eslestirilmeyecek), "Eşleştirilmeyecek");
                hashDurum.Add(Convert.ToInt32(ExtDurumId.esletirilecek), "Eşleştirilecek");
                hashDurum.Add(Convert.ToInt32(ExtDurumId.eslestirildi), "Eşleştirildi");
                hashDurum.Add(Convert.ToInt32(ExtDurumId.dogrulandi), "Doğrulandi");
                hashDurum.Add(Convert.ToInt32(ExtDurumId.imported), "Mikrodan Alındı");
                hashDurum.Add(Convert.ToInt32(ExtDurumId.hata), "Hata");
                return hashDurum;
            }

            /// <summary>
            /// iptal takes 5, below hazir at 10; the method below adds it last.
            /// </summary>
            public enum FaturaEslestirDurumKodlari
            {
                iptal = 5,
                hazir = 10,
                faturalandi = 20
            }

            public static System.Collections.Hashtable GetHashFaturaEslestirDurumKodlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(FaturaEslestirDurumKodlari.hazir), "Hazır");
                hashDurum.Add(Convert.ToInt32(FaturaEslestirDurumKodlari.faturalandi), "Faturalandı");
                hashDurum.Add(Convert.ToInt32(FaturaEslestirDurumKodlari.iptal), "İptal");
                return hashDurum;
            }

            /// <summary>
            /// Steps of 10 from 10 to 40; no member is 0, so a zero code gets no text from
            /// GetHashOdemeDurumId.
            /// </summary>
            public enum OdemeDurumId
            {
                odenmeyecek = 10,
                odenecek = 20,
                kismenOdenedi = 30,
                odenedi = 40
            }

            public static System.Collections.Hashtable GetHashOdemeDurumId()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(OdemeDurumId.odenmeyecek), "Ödenmeyecek");
                hashDurum.Add(Convert.ToInt32(OdemeDurumId.odenecek), "Ödenecek");
                hashDurum.Add(Convert.ToInt32(OdemeDurumId.kismenOdenedi), "Kısmen Ödendi");
                hashDurum.Add(Convert.ToInt32(OdemeDurumId.odenedi), "Ödendi");

                return hashDurum;
            }
        }

        /// <summary>
        /// Numbers 1 to 3 with no 0 member.
        /// </summary>
        public enum NakGumrukTipleri
        {
            Gumruksuz = 1,
            Detayli = 2,
            T1Belgeli = 3
        }

        public class AlSatBirimleri
        {
            /// <summary>
            /// Steps of 10 from 0, so Yetkisiz is the default; the trailing comma after Yetkili is
            /// allowed by C#.
            /// </summary>
            public enum OnayYetkiDurumlari
            {
                Yetkisiz = 0,
                Tercihli = 10,
                Yetkili = 20,
            }
        }

        public class Cari
        {
            /// <summary>
            /// 07 and 03 are the decimal numbers 7 and 3; sorted, the codes run Iptal 3, Hata 5,
            /// OnayBekliyor 7, Talep 10, Odendi 20.
            /// </summary>
            public enum OdemeTalepDurumlari
            {
                OnayBekliyor = 07,
                Talep = 10,
                Odendi = 20,
                Hata = 5,
                Iptal = 03
            }

            /// <summary>
            /// Labels all five OdemeTalepDurumlari numbers; a lookup by any other int returns null.
            /// </summary>
            public static System.Collections.Hashtable GetHashOdemeTalepKodlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(OdemeTalepDurumlari.OnayBekliyor), "ONAY BEKLENİYOR");
                hashDurum.Add(Convert.ToInt32(OdemeTalepDurumlari.Talep), "TALEP");
                hashDurum.Add(Convert.ToInt32(OdemeTalepDurumlari.Odendi), "ÖDENDİ");
                hashDurum.Add(Convert.ToInt32(OdemeTalepDurumlari.Hata), "HATA");
                hashDurum.Add(Convert.ToInt32(OdemeTalepDurumlari.Iptal), "IPTAL");
                return hashDurum;
            }
        }

        public class kasalar
        {
            /// <summary>
            /// standart is 0 and personel is 5.
            /// </summary>
            public enum KasaTipleri
            {
                standart = 0,
                personel = 5
            }
        }

        public class Barkod
        {
            /// <summary>
            /// Six prefixes of four characters each, sharing the first two letters and a trailing
            /// dash and differing only in the third, so the first four characters of a text tell
            /// them apart. They are static fields, not const, so code can reassign them at run
            /// time.
            /// </summary>
            public static string HAREKET_TIP_ONEK = "GLH-";
            public static string KOLI_ONEK = "GLK-";
            public static string ARAC_ONEK = "GLA-";
            public static string DEPO_ONEK = "GLD-";
            public static string SEFER_ONEK = "GLS-";
            public static string KOMUT_ONEK = "GLM-";
        }
        public class IsListesi
        {
            /// <summary>
            /// Numbers 1 to 10 in declaration order with no gaps.
            /// </summary>
            public enum IsTipleri
            {
                dovizKuruIndir = 1,
                dorlariaPersonelAktar = 2,
                bildirimKontrol = 3,
                autoVacuum = 4,
                PersonelPuantajBilgi = 5,
                AracGunlukKontrol = 6,
                TerminateBackend = 7,
                PersonelGirisCikis = 8,
                EFaturaNoAl = 9,
                PersonelDogumGunuTebrigi = 10
            }

            public enum IsTurleri
            {
                asilGorev = 1,
                ePosta = 2
            }

            /// <summary>
            /// basarisiz is 05, that is 5, below beklemede at 10; tekrardenenecek sits at 15
            /// between beklemede and operasyon.
            /// </summary>
            public enum DurumKodlari
            {
                basarisiz = 05,
                beklemede = 10,
                tekrardenenecek = 15,
                operasyon = 20,
                basarili = 30
            }
        }

        /*Isletme Giderleri İle İlgili Sınıf Ve Enmlar*/
        public class IsletmeGiderleri
        {
        }
        /*Personel Taşıma İle İlgili Sınıf ve Enumlar*/
        public class PersonelTasima
        {
            /// <summary>
            /// Same numbers as OperasyonDurumKodlari from 10 to 50, plus yok at 0; the two are
            /// separate enum types, so a value of one must be cast to serve as the other.
            /// </summary>
            public enum SiparisDurumKodlari
            {
                yok = 0,
                talep = 10,
                operasyon = 20,
                kapiOnay = 30,
                kapandi = 40,
                faturalandi = 50
            }

            public enum OperasyonDurumKodlari
            {
                talep = 10,
                operasyon = 20,
                kapiOnay = 30,
                kapandi = 40,
                faturalandi = 50
            }

            /// <summary>
            /// Unlike most tables in this class, the keys are the boxed enum members themselves,
            /// not ints, so table[SiparisDurumKodlari.talep] finds "TALEP" while table[10] returns
            /// null. yok (0) has no entry.
            /// </summary>
            public static System.Collections.Hashtable HashSiparisDurumKodlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(SiparisDurumKodlari.talep, "TALEP");
                hashDurum.Add(SiparisDurumKodlari.operasyon, "OPERASYON");
                hashDurum.Add(SiparisDurumKodlari.kapiOnay, "OPER-ONAY");
                hashDurum.Add(SiparisDurumKodlari.kapandi, "KAPANDI");
                hashDurum.Add(SiparisDurumKodlari.faturalandi, "FATRUALANDI");
                return hashDurum;
            }

            /// <summary>
            /// Also keyed by boxed SiparisDurumKodlari members, the same five as
            /// HashSiparisDurumKodlari, so a lookup has to pass that enum type; an int or an
            /// OperasyonDurumKodlari value finds nothing.
            /// </summary>
            public static System.Collections.Hashtable HashOperasyonDurumKodlari()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(SiparisDurumKodlari.talep, "TALEP");
                hashDurum.Add(SiparisDurumKodlari.operasyon, "OPERASYON");
                hashDurum.Add(SiparisDurumKodlari.kapiOnay, "OPER-ONAY");
                hashDurum.Add(SiparisDurumKodlari.kapandi, "KAPANDI");
                hashDurum.Add(SiparisDurumKodlari.faturalandi, "FATRUALANDI");
                return hashDurum;
            }

            public enum FormTipleri
            {
                standart = 1,
                degiskenTekSatir = 2, // Henüz desteklenmiyor
                deigskenOperasyon = 3
            }

            public enum PuantajTipleri
            {
                standart = 1,
                degisken = 2
            }

            /// <summary>
            /// giris is 1 and cikis 2; HashTasimaYonleri keys these members as boxed enums.
            /// </summary>
            public enum TasimaYonleri
            {
                giris = 1,
                cikis = 2
            }

            public enum HesapSekilleri
            {
                tekFiyat = 1,
                mesafeyeBagli = 2
            }

            /// <summary>
            /// 01, 02 and 03 are the decimal numbers 1, 2 and 3.
            /// </summary>
            public enum TasimaTurleri
            {
                personelTasima = 01,
                binekArac = 02,
                hususi = 03
            }

            /// <summary>
            /// Keys are boxed TasimaYonleri members, so lookups pass the enum, e.g.
            /// table[TasimaYonleri.giris]; an int 1 finds nothing. Adding cikis first does not make
            /// it first when enumerated.
            /// </summary>
            public static System.Collections.Hashtable HashTasimaYonleri()
            {
                System.Collections.Hashtable htable = new System.Collections.Hashtable();
                htable.Add(Sabitler.PersonelTasima.TasimaYonleri.cikis, "ÇIKIŞ");
                htable.Add(Sabitler.PersonelTasima.TasimaYonleri.giris, "GİRİŞ");
                return htable;
            }
            /// <summary>
            /// Keys are boxed HesapSekilleri members tekFiyat (1) and mesafeyeBagli (2), looked up
            /// by enum value, not by int.
            /// </summary>
            public static System.Collections.Hashtable HashHesapSekilleri()
            {
                System.Collections.Hashtable htable = new System.Collections.Hashtable();
                htable.Add(Sabitler.PersonelTasima.HesapSekilleri.tekFiyat, "Tek Fiyat");
                htable.Add(Sabitler.PersonelTasima.HesapSekilleri.mesafeyeBagli, "Km'ye bağlı");
                return htable;
            }
        }

        public class AracMulkiyet
        {
            /// <summary>
            /// Pairs a one-letter code with its display text for each kind: Ozmal with EtkOzmal,
            /// Kiralik with EtkKitralik and so on through Piyasa. The six codes Ö, K, S, Z, Y and P
            /// are distinct. Being const, these strings are copied into any calling assembly at
            /// compile time, so a changed value reaches callers only after they are rebuilt.
            /// </summary>
            public const string Ozmal = "Ö";
            public const string EtkOzmal = "ÖZMAL";
            public const string Kiralik = "K";
            public const string EtkKitralik = "KİRALIK";
            public const string Sozlesmeli = "S";
            public const string EtkSozlesmeli = "SÖZLEŞMELİ";
            public const string Ozel = "Z";
            public const string EtkOzel = "ÖZEL";
            public const string YalOzmal = "Y";
            public const string EtkYalOzmal = "ÖZMAL GÖRÜNEN";
            public const string Piyasa = "P";
            public const string EtkPiyasa = "PİYASA ARAÇLARI";
        }

        public class ZimmetTipleri
        {
            /// <summary>
            /// One-letter codes G and S; S is also AracMulkiyet.Sozlesmeli, so a bare "S" can only
            /// be read with its context.
            /// </summary>
            public const string Gecici = "G";
            public const string Surekli = "S";
        }

        /// <summary>
        /// Süreli Belgelerde kullanılan Tipler
        /// </summary>
        public class clsSureliBelgeTipTurleri
        {
            /// <summary>
            /// Numbers 1, 2, 3, 6, 7, 10, 11, 12 and 13. From 7 up they equal
            /// SureliBelgeKaynakTipleri (PysSoforBelgeleri at 7 through the Tmgd members at 11 and
            /// 13), but below that they differ: PersonelBelgeleri is 6 here and 2 in the enum. The
            /// numbers 4 and 5, absent here, are the two clsAracKiralamaSozlesmeTipleri values.
            /// </summary>
            public const int GenelSureliBelgeler = 1;
            public const int SirketYetkiBelgesi = 2;
            public const int TasitKartlari = 3;
            public const int PersonelBelgeleri = 6;
            public const int PysSoforBelgeleri = 7;
            public const int PersonelIsgBelgeleri = 10;
            public const int PersonelTmgdBelgeleri = 11;
            public const int PiyasaSoforIsgBelgeleri = 12;
            public const int PiyasaSoforTmgdBelgeleri = 13;
        }

        public class clsAracKiralamaSozlesmeTipleri
        {
            public const int DisaridanAracKiralamaSozlesmesi = 4;
            public const int DisariyaAracKiralamaSozlesmesi = 5;
        }

        public class AracKiralikCalismaSekilleri
        {
            /// <summary>
            /// Each mode has an int code and its text: Komisyon 1, KiraBedeli 2.
            /// </summary>
            public const int Komisyon = 1;
            public const string strKomisyon = "Komisyon";
            public const int KiraBedeli = 2;
            public const string strKiraBedeli = "Kira Bedeli";
        }

        public class YakitHarIslemTipleri
        {
            /// <summary>
            /// Int codes 1 to 9 with their texts. The same numbers and texts are written into
            /// YakitHarIslemTipleriSqlCase, so a change to one must be made in both for SQL results
            /// and C# lookups to agree.
            /// </summary>
            public const int DepoYakitAlis = 1;
            public const string strDepoYakitAlis = "Depo Dolum";
            public const int AracDolum = 2;
            public const string strAracDolum = "Araç Dolum";
            public const int DepoYakitCikis = 3;
            public const string strDepoYakitCikis = "Depodan Çıkış";
            public const int DepoArtiFark = 4;
            public const string strDepoArtiFark = "Artı Fark";
            public const int DepoEksiFark = 5;
            public const string strDepoEksiFark = "Eksi Fark";
            public const int DepoTransCikis = 6;
            public const string strDepoTransCikis = "Başka Depoya Traansfer";
            public const int DepoTransGiris = 7;
            public const string strDepoTransGiris = "Başka Depodon Transfer";
            public const int DepoYakitCariCikis = 8;
            public const string strDepoYakitCariCikis = "Hesaba Çıkış";
            public const int AracdanDepoyaIade = 9;
            public const string strAracdanDepoyaIade = "Depoya İade";
        }

        public class Forwarder
        {
            /// <summary>
            /// konteyner 7 and havayolu 8; no member is 0.
            /// </summary>
            public enum fwFormTipleri
            {
                konteyner = 7,
                havayolu = 8
            }
            /// <summary>
            /// collect is written 02, which is 2.
            /// </summary>
            public enum freşghtTerms
            {
                prepaid = 1,
                collect = 02,
            }
            public enum billOfLoading
            {
                originalSet = 1,
                seaWayBill = 02,
            }
            public enum konsimentoTipi
            {
                HBL = 1,
                MBL = 2
            }
            /// <summary>
            /// New two-entry table keyed by the ints 1 and 2, with the texts PREPAID and COLLECT.
            /// </summary>
            public static System.Collections.Hashtable HashfreşghtTerms()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(freşghtTerms.prepaid), "PREPAID");
                b.Add(Convert.ToInt32(freşghtTerms.collect), "COLLECT");
                return b;
            }
            /// <summary>
            /// New table keyed by the ints 1 and 2 of konsimentoTipi, each with its member name as
            /// text.
            /// </summary>
            public static System.Collections.Hashtable HashKonsimetoTipleri()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(konsimentoTipi.HBL), "HBL");
                b.Add(Convert.ToInt32(konsimentoTipi.MBL), "MBL");
                return b;
            }
            /// <summary>
            /// Keys are the billOfLoading numbers 1 and 2.
            /// </summary>
            public static System.Collections.Hashtable HashBillOfLoading()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(billOfLoading.originalSet), "3+3 Original Set");
                b.Add(Convert.ToInt32(billOfLoading.seaWayBill), "Sea Way Bill");
                return b;
            }
            /// <summary>
            /// Keys are the fwFormTipleri numbers 7 and 8, so table[0] and table[1] return null.
            /// </summary>
            public static System.Collections.Hashtable HashFwFormTipleri()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(fwFormTipleri.konteyner), "KONTEYNER");
                b.Add(Convert.ToInt32(fwFormTipleri.havayolu), "HAVAYOLU");
                return b;
            }
            /// <summary>
            /// Values 1, 2, 4, 8 and 16 are distinct powers of two, so any set of them has its own
            /// sum: Navlun plus Varis is 10, and no other combination gives 10.
            /// </summary>
            public class FwHizmetGrupId
            {
                public const int EsasHizmet = 01;
                public const int Navlun = 02;
                public const int Yukleme = 04;
                public const int Varis = 08;
                public const int Diger = 16;
            }
        }

        public class RomorkTipleri
        {
            /// <summary>
            /// Ints 10 and 12, with nothing between them.
            /// </summary>
            public const int YARI_ROMORK = 10;
            public const int ROMORK = 12;
        }

        public class HesapKartTipleri
        {
            /// <summary>
            /// 03 and 04 are 3 and 4, each with its text.
            /// </summary>
            public const int CariKart = 03;
            public const string strCariKart = "Cari Kart";
            public const int SpotKart = 04;
            public const string strSpotKart = "Spot Cari Kartları";
        }

        public class Stok
        {
            /// <summary>
            /// Values 0, 1 and 2, written with leading zeros that change nothing.
            /// </summary>
            public enum StokOzellikTipleri
            {
                yok = 00,
                serbest = 01,
                baglayici = 02
            }

            /// <summary>
            /// Labels only Mal (1) and Hizmet (2) of the four StokHarSatirTipleri members; Transit
            /// (3) and Demirbas (4) return null on lookup. That enum is declared in Sabitler
            /// itself, outside Stok.
            /// </summary>
            public static System.Collections.Hashtable GetStokHarSatirTipleri()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(StokHarSatirTipleri.Mal), "MAL");
                b.Add(Convert.ToInt32(StokHarSatirTipleri.Hizmet), "HİZMET");
                return b;
            }
        }
        public class SatinAlma
        {
            /// <summary>
            /// iptal is 5, below the codes that step by 10.
            /// </summary>
            public enum TeklifDurumKodlari
            {
                iptal = 5,
                hazirlik = 10,
                teklif = 20,
                onay = 30
            }
            /// <summary>
            /// red at 25 sits between birimOnay (20) and staonay (30).
            /// </summary>
            public enum StaTalepDurumKodlari
            {
                iptal = 5,
                talep = 10,
                birimOnay = 20,
                red = 25,
                staonay = 30,
                siparis = 40
            }
            /// <summary>
            /// iptal at 5 is declared last but is the smallest.
            /// </summary>
            public enum StaSiparisDurumKodlari
            {
                siparis = 10,
                malKabul = 20,
                faturalandi = 30,
                iptal = 5
            }
            /// <summary>
            /// Labels all four TeklifDurumKodlari numbers.
            /// </summary>
            public static System.Collections.Hashtable GetTeklifDurumKodlari()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(TeklifDurumKodlari.hazirlik), "HAZIRLIK");
                b.Add(Convert.ToInt32(TeklifDurumKodlari.teklif), "TEKLİF ALINIYOR");
                b.Add(Convert.ToInt32(TeklifDurumKodlari.onay), "ONAYLANDI");
                b.Add(Convert.ToInt32(TeklifDurumKodlari.iptal), "İPTAL");
                return b;
            }
            /// <summary>
            /// Same six keys as GetStaTalepDurumKodAdlari; the texts match except for birimOnay
            /// (20), which gets a short form here. Both build a new table on each call.
            /// </summary>
            public static System.Collections.Hashtable GetStaTalepDurumKodAdlariiDetay()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.iptal), "İPTAL");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.red), "RED");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.talep), "TALEP");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.birimOnay), "DEP. ONAY");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.staonay), "SAT.ALMA ONAY");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.siparis), "SİPARİŞ");
                return b;
            }

            public static System.Collections.Hashtable GetStaTalepDurumKodAdlari()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.iptal), "İPTAL");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.talep), "TALEP");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.birimOnay), "DEPARTMAN ONAY");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.red), "RED");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.staonay), "SAT.ALMA ONAY");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.siparis), "SİPARİŞ");

                return b;
            }
            /// <summary>
            /// Holds only staonay (30) and siparis (40), a subset of the talep states: any other
            /// code, such as 10, returns null.
            /// </summary>
            public static System.Collections.Hashtable GetStaTalepDurumKodAdlariSiparisKabul()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.staonay), "SAT.ALMA ONAY");
                b.Add(Convert.ToInt32(StaTalepDurumKodlari.siparis), "SİPARİŞ");
                return b;
            }
            /// <summary>
            /// Labels all four StaSiparisDurumKodlari numbers 10, 20, 30 and 5.
            /// </summary>
            public static System.Collections.Hashtable GetStaSiparisDurumKodAdlari()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(StaSiparisDurumKodlari.siparis), "SİPARİŞ");
                b.Add(Convert.ToInt32(StaSiparisDurumKodlari.malKabul), "MAL-HİZMET KABUL");
                b.Add(Convert.ToInt32(StaSiparisDurumKodlari.faturalandi), "FATURALANDI");
                b.Add(Convert.ToInt32(StaSiparisDurumKodlari.iptal), "İPTAL");
                return b;
            }
        }

        public class Bildirimler
        {
            /// <summary>
            /// Values run from 1 to 33 with gaps at 13, 23 and 25; leading zeros such as 08 and 09
            /// are plain decimal, since C# has no octal literals.
            /// </summary>
            public enum olaylar
            {
                PersonelGiris = 01,
                PersonelCikis = 02,
                PersonelNakil = 03,
                KonteynerCikisBarkon = 04,
                KonteynerCikisBelstar = 05,
                KonteynerCikisCsav = 06,
                PersonelPuantajBilgi = 07,
                AracSozlesmeBilgilendirme = 08,
                SiparisDegisiklik = 09,
                Test = 10,
                PersonelBankaOdemeleriBilgi = 11,
                KonteynerCikisHapagLloyd = 12,
                AtapSifreDegisiklik = 14,
                KonteynerTamirBakimTalepUyari = 15,
                SiparisFaturaDokumuGonder = 16,
                KonteynerCikisChinaShipping = 17,
                KonteynerCikisMsc = 18,
                KonteynerCikisAtako = 19,
                KonteynerEdiCma = 20,
                KonteynerEdiHapagLloyd = 21,
                PersonelDogumGunuTebrigi = 22,
                KonteynerCikisAltun = 24,
                KonteynerCmaRapor = 26,
                KonteynerCikisTurkon = 27,
                KonteynerAliagaTurkonRapor = 28,
                KonteynerPinarbasiTurkonRapor = 29,
                SdCciPlanlandi = 30,
                SdCciSonuclandi = 31,
                SiparisKargoOperasyonPlanaldi = 32,
                KonteynerBelstarRapor = 33,

            }

            public enum BildiriTipleri
            {
                eposta = 1,
                uyari = 2,
                sms = 3,
            }

            /// <summary>
            /// Iptal at 5, then steps of 10 from Taslak (10) to GeriBildirildi (50).
            /// </summary>
            public enum BildiriDurumKodlari
            {
                Iptal = 5,
                Taslak = 10,
                Hazir = 20,
                Gonderiliyor = 30,
                Gonderildi = 40,
                GeriBildirildi = 50
            }
            /// <summary>
            /// Separate from BildiriDurumKodlari: here Hazir is 10 and Gonderildi 30, not 20 and
            /// 40, so a value from one enum does not carry over to the other by number.
            /// </summary>
            public enum BildirimAliciDurumKoldari
            {
                Iptal = 5,
                Hazir = 10,
                Gonderiliyor = 20,
                Gonderildi = 30
            }
            /// <summary>
            /// Eight kinds numbered 1 to 8, written with leading zeros.
            /// </summary>
            public enum BildirimAliciTipleri
            {
                perosnelId = 01,
                persGorevId = 02,
                persSifatId = 03,
                userKodu = 04,
                kullGrupId = 05,
                hesapKartKodu = 06,
                cariGrupId = 07,
                eposta = 08
            }

            /// <summary>
            /// New table labelling every olaylar member except SdCciPlanlandi (30) and
            /// SdCciSonuclandi (31), so those two numbers return null on lookup. The 28 int keys
            /// are all distinct, which Hashtable.Add needs.
            /// </summary>
            public static System.Collections.Hashtable GetHashOlaylar()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelGiris), "PERSONEL GİRİŞ");
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelCikis), "PERSONEL ÇIKIŞ");
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelNakil), "PERSONEL NAKİL");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisBarkon), "KONTEYNER ÇIKIŞ BARKON");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisBelstar), "KONTEYNER ÇIKIŞ BELSTAR");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisCsav), "KONTEYNER ÇIKIŞ CSAV");
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelPuantajBilgi), "PERSONEL PUANTAJ BİLGİ");
                hashDurum.Add(Convert.ToInt32(olaylar.AracSozlesmeBilgilendirme), "ARAÇ SÖZLEŞME BİLGİLENDİRME");
                hashDurum.Add(Convert.ToInt32(olaylar.SiparisDegisiklik), "SİPARİŞ DEĞİŞİKLİK BİLGİLENDİRME");
                hashDurum.Add(Convert.ToInt32(olaylar.Test), "TEST");
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelBankaOdemeleriBilgi), "PERSONEL BANKA ÖDEMELERİ BİLGİ");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisHapagLloyd), "KONTEYNER ÇIKIŞ HAPAG LLOYD");
                hashDurum.Add(Convert.ToInt32(olaylar.AtapSifreDegisiklik), "ATAP ŞİFRE DEĞİŞİKLİK");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerTamirBakimTalepUyari), "KONTEYNER TAMİR BAKIM TALEP UYARI");
                hashDurum.Add(Convert.ToInt32(olaylar.SiparisFaturaDokumuGonder), "SİPARİŞ FATURA DÖKÜMÜ GÖNDER");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisChinaShipping), "KONTEYNER ÇIKIŞ CHINA SHIPPING");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisMsc), "KONTEYNER ÇIKIŞ MSC");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisAtako), "KONTEYNER ÇIKIŞ ATAKO");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerEdiCma), "KONTEYNER EDI CMA");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerEdiHapagLloyd), "KONTEYNER EDI HAPAG LLOYD");
                hashDurum.Add(Convert.ToInt32(olaylar.PersonelDogumGunuTebrigi), "PERSONEL DOĞUM GÜNÜ TEBRİĞİ");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisAltun), "KONTEYNER ÇIKIŞ ALTUN");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCmaRapor), "KONTEYNER CMA RAPOR");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerCikisTurkon), "KONTEYNER ÇIKIŞ TURKON");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerAliagaTurkonRapor), "KONTEYNER ALİAĞA TURKON RAPOR");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerPinarbasiTurkonRapor), "KONTEYNER PINARBAŞI TURKON RAPOR");
                hashDurum.Add(Convert.ToInt32(olaylar.SiparisKargoOperasyonPlanaldi), "Sipariş SMS Gönderim - inci ?");
                hashDurum.Add(Convert.ToInt32(olaylar.KonteynerBelstarRapor), "KONTEYNER BELSTAR RAPOR");
                return hashDurum;
            }
        }

        public class TeknikServis
        {
            /// <summary>
            /// talep to onaylandi step by 10; iptal, declared last, is 5.
            /// </summary>
            public enum ServisDurumKodlari
            {
                talep = 10,
                operasyonda = 20,
                Kapandi = 30,
                onaylandi = 40,
                iptal = 5
            }
            /// <summary>
            /// Same names and numbers as ServisDurumKodlari, but a separate enum type.
            /// </summary>
            public enum IslemDurumKodlari
            {
                talep = 10,
                operasyonda = 20,
                Kapandi = 30,
                onaylandi = 40,
                iptal = 5
            }
            public static System.Collections.Hashtable GetHashServisDurumKodlari()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(ServisDurumKodlari.talep), "Talep");
                b.Add(Convert.ToInt32(ServisDurumKodlari.operasyonda), "Operasyonda");
                b.Add(Convert.ToInt32(ServisDurumKodlari.Kapandi), "Kapandı");
                b.Add(Convert.ToInt32(ServisDurumKodlari.onaylandi), "Onaylandı");
                b.Add(Convert.ToInt32(ServisDurumKodlari.iptal), "İptal");
                return b;
            }
            /// <summary>
            /// Keys come from ServisDurumKodlari members converted to ints, and those ints equal
            /// the IslemDurumKodlari numbers one for one, so a lookup with
            /// (int)IslemDurumKodlari.Kapandi, that is 30, finds its text.
            /// </summary>
            public static System.Collections.Hashtable GetHashIslemDurumKodlarii()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(ServisDurumKodlari.talep), "Talep");
                b.Add(Convert.ToInt32(ServisDurumKodlari.operasyonda), "Operasyonda");
                b.Add(Convert.ToInt32(ServisDurumKodlari.Kapandi), "Kapandı");
                b.Add(Convert.ToInt32(ServisDurumKodlari.onaylandi), "Onaylandı");
                b.Add(Convert.ToInt32(ServisDurumKodlari.iptal), "İptal");
                return b;
            }

            /// <summary>
            /// Numbers 0 to 5 equal the first six StokHarGiderTipleri members, which add
            /// konteynerTamir at 6.
            /// </summary>
            public enum GiderTipleri
            {
                yok = 0,
                arac = 1,
                isletme = 2,
                personel = 3,
                cari = 4,
                urun = 5
            }
            /// <summary>
            /// Labels all six numbers 0 to 5; yok gets a dash placeholder.
            /// </summary>
            public static System.Collections.Hashtable GetHashGiderTipleri()
            {
                System.Collections.Hashtable b = new System.Collections.Hashtable();
                b.Add(Convert.ToInt32(GiderTipleri.yok), "---");
                b.Add(Convert.ToInt32(GiderTipleri.arac), "ARAÇ");
                b.Add(Convert.ToInt32(GiderTipleri.isletme), "İŞLETME");
                b.Add(Convert.ToInt32(GiderTipleri.personel), "PERSONEL");
                b.Add(Convert.ToInt32(GiderTipleri.cari), "CARİ");
                b.Add(Convert.ToInt32(GiderTipleri.urun), "ÜRÜN");
                return b;
            }
        }

        public class Kullanicilar
        {
            /// <summary>
            /// These role texts are a separate list from the texts of GetHashKullaniciRolleri; only
            /// Normal and Yönetici appear in both.
            /// </summary>
            public static class UserRoles
            {
                public const string Account = "Hesap Kartı";
                public const string User = "Normal";
                public const string Operator = "Yönetici";
                public const string Admin = "Admin";
            }
            /// <summary>
            /// Numbers 3, 6, 9 and 12, one step of 3 per role, written with leading zeros.
            /// </summary>
            public enum KullaniciRolleri
            {
                cari = 03,
                normal = 06,
                yonetici = 09,
                admin = 12
            }

            /// <summary>
            /// New table from those four numbers to texts.
            /// </summary>
            public static System.Collections.Hashtable GetHashKullaniciRolleri()
            {
                System.Collections.Hashtable hashDurum = new System.Collections.Hashtable();
                hashDurum.Add(Convert.ToInt32(KullaniciRolleri.cari), "Cari");
                hashDurum.Add(Convert.ToInt32(KullaniciRolleri.normal), "Normal");
                hashDurum.Add(Convert.ToInt32(KullaniciRolleri.yonetici), "Yönetici");
                hashDurum.Add(Convert.ToInt32(KullaniciRolleri.admin), "Sistem Yöneticisi");
                return hashDurum;
            }
        }

        public class WebSorgu
        {
            /// <summary>
            /// Four query kinds at 7, 8, 14 and 15.
            /// </summary>
            public enum WebSorguTipleri
            {
                EhliyetCezaSorgu = 7,
                EhliyetIptalSorgu = 8,
                EGMKimlikCezaSorgu = 14,
                EGMAracCezaSorgu = 15
            }
        }

        public enum TarifeMusteriTipleri
        {
            Arac = 1,
            KademeliKargo = 2,
            YukTipiKargo = 3,
            SpotDestek = 4
        }
        /// <summary>
        /// HatAraci is 1 and PersonelTasima 12; the member PersonelTasima shares its name with the
        /// nested class Sabitler.PersonelTasima, so it is always written
        /// AracGorevTipleri.PersonelTasima.
        /// </summary>
        public enum AracGorevTipleri
        {
            HatAraci = 1,
            PersonelTasima = 12
        }
        /// <summary>
        /// Yok at 0, then 11, 12 and 13.
        /// </summary>
        public enum AracKiralikDurmlari
        {
            Yok = 0,
            Standart = 11,
            AslenOzmal = 12,
            ResmiyetteOzmal = 13
        }
        public enum AracOzellikTipleri
        {
            Ekipman = 1,
            Ozellik = 2
        }
        /// <summary>
        /// Numbers match SureliBelgeKaynakTipleri for arac 1, personel 2, sirket 3 and pyssofor 7,
        /// plus yok at 0.
        /// </summary>
        public enum WebSorguKaynakTipleri
        {
            yok = 0,
            arac = 1,
            personel = 2,
            sirket = 3,
            pyssofor = 7
        }
        /// <summary>
        /// Keys of HashKaynakTipleri; the numbers from 7 up equal clsSureliBelgeTipTurleri, the
        /// lower ones do not.
        /// </summary>
        public enum SureliBelgeKaynakTipleri
        {
            AracBelgeleri = 1,
            PersonelBelgeleri = 2,
            SirketBelgeleri = 3,
            PysSoforBelgeleri = 7,
            PersonelIsgBelgeleri = 10,
            PersonelTmgdBelgeleri = 11,
            PysSoforIsgBelgeleri = 12,
            PysSoforTmgdBelgeleri = 13
        }
        /// <summary>
        /// Tarih Öğeleri
        /// </summary>
        public enum TarihOgeleri
        {
            Gun = 1,
            Ay = 2,
            Yil = 3
        }
        /// <summary>
        /// Kullanılabilir is 0, the default; its name keeps the dotless ı, so code naming it must
        /// spell it that way.
        /// </summary>
        public enum TirKarneDurumKodlari
        {
            Kullanılabilir = 0,
            Kullanildi = 10,
            IadeEdildi = 20
        }
        public enum TrenKonumTipleri
        {
            Liman = 1,
            VagonAlani = 2,
            AktarmaAlani = 3,
            Terminal = 4
        }
        public enum TrenSeferleriDurumKodlari
        {
            Talep = 100,
            Operasyon = 150,
            Kapandi = 200
        }
        public enum TrenSeferleriGidisDonusTipleri
        {
            Gidis = 1,
            Donus = 2
        }
        /// <summary>
        /// Numbers 0 to 5 line up with TeknikServis.GiderTipleri, with hesapKarti here at 4 where
        /// that enum has cari, and konteynerTamir adds 6.
        /// </summary>
        public enum StokHarGiderTipleri
        {
            yok = 0,
            arac = 1,
            isletme = 2,
            personel = 3,
            hesapKarti = 4,
            urun = 5,
            konteynerTamir = 6
        }
        /// <summary>
        /// Keys of Stok.GetStokHarSatirTipleri, which labels only 1 and 2.
        /// </summary>
        public enum StokHarSatirTipleri
        {
            Mal = 1,
            Hizmet = 2,
            Transit = 3,
            Demirbas = 4
        }
        /// <summary>
        /// Belirsiz is -1 and no member is 0, so default(BelgeTipleri) is an unnamed value. Values
        /// are not in numeric order: SatisFaturaIade is 28 though declared before 15.
        /// </summary>
        public enum BelgeTipleri
        {
            Belirsiz = -1,
            AcilisFisi = 1,
            StokGirisFisi = 2,
            StokCikisFisi = 3,
            Fatura = 4,
            AlisFaturasi = 5,
            Irsaliye = 6,
            GirisIrsaliyesi = 7,
            IrsaliyeliFatura = 8,
            AlısIrsaliyeliFatura = 9,
            CariyeOdeme = 10,
            CaridenTahsilat = 11,
            CariVirman = 12,
            DepolarArasiTransfer = 13,
            SatisFaturaIade = 28,
            StokCikisFisiIptal = 15,
            CariDevirFisi = 16,
            ZimmetFormu = 19,
            ZimmetIadeFormu = 20,
            SiparisFaturasi = 23,
            PTOgrenciTaksit = 50,
            BankayaParaYatirma = 51,
            BankadanParaCekme = 52,
            BankaHesabinaHavale = 56,
            BankaHesabindanTahsilat = 57,
            KasalarArasiTransfer = 59,
            tediyeSiparisIrsaliye = 61,
            TediyeSiparisTedarikci = 62,
            MakbuzSiparisKomisyon = 63,

            //Pers Puantaj Belge Kodları
            Maas = 1033,
            /// <summary>
            /// The codes from 1026 to 1084 are not in numeric order and each is distinct; a new one
            /// must avoid every number already used, since two members with one value make
            /// Enum.ToString return either name.
            /// </summary>
            yol = 1040,
            yemek = 1041,
            ayicimesai = 1028,
            aysonumesai = 1051,
            agi = 1042,
            hesapkapamabanka = 1034,
            icra = 1053,
            ui = 1029,
            rapor = 1056,
            mz = 1057,
            ayicimesaiodemeleri = 1045,
            hesapkapamaelden = 1037,
            ayliksabitprim = 1077,
            taksit = 1075,
            taksitliavans = 1044,
            kalanbakiye = 1083,
            bakiyedevir = 1081,
            seferprimi = 1046,
            kidemtazminati = 1059,
            kidemtazminatiodemesi = 1060,
            ihbartazminati = 1065,
            ihbartazminatiodemesi = 1066,
            yillikizinucreti = 1026,
            yillikizinucretiodemesi = 1048,
            bankayayatanavans = 1052,
            kasaiade = 1061,

            bes = 1084
        }

        /// <summary>
        /// Numbers 1 to 6; PTOgrenciTaksit and CariDevirFisi share names with BelgeTipleri members
        /// but not numbers (5 and 6 here, 50 and 16 there).
        /// </summary>
        public enum belgeEkranTipleri
        {
            CariHarFisi = 1,
            StokHarFisi = 2,
            CariHarFisiCoklu = 3,
            DemirbasZimmetFisi = 4,
            PTOgrenciTaksit = 5,
            CariDevirFisi = 6
        }

        /// <summary>
        /// iptal 5, yeni 6, then kontroledildi 10 and the last member onaylandı at 20, whose name
        /// keeps the dotless ı.
        /// </summary>
        public enum aracsokkontroldurumlari
        {
            iptal = 5,
            yeni = 6,
            kontroledildi = 10,
            onaylandı = 20
        }

        /// <summary>
        /// Numbers 1 to 5 with no 0 member.
        /// </summary>
        public enum kontdurumlari
        {
            temiz = 1,
            yaglipis = 2,
            normal = 3,
            hasartespiti = 4,
            hasarli = 5
        }

        /// <summary>
        /// red is 7 and iptal 6, both below talep at 10; the later states step by 10 up to
        /// kapatildi at 40.
        /// </summary>
        public enum kontharsurecleri
        {
            red = 7,
            iptal = 6,
            talep = 10,
            onay = 20,
            operasyon = 30,
            kapatildi = 40
        }

        public enum kontmuhurislemtipi
        {
            iade = 1,
            toplucikis = 2,
            transfer = 3
        }

        /// <summary>
        /// Service codes 100 to 117 run without gaps; the last three jump to 405, 406 and 407.
        /// </summary>
        public enum kontnakhizmettipleri
        {
            bosgiris = 100,
            dolugiris = 101,
            boscikis = 102,
            dolucikis = 103,
            onhasartespiti = 104,
            sicakyikama = 105,
            tamirbakim = 106,
            stuffing = 107,
            unstuffing = 108,
            ptikisa = 109,
            ptiuzun = 110,
            sogukyikama = 111,
            ilaclama = 112,
            lashing = 113,
            deriliyikama = 114,
            kimyasalyikama = 115,
            acentadegisimi = 116,
            etiketsokme = 117,
            ickantardolu = 405,
            ickantarbos = 406,
            diskantar = 407
        }

        /// <summary>
        /// Keys of HashPersCariHarMakbuzTalepDurumlari.
        /// </summary>
        public enum perscariharmakbuztalepdurum
        {
            red = 5,
            talep = 10,
            onay = 20
        }

        /// <summary>
        /// iptal 5, then steps of 10 from talep to odendi at 40.
        /// </summary>
        public enum perscariodemesurecleri
        {
            iptal = 5,
            talep = 10,
            beklemede = 20,
            onay = 30,
            odendi = 40
        }

        /// <summary>
        /// Same numbers as perscariodemesurecleri up to onay at 30, but 40 is kontrol here and
        /// odendi there.
        /// </summary>
        public enum perspuantajizinsurecleri
        {
            iptal = 5,
            talep = 10,
            beklemede = 20,
            onay = 30,
            kontrol = 40
        }

        /// <summary>
        /// Member names stand as written, including the capitals İ and Ü that C# allows in
        /// identifiers, numbered 1 to 12.
        /// </summary>
        public enum perspuantajkodlari
        {
            NG = 1,
            Yİ = 2,
            MZ = 3,
            Mİ = 4,
            R = 5,
            BT = 6,
            BM = 7,
            HT = 8,
            HM = 9,
            GV = 10,
            ÜİK = 11,
            Üİ = 12
        }

        /// <summary>
        /// Keys of GetPuantajMazeretIzinTipi; evlilik is 0.
        /// </summary>
        public enum perspuantajmazeretizintipleri
        {
            evlilik = 0,
            olumanne = 1,
            olumbaba = 2,
            olumes = 3,
            olumcocuk = 4,
            diger = 5,
            dogum = 6
        }

        /// <summary>
        /// Same numbers 5, 10 and 20 as perscariharmakbuztalepdurum.
        /// </summary>
        public enum sofortesttalepdurumkodu
        {
            iptal = 5,
            talep = 10,
            onay = 20
        }

        /// <summary>The SQL dialects a date literal can be written for.</summary>
        public enum SqlStringTipleri
        {
            /// <summary>
            /// The only member, so its value is 0 and it is also default(SqlStringTipleri).
            /// </summary>
            ds_firebird
        }

        public class Tanimlar
        {
            /// <summary>Company rules of stock items: 10 can't be used by the product's company, 20 only by it.</summary>
            public enum sirketKurallari
            {
                /// <summary>
                /// Values 10 and 20 with no 0 member, so an unset int matches neither rule.
                /// </summary>
                kullanamaz = 10,
                kullanabilir = 20
            }
        }

        /// <summary>The locks of account movements, as bits of belge_tipleri.cariharkilitleme.</summary>
        [Flags]
        public enum CariHarKilitleme
        {
            /// <summary>
            /// Each member is a separate power of two, so several combine with | into one int:
            /// OnayVeren | DekontBaski is 5 and KilitBorcHesabi | KilitAlacakHesabi is 24. A check
            /// for one lock uses (value &amp; KilitUcret) != 0 or HasFlag; 0 means no lock and has
            /// no name, so its ToString is "0".
            /// </summary>
            OnayVeren = 1,
            GunDonumu = 2,
            DekontBaski = 4,
            KilitBorcHesabi = 8,
            KilitAlacakHesabi = 16,
            KilitUcret = 32
        }
    }
}
