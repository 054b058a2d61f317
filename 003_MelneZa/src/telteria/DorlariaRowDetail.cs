using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;
using Npgsql;


namespace telteria
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DorlariaRowDetail         //Voucher satırlarının bilgisi için gerekli.
    {

        private string sth_RECnoField;

        private string sth_RECid_DBCnoField;

        private string sth_RECid_RECnoField;

        private string sth_SpecRECnoField;

        private string sth_iptalField;

        private string sth_fileidField;

        private string sth_hiddenField;

        private string sth_kilitliField;

        private string sth_degistiField;

        private string sth_checksumField;

        private string sth_create_userField;

        private string sth_create_dateField;

        private string sth_lastup_userField;

        private string sth_lastup_dateField;

        private string sth_special1Field;

        private string sth_special2Field;

        private string sth_special3Field;

        private string sth_firmanoField;

        private string sth_subenoField;

        private string sth_tarihField;

        private string sth_tipField;

        private string sth_cinsField;

        private string sth_normal_iadeField;

        private string sth_evraktipField;

        private string sth_evrakno_seriField;

        private string sth_evrakno_siraField;

        private int sth_satirnoField;

        private string sth_belge_noField;

        private string sth_belge_tarihField;

        private string sth_stok_kodField;

        private string sth_isk_mas1Field;

        private string sth_isk_mas2Field;

        private string sth_isk_mas3Field;

        private string sth_isk_mas4Field;

        private string sth_isk_mas5Field;

        private string sth_isk_mas6Field;

        private string sth_isk_mas7Field;

        private string sth_isk_mas8Field;

        private string sth_isk_mas9Field;

        private string sth_isk_mas10Field;
        
        private string sth_sat_iskmas1Field;
        
        private string sth_sat_iskmas2Field;

        private string sth_sat_iskmas3Field;

        private string sth_sat_iskmas4Field;

        private string sth_sat_iskmas5Field;

        private string sth_sat_iskmas6Field;

        private string sth_sat_iskmas7Field;

        private string sth_sat_iskmas8Field;

        private string sth_sat_iskmas9Field;

        private string sth_sat_iskmas10Field;

        private string sth_pos_satisField;

        private string sth_promosyon_flField;

        private string sth_cari_cinsiField;

        private string sth_cari_koduField;

        private string sth_cari_grup_noField;

        private string sth_isemri_gider_koduField;

        private string sth_plasiyer_koduField;

        private string sth_har_doviz_cinsiField;

        private decimal sth_har_doviz_kuruField;

        private decimal sth_alt_doviz_kuruField;

        private string sth_stok_doviz_cinsiField;

        private string sth_stok_doviz_kuruField;

        private decimal sth_miktarField;

        private decimal sth_miktar2Field;

        private string sth_birim_pntrField;

        private decimal sth_tutarField;

        private string sth_iskonto1Field;

        private string sth_iskonto2Field;

        private string sth_iskonto3Field;

        private string sth_iskonto4Field;

        private string sth_iskonto5Field;

        private string sth_iskonto6Field;

        private string sth_masraf1Field;

        private string sth_masraf2Field;

        private string sth_masraf3Field;

        private string sth_masraf4Field;

        private string sth_vergi_pntrField;

        private decimal sth_vergiField;

        private string sth_masraf_vergi_pntrField;

        private string sth_masraf_vergiField;

        private string sth_netagirlikField;

        private string sth_odeme_opField;

        private string sth_aciklamaField;

        private string sth_sip_recid_dbcnoField;

        private string sth_sip_recid_recnoField;

        private string sth_fat_recid_dbcnoField;

        private string sth_fat_recid_recnoField;

        private string sth_giris_depo_noField;

        private string sth_cikis_depo_noField;

        private string sth_malkbl_sevk_tarihiField;

        private string sth_cari_srm_merkeziField;

        private string sth_stok_srm_merkeziField;

        private string sth_fis_tarihiField;

        private string sth_fis_siranoField;

        private string sth_vergisiz_flField;

        private decimal sth_maliyet_anaField;

        private decimal sth_maliyet_alternatifField;

        private decimal sth_maliyet_orjinalField;

        private string sth_adres_noField;

        private string sth_parti_koduField;

        private string sth_lot_noField;

        private string sth_kons_recid_dbcnoField;

        private string sth_kons_recid_recnoField;

        private string sth_proje_koduField;

        private string sth_exim_koduField;

        private string sth_otv_pntrField;

        private string sth_otv_vergiField;

        private string sth_brutagirlikField;

        private string sth_disticaret_turuField;

        private string sth_otvtutariField;

        private string sth_otvvergisiz_flField;

        private string sth_oiv_pntrField;

        private string sth_oiv_vergiField;

        private string sth_oivvergisiz_flField;

        private string sth_fiyat_liste_noField;

        private string sth_oivtutariField;

        private int sth_Tevkifat_turuField;

        private string sth_nakliyedeposuField;

        private string sth_nakliyedurumuField;

        private string sth_yetkili_recid_dbcnoField;

        private string sth_yetkili_recid_recnoField;

        private string sth_taxfree_flField;

        private string sth_ilave_edilecek_kdvField;


        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_RECno
        {
            get
            {
                return this.sth_RECnoField;
            }
            set
            {
                this.sth_RECnoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_RECid_DBCno
        {
            get
            {
                return this.sth_RECid_DBCnoField;
            }
            set
            {
                this.sth_RECid_DBCnoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_RECid_RECno
        {
            get
            {
                return this.sth_RECid_RECnoField;
            }
            set
            {
                this.sth_RECid_RECnoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_SpecRECno
        {
            get
            {
                return this.sth_SpecRECnoField;
            }
            set
            {
                this.sth_SpecRECnoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iptal
        {
            get
            {
                return this.sth_iptalField;
            }
            set
            {
                this.sth_iptalField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fileid
        {
            get
            {
                return this.sth_fileidField;
            }
            set
            {
                this.sth_fileidField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_hidden
        {
            get
            {
                return this.sth_hiddenField;
            }
            set
            {
                this.sth_hiddenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_kilitli
        {
            get
            {
                return this.sth_kilitliField;
            }
            set
            {
                this.sth_kilitliField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_degisti
        {
            get
            {
                return this.sth_degistiField;
            }
            set
            {
                this.sth_degistiField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_checksum
        {
            get
            {
                return this.sth_checksumField;
            }
            set
            {
                this.sth_checksumField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_create_user
        {
            get
            {
                return this.sth_create_userField;
            }
            set
            {
                this.sth_create_userField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_create_date
        {
            get
            {
                return this.sth_create_dateField;
            }
            set
            {
                this.sth_create_dateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_lastup_user
        {
            get
            {
                return this.sth_lastup_userField;
            }
            set
            {
                this.sth_lastup_userField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_lastup_date
        {
            get
            {
                return this.sth_lastup_dateField;
            }
            set
            {
                this.sth_lastup_dateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_special1
        {
            get
            {
                return this.sth_special1Field;
            }
            set
            {
                this.sth_special1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_special2
        {
            get
            {
                return this.sth_special2Field;
            }
            set
            {
                this.sth_special2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_special3
        {
            get
            {
                return this.sth_special3Field;
            }
            set
            {
                this.sth_special3Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_firmano
        {
            get
            {
                return this.sth_firmanoField;
            }
            set
            {
                this.sth_firmanoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_subeno
        {
            get
            {
                return this.sth_subenoField;
            }
            set
            {
                this.sth_subenoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_tarih { get { return this.sth_tarihField; } set { this.sth_tarihField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_tip { get { return this.sth_tipField; } set { this.sth_tipField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cins { get { return this.sth_cinsField; } set { this.sth_cinsField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_normal_iade { get { return this.sth_normal_iadeField; } set { this.sth_normal_iadeField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_evraktip { get { return this.sth_evraktipField; } set { this.sth_evraktipField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_evrakno_seri { get { return this.sth_evrakno_seriField; } set { this.sth_evrakno_seriField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_evrakno_sira { get { return this.sth_evrakno_siraField; } set { this.sth_evrakno_siraField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int sth_satirno { get { return this.sth_satirnoField; } set { this.sth_satirnoField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_belge_no { get { return this.sth_belge_noField; } set { this.sth_belge_noField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_belge_tarih { get { return this.sth_belge_tarihField; } set { this.sth_belge_tarihField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_stok_kod { get { return this.sth_stok_kodField; } set { this.sth_stok_kodField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas1 { get { return this.sth_isk_mas1Field; } set { this.sth_isk_mas1Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas2 { get { return this.sth_isk_mas2Field; } set { this.sth_isk_mas2Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas3 { get { return this.sth_isk_mas3Field; } set { this.sth_isk_mas3Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas4 { get { return this.sth_isk_mas4Field; } set { this.sth_isk_mas4Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas5 { get { return this.sth_isk_mas5Field; } set { this.sth_isk_mas5Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas6 { get { return this.sth_isk_mas6Field; } set { this.sth_isk_mas6Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas7 { get { return this.sth_isk_mas7Field; } set { this.sth_isk_mas7Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas8 { get { return this.sth_isk_mas8Field; } set { this.sth_isk_mas8Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas9 { get { return this.sth_isk_mas9Field; } set { this.sth_isk_mas9Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isk_mas10 { get { return this.sth_isk_mas10Field; } set { this.sth_isk_mas10Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas1 { get { return this.sth_sat_iskmas1Field; } set { this.sth_sat_iskmas1Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas2 { get { return this.sth_sat_iskmas2Field; } set { this.sth_sat_iskmas2Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas3 { get { return this.sth_sat_iskmas3Field; } set { this.sth_sat_iskmas3Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas4 { get { return this.sth_sat_iskmas4Field; } set { this.sth_sat_iskmas4Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas5 { get { return this.sth_sat_iskmas5Field; } set { this.sth_sat_iskmas5Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas6 { get { return this.sth_sat_iskmas6Field; } set { this.sth_sat_iskmas6Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas7 { get { return this.sth_sat_iskmas7Field; } set { this.sth_sat_iskmas7Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas8 { get { return this.sth_sat_iskmas8Field; } set { this.sth_sat_iskmas8Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas9 { get { return this.sth_sat_iskmas9Field; } set { this.sth_sat_iskmas9Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sat_iskmas10 { get { return this.sth_sat_iskmas10Field; } set { this.sth_sat_iskmas10Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_pos_satis { get { return this.sth_pos_satisField; } set { this.sth_pos_satisField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_promosyon_fl  { get { return this.sth_promosyon_flField; }set { this.sth_promosyon_flField = value; }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cari_cinsi    { get { return this.sth_cari_cinsiField; }set { this.sth_cari_cinsiField = value;  }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cari_kodu { get { return this.sth_cari_koduField; }set { this.sth_cari_koduField = value;  }        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cari_grup_no { get { return this.sth_cari_grup_noField; }set { this.sth_cari_grup_noField = value;  }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_isemri_gider_kodu { get { return this.sth_isemri_gider_koduField; }set { this.sth_isemri_gider_koduField = value; }       }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_plasiyer_kodu    { get { return this.sth_plasiyer_koduField; }set { this.sth_plasiyer_koduField = value; }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_har_doviz_cinsi  { get { return this.sth_har_doviz_cinsiField; }set { this.sth_har_doviz_cinsiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_har_doviz_kuru  { get { return this.sth_har_doviz_kuruField; }set { this.sth_har_doviz_kuruField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_alt_doviz_kuru  { get { return this.sth_alt_doviz_kuruField; }set { this.sth_alt_doviz_kuruField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_stok_doviz_cinsi { get { return this.sth_stok_doviz_cinsiField; }set { this.sth_stok_doviz_cinsiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_stok_doviz_kuru  { get { return this.sth_stok_doviz_kuruField; }set { this.sth_stok_doviz_kuruField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_miktar { get { return this.sth_miktarField; }set { this.sth_miktarField = value;  }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_miktar2 { get { return this.sth_miktar2Field; }set { this.sth_miktar2Field = value;  }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_birim_pntr { get { return this.sth_birim_pntrField; }set { this.sth_birim_pntrField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_tutar { get { return this.sth_tutarField; }set { this.sth_tutarField = value; }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto1 { get { return this.sth_iskonto1Field; }set { this.sth_iskonto1Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto2 { get { return this.sth_iskonto2Field; }set { this.sth_iskonto2Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto3 { get { return this.sth_iskonto3Field; }set { this.sth_iskonto3Field = value; }    }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto4 { get { return this.sth_iskonto4Field; }set { this.sth_iskonto4Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto5 { get { return this.sth_iskonto5Field; }set { this.sth_iskonto5Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_iskonto6 { get { return this.sth_iskonto6Field; }set { this.sth_iskonto6Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf1 { get { return this.sth_masraf1Field; }set { this.sth_masraf1Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf2 { get { return this.sth_masraf2Field; }set { this.sth_masraf2Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf3 { get { return this.sth_masraf3Field; }set { this.sth_masraf3Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf4 { get { return this.sth_masraf4Field; }set { this.sth_masraf4Field = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_vergi_pntr { get { return this.sth_vergi_pntrField; }set { this.sth_vergi_pntrField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_vergi { get { return this.sth_vergiField; }set { this.sth_vergiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf_vergi_pntr { get { return this.sth_masraf_vergi_pntrField; }set { this.sth_masraf_vergi_pntrField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_masraf_vergi { get { return this.sth_masraf_vergiField; }set { this.sth_masraf_vergiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_netagirlik { get { return this.sth_netagirlikField; }set { this.sth_netagirlikField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_odeme_op { get { return this.sth_odeme_opField; }set { this.sth_odeme_opField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_aciklama { get { return this.sth_aciklamaField; }set { this.sth_aciklamaField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sip_recid_dbcno { get { return this.sth_sip_recid_dbcnoField; }set { this.sth_sip_recid_dbcnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_sip_recid_recno { get { return this.sth_sip_recid_recnoField; }set { this.sth_sip_recid_recnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fat_recid_dbcno { get { return this.sth_fat_recid_dbcnoField; }set { this.sth_fat_recid_dbcnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fat_recid_recno { get { return this.sth_fat_recid_recnoField; }set { this.sth_fat_recid_recnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_giris_depo_no { get { return this.sth_giris_depo_noField; }set { this.sth_giris_depo_noField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cikis_depo_no { get { return this.sth_cikis_depo_noField; }set { this.sth_cikis_depo_noField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_malkbl_sevk_tarihi  { get { return this.sth_malkbl_sevk_tarihiField; }set { this.sth_malkbl_sevk_tarihiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_cari_srm_merkezi { get { return this.sth_cari_srm_merkeziField; }set { this.sth_cari_srm_merkeziField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_stok_srm_merkezi { get { return this.sth_stok_srm_merkeziField; }set { this.sth_stok_srm_merkeziField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fis_tarihi  { get { return this.sth_fis_tarihiField; }set { this.sth_fis_tarihiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fis_sirano { get { return this.sth_fis_siranoField; }set { this.sth_fis_siranoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_vergisiz_fl { get { return this.sth_vergisiz_flField; }set { this.sth_vergisiz_flField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_maliyet_ana { get { return this.sth_maliyet_anaField; }set { this.sth_maliyet_anaField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_maliyet_alternatif { get { return this.sth_maliyet_alternatifField; }set { this.sth_maliyet_alternatifField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal sth_maliyet_orjinal { get { return this.sth_maliyet_orjinalField; }set { this.sth_maliyet_orjinalField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_adres_no { get { return this.sth_adres_noField; }set { this.sth_adres_noField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_parti_kodu { get { return this.sth_parti_koduField; }set { this.sth_parti_koduField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_lot_no { get { return this.sth_lot_noField; }set { this.sth_lot_noField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_kons_recid_dbcno { get { return this.sth_kons_recid_dbcnoField; }set { this.sth_kons_recid_dbcnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_kons_recid_recno { get { return this.sth_kons_recid_recnoField; }set { this.sth_kons_recid_recnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_proje_kodu { get { return this.sth_proje_koduField; }set { this.sth_proje_koduField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_exim_kodu { get { return this.sth_exim_koduField; }set { this.sth_exim_koduField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_otv_pntr { get { return this.sth_otv_pntrField; }set { this.sth_otv_pntrField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_otv_vergi { get { return this.sth_otv_vergiField; }set { this.sth_otv_vergiField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_brutagirlik { get { return this.sth_brutagirlikField; }set { this.sth_brutagirlikField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_disticaret_turu { get { return this.sth_disticaret_turuField; }set { this.sth_disticaret_turuField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_otvtutari { get { return this.sth_otvtutariField; }set { this.sth_otvtutariField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_otvvergisiz_fl { get { return this.sth_otvvergisiz_flField; }set { this.sth_otvvergisiz_flField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_oiv_pntr { get { return this.sth_oiv_pntrField; }set { this.sth_oiv_pntrField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_oiv_vergi { get { return this.sth_oiv_vergiField; }set { this.sth_oiv_vergiField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_oivvergisiz_fl { get { return this.sth_oivvergisiz_flField; }set { this.sth_oivvergisiz_flField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_fiyat_liste_no { get { return this.sth_fiyat_liste_noField; }set { this.sth_fiyat_liste_noField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_oivtutari { get { return this.sth_oivtutariField; }set { this.sth_oivtutariField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int sth_Tevkifat_turu { get { return this.sth_Tevkifat_turuField; }set { this.sth_Tevkifat_turuField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_nakliyedeposu { get { return this.sth_nakliyedeposuField; }set { this.sth_nakliyedeposuField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_nakliyedurumu { get { return this.sth_nakliyedurumuField; }set { this.sth_nakliyedurumuField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_yetkili_recid_dbcno { get { return this.sth_yetkili_recid_dbcnoField; }set { this.sth_yetkili_recid_dbcnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_yetkili_recid_recno { get { return this.sth_yetkili_recid_recnoField; }set { this.sth_yetkili_recid_recnoField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_taxfree_fl { get { return this.sth_taxfree_flField; }set { this.sth_taxfree_flField = value;  }   }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sth_ilave_edilecek_kdv { get { return this.sth_ilave_edilecek_kdvField; }set { this.sth_ilave_edilecek_kdvField = value;  }   }
    }
}
