/*
 * Holds one person's fields as read by the PersUtils lookups, plus helpers that format a display
 * label and split nufusserino into a letter series and a number. yeniKimlikMi decides which split
 * HarfSeri and SeriNo use, and the two return complementary parts of the serial with whitespace
 * removed. The three small classes at the end each carry a single looked-up value.
 */
using System;
using System.Text.RegularExpressions;

namespace MeldeVik.personel
{
    public class PersonelBilgi
    {
        public int personelId;
        public string Adi;
        public string Soyadi;
        public string tip;
        public int? masrafmId;
        public int? bolgeId;
        public int? sirket;
        public string tckimlikno;
        public string nufusserino;
        public string sirketadi;
        public string gorevadi;
        public int? persSifatId;
        public int? departmanId;
        public DateTime? dogumtarihi;
        public string meslekkodu;
        public string meslekadi;
        public string calismagünü;
        public string cinsiyet;
        /// <summary>
        /// Derived from dogumtarihi by YasHesapla, 0 when the date is missing.
        /// </summary>
        public int yas;
        public string egitimdurumu;
        public string ehl_belgeno;
        public string ehl_verildigisehir;
        public string ehl_verildigiilce;
        /// <summary>
        /// 0 marks a passive person in persMetin; PysSoforKisaBilgiAl leaves it at 0.
        /// </summary>
        public int aktif;

        public string persMetin()
        {
            // For id 7 named A B, passive gives 'A B * (7)' and active gives 'A B (7)'.
            if (aktif == 0)
            {
                return Adi + " " + Soyadi + " * (" + personelId + ")"; // eğer personel pasifse yıldız ile göster.
            }

            else
            {
                return Adi + " " + Soyadi + " (" + personelId + ")";
            }
        }

        public bool yeniKimlikMi()
        {
            // nufusserino must not be null here, because Regex.Replace rejects null; HarfSeri and
            // SeriNo check for null before calling.
            string kimlikNo = Regex.Replace(nufusserino, @"\s+", "");
            // Counts ASCII letters and answers true only with two or more, so a single letter
            // still uses the fixed three-character split.
            int count = Regex.Matches(kimlikNo, @"[a-zA-Z]").Count;

            return count > 1;
            // TC kimlik harfli ise harfli seri true, harfsiz ise (diğer durumlar) false.
        }

        public string HarfSeri()
        {
            if (string.IsNullOrEmpty(nufusserino) || nufusserino.Length < 8)
            {
                return null;
            }

            string kimlikNo = Regex.Replace(nufusserino, @"\s+", "");

            if (yeniKimlikMi()) // eğer kimlik harfli ise ve son 7 hane hariç harf var ise  -- birbinin alternatifi 
            {
                int ilkSayiIndex = -1;
                // Walks back from the end to the last non-digit; index 0 is never tested, so a
                // serial whose only non-digits sit first gives null. For AB1234567 it stops at
                // index 1, returning AB here and 1234567 from SeriNo.
                for (int i = kimlikNo.Length - 1; i > 0; i--)
                {
                    if (!"0123456789".Contains(Convert.ToString(kimlikNo[i])))
                    {
                        ilkSayiIndex = i;
                        break;
                    }
                }

                if (ilkSayiIndex == -1)
                {
                    return null;
                }

                return kimlikNo.Substring(0, ilkSayiIndex + 1);
            }
            else
            {
                // Without two letters, the series is the first three characters.
                return kimlikNo.Substring(0, 3);
            }
        }

        public string SeriNo()
        {
            if (string.IsNullOrEmpty(nufusserino) || nufusserino.Length < 8)
            {
                return null;
            }

            string kimlikNo = Regex.Replace(nufusserino, @"\s+", "");

            if (yeniKimlikMi()) // eğer kimlik harfli ise ve son 7 hane hariç harf var ise  -- birbinin alternatifi 
            {
                int ilkSayiIndex = -1;
                for (int i = kimlikNo.Length - 1; i > 0; i--)
                {
                    if (!"0123456789".Contains(Convert.ToString(kimlikNo[i])))
                    {
                        ilkSayiIndex = i;
                        break;
                    }
                }

                if (ilkSayiIndex == -1)
                {
                    return null;
                }

                // Uses the same split point as HarfSeri, so the two parts join back into the
                // stripped serial.
                return kimlikNo.Substring(ilkSayiIndex + 1);
            }
            else
            {
                return kimlikNo.Substring(3);
            }
        }
    }

    public class GorevUnvanBul
    {
        public int unvan;
    }

    public class MeslekKoduBul
    {
        public string meslekkodu;
    }

    public class DepartmanBul
    {
        public string departmanAdi;
    }
}
