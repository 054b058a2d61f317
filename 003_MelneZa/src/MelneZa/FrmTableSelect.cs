/*
 * Shows a fixed-size modal dialog that lists table names from a built-in array and reports which
 * one the user picked. The constructor adds a ListBoxItem for each non-blank array entry, pairing
 * the name with its array index, and preselects the first row. OK or Enter copies the selected
 * item's index and name into SelectedTableNo and SelectedTableName and closes with
 * DialogResult.OK. Cancel or Escape closes with DialogResult.Cancel and leaves both properties
 * unset, so callers should check for OK before reading them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelneZa
{
    public class FrmTableSelect : Form
    {
        /// <summary>
        /// Each name's position in this array is the number reported as SelectedTableNo, so
        /// inserting, removing or reordering entries changes the number of every later table. Blank
        /// entries are never shown but still hold a position, and names are reported with any
        /// trailing spaces they carry here.
        /// </summary>
        private string[] _tables = { "MUHASEBE_HESAP_PLANI",
"MUHASEBE_FISLERI",
"SORUMLULUK_MERKEZLERI",
"MUHASEBE_HESAP_BUTCESI",
"STOK_MUHASEBE_GRUPLARI",
"STOK_URETICILERI",
"STOK_REYONLARI",
"STOK_SEKTORLERI",
"CARI_HESAP_GRUPLARI",
"STOK_DEPO_DETAYLARI",
"STOK_ANA_GRUPLARI",
"STOK_ALT_GRUPLARI",
"STOKLAR",
"STOK_CARI_ISKONTO_TANIMLARI",
"BARKOD_TANIMLARI",
"STOK_HAREKETLERI ",
"STOK_FIYAT_DEGISIKLIKLERI",
"URUN_RECETELERI",
"STOK_MARKALARI   ",
"STOK_AMBALAJLARI",
"SIPARISLER ",
"PROFORMA_SIPARISLER  ",
"ATIK_MUHASEBE_GRUPLARI ",
"NAKIT_AKIS_TABLOSU",
"DOKUMA_DESEN_TANIMLARI ",
"COZGU_ATKI_TANIMLARI ",
"OPERASYON_RECETELERI ",
"SAYIM_SONUCLARI    ",
"STOK_KOD_ALTERNATIFLERI   ",
"TEMEL_URUN_RECETELERI",
"CARI_HESAPLAR  ",
"CARI_HESAP_ADRESLERI   ",
"CARI_HESAP_YETKILILERI ",
"ISTASYON_ADALARI     ",
"ISTASYON_SAYAC_HAREKETLERI ",
"STOK_KALITE_KONTROL_TANIMLARI  ",
"URETIM_KOMBINE_HAMMADDE_HAREKETLERI  ",
"URETIM_KOMBINE_URUN_HAREKETLERI ",
"CARI_HESAP_BOLGELERI   ",
"KISA_MESAJ_SABLONLARI  ",
"URETIM_HATALARI ",
"PERSONEL_PRIM_DAGITIM_TANIMLARI ",
"STOK_PRIM_TANIMLARI ",
"SATINALMA_SARTLARI  ",
"SATIS_SARTLARI",
"KONSINYE_HAREKETLERI ",
"ISTASYON_SAYACLARI   ",
"PERSONEL_EGITMENLERI ",
"FAYDALI_OMUR_KODLARI ",
"CARI_HESAP_TASIT_PLAKALARI",
"CARI_HESAP_HAREKETLERI  ",
"BANKALAR   ",
"KASALAR    ",
"ODEME_EMIRLERI   ",
"BUTCELENEN_NAKIT_AKIS",
"DEMIRBASLAR   ",
"SIPARIS_ESLEME ",
"ISEMRI_STOK_TUKETIMLERI ",
"URETIM_MALZEME_PLANLAMA ",
"ISEMIRLERI",
"HIZMET_HESAPLARI  ",
"MASRAF_HESAPLARI ",
"URUNLER    ",
"MAKINALAR  ",
"PERSONEL_NEMA_ORANLARI ",
"EVRAK_ACIKLAMALARI  ",
"DEPARTMANLAR",
"TASARRUF_TESVIK_OZETLERI ",
"PERSONEL_TAHAKKUKLARI",
"PERSONEL_TAHAKKUK_OZETLERI",
"PERSONELLER    ",
"ODEME_PLANLARI",
"CARI_HAREKET_ODEME_VADELERI ",
"CARI_HAREKET_BORC_ALACAK_ESLEME ",
"DEMIRBAS_MALIYIL_TANIMLARI",
"ISTASYON_VARDIYA_CALISANLARI ",
"ISTASYON_VARDIYA_SATISLARI ",
"PERSONEL_GOREV_TANIMLARI   ",
"PERSONEL_MUHASEBE_GRUPLARI",
"ODEME_LISTESI",
"ISTASYON_VARDIYA_TAHSILATLARI ",
"ISKUR_TANIMLARI  ",
"ZIMMET_YERLERI  ",
"DEMIRBAS_GRUPLARI    ",
"STOK_SARF_RECETELERI",
"DEPOLAR_ARASI_SIPARISLER",
"MULTIKOD_TANIMLARI",
"TXT_YAZICI",
"ODEME_EMRI_ACILISLARI",
"RAKIP_STOKLAR",
"RAKIP_STOK_DEPO_DETAYLARI",
"PERSONEL_SSK_TANIMLARI",
"ZIYARET_HAREKETLERI",
"STOK_SERINO_TANIMLARI",
"SON_KULLANICILAR",
"CIHAZ_SORUNLARI",
"BAKIM_HAREKETLERI",
"CIHAZ_HAREKETLERI",
"TESLIM_TURLERI",
"VERILEN_TEKLIFLER",
"STOK_BEDEN_TANIMLARI",
"ISLETME_HESAP_PLANI",
"ISLETME_HAREKETLERI",
"CARI_PERSONEL_TANIMLARI",
"BAKIM_SOZLESMELERI",
"STOK_PAKET_TANIMLARI",
"FIRMALAR",
"FIRMA_SERBEST_HAREKET",
"VERGI_TAHAKKUKLARI",
"FIRMA_MALIYIL_BILGILERI ",
"DEPOLAR",
"SUBELER",
"BEDEN_HAREKETLERI",
"DIIB_TANIMLARI",
"VERGI_DAIRELERI",
"MAKINA_SORUNLARI",
"MAKINA_HAREKETLERI",
"SATINALMA_TALEPLERI",
"ITHALAT_DOSYALARI",
"IS_MERKEZLERI",
"GTIP_TANIMLARI",
"IHRACAT_DOSYALARI",
"DIIB_RECETELERI",
"ULKELER",
"CEKI_LISTESI",
"GUMRUK_TANIMLARI",
"BANKA_TCMB_KODLARI",
"ILLER",
"GUMRUK_AMBALAJ_KODLARI",
"GUMRUK_AMBAR_KODLARI",
"GUMRUK_ANTREPOLARI",
"BUTCE_MASTER",
"BUTCE_DETAY",
"URETIM_OPERASYONLARI",
"URETIM_OPERASYON_DETAYLARI",
"ISMERKEZI_GRUPLARI ",
"TEMEL_ROTALAR",
"URUN_ROTALARI",
"ITHALAT_MUHASEBE_GRUPLARI",
"URETIM_ROTA_PLANLARI",
"URETIM_OPERASYON_HAREKETLERI",
"URETIM_GECIKME_NEDENLERI",
"PROMOSYON_TANIMLARI",
"DAGITIM_ANAHTARLARI",
"IHRACAAT_KREDILERI",
"STOK_KALKON",
"BAKIM_KABUL_HAREKETLERI ",
"OZEL_MAHSUP_TANIMLARI",
"OZEL_MAHSUP_DETAY_TANIMLARI ",
"PROFORMA_FIYAT_DEGISIKLIKLERI",
"PERSONEL_KADRO_TANIMLARI ",
"DAGITIM_KONTROL",
"PARTILOT",
"ILISKILER",
"ETIKETBAS",
"URETIM_TALEPLERI",
"STOK_RENK_TANIMLARI   ",
"STOK_MODEL_TANIMLARI    ",
"STOK_YILSEZON_TANIMLARI ",
"STOK_ANAHAMMADDELERI ",
"YATIRIM_TESVIKLERI ",
"YATIRIM_TESVIK_DETAYLARI ",
"OPERASYON_MALIYET_DETAYLARI",
"STOK_HAREKET_MALIYET_DETAYLARI",
"TAKVIMLER ",
"VARDIYALAR ",
"TAKVIM_VARDIYA_DETAYLARI ",
"ISEMRI_MUHASEBE_GRUPLARI",
"PERSONEL_BOLGELERI ",
"URTPMTRS",
"MUHASEBE_FIS_GRUBU_TANIMLARI",
"ASORTI_TANIMLARI",
"FINANSAL_SOZLESMELER ",
"FINANSAL_SOZLESME_TAKSITLERI",
"MUHASEBE_HESAP_GRUPLARI",
"PROJELER",
"HIZMET_SATIS_SOZLESMELERI",
"HIZMET_ALIS_SOZLESMELERI",
"PERSONEL_CEZA_TANIMLARI",
"PERSONEL_ALINAN_CEZALAR",
"PERSONEL_ODUL_TANIMLARI",
"PERSONEL_ALINAN_ODULLER ",
"PERSONEL_SINAV_TANIMLARI",
"PERSONEL_GIRILEN_SINAVLAR",
"PERSONEL_EGITIM_TANIMLARI ",
"PERSONEL_ALINAN_EGITIMLER ",
"PERSONEL_IS_BASVURULARI ",
"PERSONEL_BASVURU_PUAN_TANIMLARI",
"PERSONEL_BASVURU_PUAN_DEGERLENDIRMELERI",
"PERSONEL_TALEPLERI ",
"MAKINA_GRUPLARI",
"EDI_TCGB_TANIMLARI",
"EDI_TCGB_KALEMLERI",
"EDI_MUAFIYET_TANIMLARI",
"EDI_TCGB_OLCU_BIRIMLERI",
"EDI_TCGB_BELGE_TANIMLARI",
"MAKINA_BAKIM_ISEMIRLERI",
"KREDI_KARTLARI",
"STOK_KATEGORILERI",
"EDI_ALICI_SATICI_ILISKI_TANIMLARI ",
"CARI_HESAP_TEMINATLARI",
"PERSONEL_IZINLERI",
"URETIM_OPERASYON_HATALARI",
"URETIM_OPERASYON_GECIKMELERI",
"MUHTASAR_GRUPLARI",
"KIRA_TANIMLARI",
"YASAL_PARAMETRELER",
"YASAKLI_KAYITLAR",
"CALISMA_TAKVIMI",
"URETIM_OPERASYON_CALISANLARI",
"POS_SOZLESME_TANIMLARI",
"TERAZILER",
"CIRO_PRIMLERI",
"CARI_HESAP_SOZLESMELERI",
"FIRMA_MALIYIL_URETIM_PARAMETRELERI",
"FIRMA_MALIYIL_BEYANNAME_PARAMETRELERI",
"",
"",
"",
"",
"CARI_MUSTAHSIL_TANIMLARI",
"PERSONEL_CALISMA_TANIMLARI",
"PERSONEL_EKKAZANC_TANIMLARI",
"PERSONEL_SOSYALYARDIM_TANIMLARI",
"PERSONEL_AILE_TANIMLARI",
"FIRMA_TEMSILCILERI",
"STOK_SATIS_FIYAT_LISTE_TANIMLARI",
"STOK_SATIS_FIYAT_LISTELERI",
"PERSONEL_IZIN_TALEPLERI",
"PERSONEL_AVANS_TALEPLERI",
"HESAP_MERKEZ_ANAHTAR_TANIMLARI"};

        /// <summary>
        /// Pairs a table name with its array index, so the list box displays the name while the
        /// index travels with the selection.
        /// </summary>
        private class ListBoxItem
        {
            private string _tableName;
            public int TableNo
            {
                get { return _tableNo; }
            }

            public string TableName
            {
                get { return _tableName; }
            }

            private int _tableNo;

            public ListBoxItem(string tableName, int tableNo)
            {
                _tableName = tableName;
                _tableNo = tableNo;
            }

            /// <summary>
            /// The list box calls ToString for each row's text, so this decides what the user sees.
            /// </summary>
            public override string ToString()
            {
                return _tableName;
            }
        }

        /// <summary>
        /// Stays 0 until OK is accepted, and 0 is also the first table's index, so a value of 0
        /// alone does not prove a choice was made.
        /// </summary>
        private int _selectedTableNo;

        public int SelectedTableNo
        {
            get { return _selectedTableNo; }
        }

        private string _selectedTableName;

        public string SelectedTableName
        {
            get { return _selectedTableName; }
        }

        private System.ComponentModel.IContainer components;
        private ListBox listBox1;
        private Button btnOk;
        private Button btnCancel;

        public FrmTableSelect()
        {
            InitializeComponent();

            // Looping by array index keeps each item's number equal to its array position, not its
            // row: the four blank entries are skipped, so the table shown after
            // FIRMA_MALIYIL_BEYANNAME_PARAMETRELERI gets a number five higher than it.
            for (int i = 0; i < _tables.Length; i++)
            {
                // Trim serves only this blank test, and the stored name keeps its padding.
                if (_tables[i].Trim().Length > 0)
                {
                    listBox1.Items.Add(new ListBoxItem(_tables[i], i));
                }
            }

            // Preselecting the first row lets OK work at once without a click, and it relies on
            // the array giving at least one non-blank name, since an empty list box rejects index
            // 0.
            listBox1.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // With no selection the click does nothing and the dialog stays open.
            if (listBox1.SelectedItem != null)
            {
                // Setting DialogResult ends the modal loop after this handler returns, and both
                // outputs are filled before then, so the caller sees them once ShowDialog returns.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                _selectedTableNo = ((ListBoxItem)listBox1.SelectedItem).TableNo;
                _selectedTableName = ((ListBoxItem)listBox1.SelectedItem).TableName;

                this.Close();
            }
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose and when it exists, then
        /// lets the base Form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnCancel's DialogResult together with CancelButton lets Escape or the cancel button
        /// close the dialog without a click handler, and AcceptButton routes Enter to btnOk_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(268, 225);
            this.listBox1.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(205, 243);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&Tamam";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(124, 244);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "İ&ptal";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FrmTableSelect
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 282);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmTableSelect";
            this.Text = "Tablo Seçimi";
            this.ResumeLayout(false);
        }
    }
}
