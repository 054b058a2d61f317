/*
 * Asks for confirmation before marking closed operation records as invoiced through
 * fn_isletme_faturalandir, and holds static operation defaults.
 */
using System;
using prj1.utils;
using System.Data;
using System.Windows.Forms;

namespace MeldeVik.utils
{
   public  class OperasyonUtils
    {
       /// <summary>
       /// Returns -1 when the user answers No. Otherwise it returns the count from the database
       /// function, or 0 if the function returns no row, and shows that count to the user. A null
       /// count makes Convert.ToInt32 throw InvalidCastException.
       /// </summary>
       public static int IslatmeleriFaturalandir()
        {
            if (MessageBox.Show("" +
                " 2 günden önce kapatılmış olan işletme kayıtları Faturalanacak !\n" +
                " İşleme devam edilsin mi ? "
                , "İşletme Faturalamayı Onaylayınız"
                , MessageBoxButtons.YesNo
                , MessageBoxIcon.Question) == DialogResult.Yes)
            {
                int sonuc ;
                DataTable res = Genel.GenelStatic.myDBUtils.GetAsTable("select fn_isletme_faturalandir()");
                if (res.Rows.Count == 0)
                {
                    sonuc = 0;
                }
                else
                {
                    sonuc = Convert.ToInt32(res.Rows[0][0]);
                }
                MessageBox.Show(sonuc.ToString() + " adet siparis faturalandı olarak işaretlendi.");
                return sonuc;

            }
            return -1;
        }
       /// <summary>
       /// Process-wide mutable defaults that keep these initial values until other code assigns
       /// them.
       /// </summary>
       public static decimal PERSONEL_YATIS_UCRETI = 0;
       public static int DEF_ISLETME_HESAP_KART_KODU = 0;
       public static string DEF_ISLETME_FATURA_NO = "1";
       public static int DEF_ISLETME_SIRKET = 0;
       public static int? OP_DEF_KIRALIK_ARAC_BOLGE_ID = null;
       public static string OP_PATTERN_KONTEYNER_NO = null;
       public static int OP_EK_HIZMET_ID_GUMRUK_KOMISYONU = 0;
       public static int OP_EK_HIZMET_ID_TEMINAT_UCRETI = 0;
       public static int OP_EK_HIZMET_ID_TEMINAT2_UCRETI = 0;
       public static int OP_EK_HIZMET_ID_DAMGA_VERGISI = 0;
       public static int OP_EK_HIZMET_ID_BEKLEME = 0;
       public static int SP_KILIT_GUN = 0;
       public static string OP_TEMINAT_TABLO_PARA_BIRIMI = "EUR";
        
    }
}
