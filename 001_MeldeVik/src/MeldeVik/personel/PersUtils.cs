/*
 * Static helpers for personnel data. Each lookup runs one query through MyDBUtils on the given
 * connection and maps a single-row result into a small holder: PersonelBilgi, MeslekKoduBul,
 * GorevUnvanBul or DepartmanBul. When the row count is not exactly one, the lookup returns null or
 * a negative code instead. AdindanPersIdBul turns a name into an id that PersonelKisaBilgiAl
 * accepts, and both treat -1 as not found. Other helpers start database functions for
 * notifications and messages, list personnel documents for copying, and check an identity number
 * and an IBAN by their check digits without touching the database.
 */
using System;
using System.Linq;
using System.Text;
using Npgsql;
using System.Data;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using static prj1.utils.Sabitler;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net.Mail;
using DocumentFormat.OpenXml.Bibliography;


namespace MeldeVik.personel
{       
        public class PersUtils
        {
            //****************************************************************************
            //****************************************************************************
            public static int AdindanPersIdBul(string strPersAdi, int tamAdi, NpgsqlConnection cnn)
            {
                // Resolves a name to an id in two stages: an exact match on adi, then, only when
                // tamAdi is not 1, a substring LIKE match. The result is -1 for no match or a null
                // table, -2 when more than one row matches, otherwise the single personelid.
                // PostgreSQL LIKE is case-sensitive, so the fallback does not relax case.
                DataTable dt = MyDBUtils.GetAsTable("SELECT personelid FROM v_personel WHERE adi = " + MyFunctions.EscapeText(strPersAdi), cnn);

                if ((dt == null) || (dt.Rows.Count == 0))
                {
                    if (tamAdi == 1)
                    {
                        return -1;
                    }
                    else
                    {
                        // The name is wrapped in % on both sides before escaping, so a fragment
                        // matches any adi containing it; several partial hits still yield -2.
                        dt = MyDBUtils.GetAsTable("SELECT personelid FROM v_personel WHERE adi LIKE " + MyFunctions.EscapeText("%" + strPersAdi + "%"), cnn);
                        if ((dt == null) || (dt.Rows.Count == 0))
                        {
                            return -1;
                        }
                        else
                        {
                            if (dt.Rows.Count > 1)
                            {
                                return -2;
                            }
                            else
                            {
                                return Convert.ToInt32(dt.Rows[0][0]);
                            }
                        }
                    }
                }
                else
                {
                    // An exact name shared by several people is ambiguous, so it returns -2
                    // without trying the partial search.
                    if (dt.Rows.Count > 1)
                    {
                        return -2;
                    }
                    else
                    {
                        return Convert.ToInt32(dt.Rows[0][0]);
                    }
                }
            }

            /////****************************************************************************
            /////**************************************************************************** 
            public static PersonelBilgi PersonelKisaBilgiAl(int personelId, NpgsqlConnection cnn)
            {
                // -1 is the not-found code from AdindanPersIdBul; other values, including -2,
                // still go to the query and drop out at the row-count check.
                if (personelId == -1)
                {
                    return null;
                }
                else
                {
                    var dtPers = MyDBUtils.GetAsTable("SELECT * FROM v_personel_list WHERE personelid = " + Convert.ToString(personelId), cnn);
                    // Anything but exactly one row yields null, so a caller never gets one record
                    // picked from several.
                    if (dtPers.Rows.Count != 1)
                    {
                        return null;
                    }

                    else
                    {
                        // Nullable id columns map DBNull to null instead of throwing; yas is
                        // derived here from dogumtarihi through YasHesapla rather than read from
                        // the view.
                        PersonelBilgi persBilgi = new PersonelBilgi()
                        {
                            personelId = personelId,
                            Adi = MyFunctions.MetinOlarak(dtPers.Rows[0]["adi"]),
                            Soyadi = MyFunctions.MetinOlarak(dtPers.Rows[0]["soyadi"]),
                            tip = MyFunctions.MetinOlarak(dtPers.Rows[0]["tip"]),
                            masrafmId = !Convert.IsDBNull(dtPers.Rows[0]["masrafmid"]) ? Convert.ToInt32(dtPers.Rows[0]["masrafmid"]) : (int?)null,
                            bolgeId = !Convert.IsDBNull(dtPers.Rows[0]["bolgeid"]) ? Convert.ToInt32(dtPers.Rows[0]["bolgeid"]) : (int?)null,
                            sirket = !Convert.IsDBNull(dtPers.Rows[0]["sirket"]) ? Convert.ToInt32(dtPers.Rows[0]["sirket"]) : (int?)null,
                            persSifatId = !Convert.IsDBNull(dtPers.Rows[0]["perssifatid"]) ? Convert.ToInt32(dtPers.Rows[0]["perssifatid"]) : (int?)null,
                            departmanId = !Convert.IsDBNull(dtPers.Rows[0]["departmanid"]) ? Convert.ToInt32(dtPers.Rows[0]["departmanid"]) : (int?)null,
                            tckimlikno = MyFunctions.MetinOlarak(dtPers.Rows[0]["tckimlikno"]),
                            nufusserino = MyFunctions.MetinOlarak(dtPers.Rows[0]["nufusserino"]),
                            ehl_belgeno = MyFunctions.MetinOlarak(dtPers.Rows[0]["ehl_belgeno"]),
                            ehl_verildigisehir = MyFunctions.MetinOlarak(dtPers.Rows[0]["ehl_verildigisehir"]),
                            ehl_verildigiilce = MyFunctions.MetinOlarak(dtPers.Rows[0]["ehl_verildigiilce"]),
                            sirketadi = MyFunctions.MetinOlarak(dtPers.Rows[0]["sirketadi"]),
                            gorevadi = MyFunctions.MetinOlarak(dtPers.Rows[0]["persgorevadi"]),
                            aktif = MyFunctions.TamSayiOlarak(dtPers.Rows[0]["aktif"]),
                            meslekkodu = MyFunctions.MetinOlarak(dtPers.Rows[0]["persmeslekkodu"]),
                            meslekadi = MyFunctions.MetinOlarak(dtPers.Rows[0]["persmeslekadi"]),
                            calismagünü = MyFunctions.MetinOlarak(dtPers.Rows[0]["perskidemgun"]),
                            dogumtarihi = MyFunctions.TarihOlarak(dtPers.Rows[0]["dogumtarihi"]),
                            cinsiyet = MyFunctions.MetinOlarak(dtPers.Rows[0]["cinsiyet"]),
                            yas = MyFunctions.TamSayiOlarak(YasHesapla(MyFunctions.TarihOlarak(dtPers.Rows[0]["dogumtarihi"]))),
                            egitimdurumu = MyFunctions.MetinOlarak(dtPers.Rows[0]["egitimdurumu"])
                        };
                        return persBilgi;
                    }
                }
            }

            //****************************************************************************
            //****************************************************************************
            public static int YasHesapla(DateTime? dogumTarihi)
        {
            // Counts whole years between a birth date and today; a missing date gives 0.
            int yas = 0;
            if (dogumTarihi.HasValue)
            {
                yas = DateTime.Today.Year - dogumTarihi.Value.Year;
                // Subtracts one while this year's birthday is still ahead: someone born in June
                // and checked in March 24 calendar years later first gets 24, then 23, because the
                // birth date is later than today moved back 24 years.
                if (dogumTarihi.Value > DateTime.Today.AddYears(-yas)) yas--;
            }
            return yas;
        }
            /////****************************************************************************
            /////**************************************************************************** 
            public static MeslekKoduBul personelmeslekkodual(int meslektaminid, NpgsqlConnection cnn)
            {
                // Same contract as the other lookups: -1 or a row count other than one gives null,
                // and a NULL persmeslekkodu becomes an empty string through ToString.
                if (meslektaminid == -1)
                {
                    return null;
                }
                else
                {
                    var dtPers = MyDBUtils.GetAsTable("SELECT persmeslekkodu FROM db1.pers_meslek_tanimlari where persmeslektanimid =  " + Convert.ToString(meslektaminid), cnn);
                    if (dtPers.Rows.Count != 1)
                    {
                        return null;
                    }

                    else
                    {
                        MeslekKoduBul meslekKoduBul = new MeslekKoduBul()
                        {
                            meslekkodu = dtPers.Rows[0]["persmeslekkodu"].ToString()

                        };
                        return meslekKoduBul;
                    }
                }
            }
            /////****************************************************************************
            /////**************************************************************************** 
            public static GorevUnvanBul personelunvanal(int gorevid, NpgsqlConnection cnn)
            {
                if (gorevid == -1)
                {
                    return null;
                }
                else
                {
                    // -1 or a row count other than one gives null; otherwise perssifatid is
                    // converted through its string form, so a NULL column value makes
                    // Convert.ToInt32 throw.
                    var dtPers = MyDBUtils.GetAsTable("select perssifatid from pers_gorevleri where persgorevid= "+ Convert.ToString(gorevid), cnn);
                    if (dtPers.Rows.Count != 1)
                    {
                        return null;
                    }

                    else
                    {
                        GorevUnvanBul gorevUanvanBul = new GorevUnvanBul()
                        {
                            unvan = Convert.ToInt32(dtPers.Rows[0]["perssifatid"].ToString())

                        };
                        return gorevUanvanBul;
                    }
                }
            }
        ///****************************************************************************
        ///**************************************************************************** 
        public static DepartmanBul DepartmanBilgisiAl(int departmanid, NpgsqlConnection cnn)
        {
            // Unlike the lookups keyed on -1, zero and every negative id return null here without
            // querying.
            if (departmanid <=0)
            {
                return null;
            }
            else
            {
                var dtPers = MyDBUtils.GetAsTable("SELECT departmanadi FROM db1.departmanlar where departmanid =  " + Convert.ToString(departmanid), cnn);
                if (dtPers.Rows.Count != 1)
                {
                    return null;
                }

                else
                {
                    DepartmanBul departmanBul = new DepartmanBul()
                    {
                        departmanAdi = dtPers.Rows[0]["departmanadi"].ToString()

                    };
                    return departmanBul;
                }
            }
        }


        /////****************************************************************************
        /////**************************************************************************** 

        public static PersonelBilgi PysSoforKisaBilgiAl(int pysSoforId, NpgsqlConnection cnn)
        {
            // Drivers come from pys_soforler but are returned as PersonelBilgi, with the driver id
            // stored in personelId.
            if (pysSoforId == -1)
            {
                return null;
            }
            else
            {
                var dtPers = MyDBUtils.GetAsTable("SELECT * FROM pys_soforler WHERE pyssoforid = " + Convert.ToString(pysSoforId), cnn);
                if (dtPers.Rows.Count != 1)
                {
                    return null;
                }

                else
                {
                    // Only name, surname and tip are filled; aktif stays 0, so persMetin shows
                    // such a driver with the passive star, and the nullable fields stay null.
                    PersonelBilgi persBilgi = new PersonelBilgi()
                    {
                        personelId = pysSoforId,
                        Adi = MyFunctions.MetinOlarak(dtPers.Rows[0]["adi"]),
                        Soyadi = MyFunctions.MetinOlarak(dtPers.Rows[0]["soyadi"]),
                        tip = MyFunctions.MetinOlarak(dtPers.Rows[0]["tip"])
                    };
                    return persBilgi;
                }
            }
        }
        /////****************************************************************************
        /////**************************************************************************** 
        public static string PersListYetkiKosul(string a)
        {
            // Always returns a single space, ignoring its argument.
            return " ";
            }



        public static int PersonelGirisCikisBildirim(NpgsqlConnection cnn)
        {
            // Both notification calls run in one transaction, entry events before exit events,
            // each tagged with the current user name; any exception rolls back and becomes a 0
            // result instead of propagating.
            try
            {
                GenelStatic.myDBUtils.start_transaction();
                MyDBUtils.execSQL(@"select fn_bl_pers_giris_cikis_toplu_yeni(" + Convert.ToInt32(Bildirimler.olaylar.PersonelGiris) + " , " +
                    MyFunctions.SQLEscapeText(GenelStatic.ayarlar.kullanici, 1) + ")", cnn);
                MyDBUtils.execSQL(@"select fn_bl_pers_giris_cikis_toplu_yeni(" + Convert.ToInt32(Bildirimler.olaylar.PersonelCikis) + " , " +
                    MyFunctions.SQLEscapeText(GenelStatic.ayarlar.kullanici, 1) + ")", cnn);

                // Reaching commit means both calls succeeded, reported as 1.
                GenelStatic.myDBUtils.commit();

                return 1;
            }
            catch (Exception)
            {
                GenelStatic.myDBUtils.rollback();
                return 0;
            }
        }
        //**************************
        //**************************
        public static DataTable PersEvrakKopyala(string swhere, NpgsqlConnection cnn)
        {
            // Lists type-4 documents that belong to an existing personnel row, with a per-person
            // folder name (adi_soyadi_id) and a target file name. swhere is pasted after the type
            // filter, so it must be empty or begin with AND. For person A B with id 7, detail type
            // 'Kimlik Karti', list id 12 and extension pdf, the name is A_B_7_Kimlik_Karti_12.pdf.
            // A NULL in any || part makes the whole name NULL.
            NpgsqlDataAdapter sda2 = new NpgsqlDataAdapter($@"select dl.masterid, p.adi ||'_'|| p.soyadi ||'_'|| p.personelid dizinadi,
                                                                                dl.dosyaadi dosya, 
                                                                                p.adi ||'_'|| p.soyadi ||'_'|| p.personelid ||'_'||replace(dt.adi, ' ', '_') ||'_'|| dl.dokumanlisteid ||'.'|| dosyauzantisi dosyaadi, d.dizin
                                                                                from dokuman_listesi dl 
                                                                                left join dokuman_tipleri d on (d.dokumantipid = dl.dokumantipid)
                                                                                left join dokuman_tipleri_detay dt on (dl.dokumantipleridetayid = dt.dokumantipleridetayid)
                                                                                left join personel p on (p.personelid = dl.masterid)
                                                                                where p.personelid is not null and dl.dokumantipid = 4 {swhere}
                                                                                order by p.adi, p.soyadi", cnn);
            DataSet ds2 = new DataSet();
            sda2.Fill(ds2);
            // The adapter fills a fresh DataSet, so the single select is its first table.
            return ds2.Tables[0];
        }

        public static bool KimlikDogrula(string tcKimlikNo)
        {
            bool ret = false;
            // Only 11-character strings not starting with '0' are examined; everything else is
            // false.
            if (tcKimlikNo.Length == 11 && tcKimlikNo[0] != '0') //TC kimlik nolar 11 karakter uzunluğundadır
            {
                long TCKimlikNosu;
                if (!long.TryParse(tcKimlikNo, out TCKimlikNosu)) // Bize gelen string formatındaki TC nosunu long formatına dönüştürdük
                {
                    return false;
                }
                // ilk9 and kontrol10 both start as the first nine digits; the chain below peels
                // ilk9 from the right, so d1 is the ninth digit and d9 the first.
                long ilk9 = TCKimlikNosu / 100;
                long kontrol10 = TCKimlikNosu / 100;
                long d1 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d2 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d3 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d4 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d5 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d6 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d7 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d8 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                long d9 = ilk9 % 10;
                ilk9 = ilk9 / 10;
                // Check digits are rebuilt from the first nine. For 123456789, d1 to d9 are 9 down
                // to 1, the odd-named digits sum to 25 and the even ones to 20, so d10 = (10 -
                // (25*3+20)%10)%10 = 5; then (20+5)*3+25 = 100 gives d11 = 0.
                long d10 = (10 - (((d1 + d3 + d5 + d7 + d9) * 3 + (d2 + d4 + d6 + d8)) % 10)) % 10;
                long d11 = (10 - (((d2 + d4 + d6 + d8 + d10) * 3 + (d1 + d3 + d5 + d7 + d9)) % 10)) % 10;
                // Valid only when the first nine digits followed by the computed d10 and d11
                // rebuild the whole parsed number.
                ret = ((kontrol10 * 100 + d10 * 10 + d11) == TCKimlikNosu);
            }
            return ret;
        }

        public static int PersTebrikMesaj(NpgsqlConnection cnn)
        {
            // Runs the message database function and reports 1; an exception from execSQL is not
            // caught here and reaches the caller.
            MyDBUtils.execSQL(@"select fn_bl_pers_tebrik_mesaj()", cnn);
            return 1;
        }

        public static bool IbanKont(string iban)
        {

            try
            {
                // Spaces are dropped and letters uppercased before any check; a null iban throws
                // here, and the catch turns that into false.
                iban = iban.ToUpper().Replace(" ", string.Empty);

                // Strings shorter than 26 characters after removing spaces are rejected outright.
                if (iban.Length < 26)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(iban))
                    return false;

                else if (System.Text.RegularExpressions.Regex.IsMatch(iban, @"^[A-Z0-9]"))
                {
                    iban = iban.Replace(" ", string.Empty);
                    // Moves the first four characters to the end before converting to digits.
                    string s2 = iban.Substring(4, iban.Length - 4) + iban.Substring(0, 4);
                    // cA makes 'A' map to 10, 'B' to 11 and so on, while digits stay as written;
                    // any other character makes int.Parse throw, which yields false.
                    int cA = (int)'A' - 10;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (Char c in s2)
                    {
                        int iC;
                        if (Char.IsLetter(c))
                            iC = (int)c - cA;
                        else
                            iC = int.Parse(c.ToString());

                        sb.Append(iC);
                    }

                    string sNum = sb.ToString();
                    // Takes the remainder mod 97 one digit at a time, so the running value stays
                    // below 97*10+9 and cannot overflow however long the digit string is: for
                    // digits 1, 2, 3 it runs 1, 12, 123 % 97 = 26.
                    int r1 = int.Parse(sNum.Substring(0, 1));
                    for (int i = 1; i < sNum.Length; i++)
                    {
                        int r2 = int.Parse(sNum.Substring(i, 1));
                        r1 *= 10;
                        r1 += r2;
                        r1 %= 97;
                    }

                    // The IBAN passes only when the remainder is 1.
                    return r1 == 1;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
    }
