/*
 * Models a current-account movement (cari hareket) that is read from one voucher row and written
 * as one cari_har row per account line. The constructor calls BelgeBilgiYukle, which fixes the
 * document type, the operation (add, change or delete) from the row state, and header values. It
 * then creates debit and credit lines through HesapEkle. Kaydet validates these values, loads the
 * stored cari_har rows for the voucher, and pairs them with lines by account. It deletes rows that
 * have no line, adds rows for new lines, has each line copy its values in with SatirYukle, and
 * saves through the adapter. Sil deletes the rows directly by voucher id for a fixed set of
 * document types.
 */
using System;
using System.Collections.Generic;
using prj1.utils;
using System.Data;
using Npgsql;
using prj1;
using MeldeVik.utils;

namespace MeldeVik.muhasebe
{
    public class CariHareket
    {
        /// <summary>
        /// Gives access to the database helpers and the period schema name. HesapEkle(int), Sil and
        /// Kaydet all depend on it being set.
        /// </summary>
        private Genel genel;
        private int hareketId;
        private KayitIslemTipleri kayitIslemTipi;
        private string belgeSeri;
        private string belgeNo;
        private DateTime tarih;
        private decimal tlTutar;
        private decimal pb2Tutar;
        private string acUserKodu;
        private DateTime? acZaman;
        private string degUserKodu;
        private DateTime? degZaman;
        private string aciklama;
        private int? stStokHarBaslikId;
        private int? cariHarFisId;
        private string donem;
        private int? evrakNo;
        private int? ptTrfOgrenciId;
        private bool sifirTutarKabulEt = false;

        /// <summary>
        /// Cutoff before which the debit/credit completeness check is switched off.
        /// </summary>
        private DateTime ciftYonluKontrolBaslTarihi = new DateTime(2015, 10, 1);
        private bool ciftYonluKontrol = true;
        /// <summary>
        /// Read only by Kaydet. It is false for any Tarih before the cutoff, including the default
        /// DateTime.MinValue before Tarih is set; otherwise it returns the stored flag, which
        /// defaults to true.
        /// </summary>
        public bool CiftYonluKontrol
        {
            get
            {
                if (this.Tarih < ciftYonluKontrolBaslTarihi)
                { return false; }
                else
                { return ciftYonluKontrol; }
            }
            set { ciftYonluKontrol = value; }
        }

        public int HareketId
        {
            get { return hareketId; }
            set { hareketId = value; }
        }

        public string BelgeSeri
        {
            get { return belgeSeri; }
            set { belgeSeri = value; }
        }

        public string BelgeNo
        {
            get { return belgeNo; }
            set { belgeNo = value; }
        }

        public DateTime Tarih
        {
            get { return tarih; }
            set { tarih = value; }
        }

        public decimal TlTutar
        {
            get { return tlTutar; }
            set { tlTutar = value; }
        }

        public decimal Pb2Tutar
        {
            get { return pb2Tutar; }
            set { pb2Tutar = value; }
        }

        /// <summary>
        /// -1 until BelgeBilgiYukle reads islemid from the voucher row. SatirYukle writes it into
        /// every line row.
        /// </summary>
        private int islemId = -1;

        public int IslemId
        {
            get { return islemId; }
            set { islemId = value; }
        }

        public string AcUserKodu
        {
            get { return acUserKodu; }
            set { acUserKodu = value; }
        }

        public DateTime? AcZaman
        {
            get { return acZaman; }
            set { acZaman = value; }
        }

        public string DegUserKodu
        {
            get { return degUserKodu; }
            set { degUserKodu = value; }
        }

        public DateTime? DegZaman
        {
            get { return degZaman; }
            set { degZaman = value; }
        }

        public string Aciklama
        {
            get { return aciklama; }
            set { aciklama = value; }
        }

        public int? StStokHarBaslikId
        {
            get { return stStokHarBaslikId; }
            set { stStokHarBaslikId = value; }
        }

        public int? CariHarFisId
        {
            get { return cariHarFisId; }
            set { cariHarFisId = value; }
        }

        public string Donem
        {
            get { return donem; }
            set { donem = value; }
        }

        public int? EvrakNo
        {
            get { return evrakNo; }
            set { evrakNo = value; }
        }

        public int? PtTrfOgrenciId
        {
            get { return ptTrfOgrenciId; }
            set { ptTrfOgrenciId = value; }
        }

        /// <summary>
        /// Header status. BelgeBilgiYukle overwrites it and copies it onto each line.
        /// </summary>
        private Sabitler.Muhasebe.CariHareketDurumKodlari durumId = Sabitler.Muhasebe.CariHareketDurumKodlari.onay;

        public Sabitler.Muhasebe.CariHareketDurumKodlari DurumId
        {
            get { return durumId; }
            set { durumId = value; }
        }

        /// <summary>
        /// When true, Kaydet accepts a TlTutar of zero or less.
        /// </summary>
        public bool SifirTutarKabulEt {
            get { return sifirTutarKabulEt; }
            set { sifirTutarKabulEt = value; }
        }


        /// <summary>
        /// Set by BelgeBilgiYukle from the voucher row state. Kaydet uses Sil to delete every
        /// stored row and skips adding and loading lines.
        /// </summary>
        public enum KayitIslemTipleri
        {
            Belirsiz = 0,
            EKle = 1,
            Degistir = 2,
            Sil = 3
        }

        /// <summary>
        /// One debit or credit line of the movement. During Kaydet it is bound to a row of the
        /// cari_har table, and SatirYukle copies its values and the parent's values into that row.
        /// </summary>
        public class CariHareketHesap
        {
            private CariHareket cariHareket;
            /// <summary>
            /// Only filled for new rows, with the sequence value given as harid. Lines matched to
            /// stored rows keep null here.
            /// </summary>
            private int? cariHarId;
            private KayitIslemTipleri kayitIslemTipi;
            private DataRow row;
            private Hesap hesap;
            private BorcAlacak borcAlacak;
            private decimal borc;
            private decimal alacak;
            private decimal dovizKuru;
            private string paraBirimi;
            private Sabitler.Muhasebe.CariHareketDurumKodlari durumId = Sabitler.Muhasebe.CariHareketDurumKodlari.onay;
            private int sirket;

            public CariHareket CariHareket
            {
                get { return cariHareket; }
                set { cariHareket = value; }
            }

            public int? CariHarId
            {
                get { return cariHarId; }
                set { cariHarId = value; }
            }

            public Sabitler.Muhasebe.CariHareketDurumKodlari DurumId
            {
                get { return durumId; }
                set { durumId = value; }
            }

            public KayitIslemTipleri KayitIslemTipi
            {
                get { return kayitIslemTipi; }
                set { kayitIslemTipi = value; }
            }

            public DataRow Row
            {
                get { return row; }
                set { row = value; }
            }

            public Hesap Hesap
            {
                get { return hesap; }
                set { hesap = value; }
            }

            public BorcAlacak BorcAlacak
            {
                get { return borcAlacak; }
                set { borcAlacak = value; }
            }

            public decimal Borc
            {
                get { return borc; }
                set { borc = value; }
            }

            public decimal Alacak
            {
                get { return alacak; }
                set { alacak = value; }
            }

            public decimal DovizKuru
            {
                get { return dovizKuru; }
                set { dovizKuru = value; }
            }

            public string ParaBirimi
            {
                get { return paraBirimi; }
                set { paraBirimi = value; }
            }

            public int Sirket
            {
                get { return sirket; }
                set { sirket = value; }
            }

            /// <summary>
            /// Stored as the hartipi column: 2 for a debit line and 1 for anything else, including
            /// a line whose BorcAlacak was never set (0).
            /// </summary>
            public int HarTipi
            {
                get
                {
                    if (this.borcAlacak == BorcAlacak.borc)
                    {
                        return 2;
                    }
                    else { return 1; };
                }
            }

            /// <summary>
            /// Copies the line and its parent into Row. Preconditions: Row, Hesap, CariHareket and
            /// its BelgeTipi must be non-null. Most columns are written only when the stored value
            /// differs from the in-memory one, so unchanged values are not written again. The audit
            /// columns are set at the end, based on the resulting row state.
            /// </summary>
            internal void SatirYukle()
            {
                string s;
                int? i;

                s = "hesapid";
                this.Row[s] = this.Hesap.HesapId;

                s = "cariharfisid";
                // Nullable ids: a DBNull cell reads as null, so a null property matches DBNull and
                // the cell is not rewritten.
                i = this.Row[s] == System.DBNull.Value ? default(int?) : System.Convert.ToInt32(Row[s]);
                if (i != this.CariHareket.CariHarFisId)
                    this.Row[s] = this.CariHareket.CariHarFisId;

                s = "ststokharbaslikid";
                i = this.Row[s] == System.DBNull.Value ? default(int?) : System.Convert.ToInt32(this.Row[s]);
                if (i != this.CariHareket.StStokHarBaslikId)
                    this.Row[s] = this.CariHareket.StStokHarBaslikId;

                s = "pttrfogrenciid";
                i = this.Row[s] == System.DBNull.Value ? default(int?) : System.Convert.ToInt32(this.Row[s]);
                if (i != this.CariHareket.PtTrfOgrenciId)
                    this.Row[s] = this.CariHareket.PtTrfOgrenciId;

                s = "borc";
                // A DBNull cell always counts as different, so a new row gets every value set.
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDecimal(this.Row[s]) != this.Borc)
                { this.Row[s] = this.Borc; }

                s = "alacak";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDecimal(this.Row[s]) != this.Alacak)
                { this.Row[s] = this.Alacak; }

                s = "hartipi";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToInt32(this.Row[s]) != this.HarTipi)
                { this.Row[s] = this.HarTipi; }

                s = "parabirimi";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToString(this.Row[s]) != this.ParaBirimi)
                { this.Row[s] = this.ParaBirimi; }

                s = "tltutar";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDecimal(this.Row[s]) != this.CariHareket.TlTutar)
                { this.Row[s] = this.CariHareket.TlTutar; }

                s = "tltutar";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDecimal(this.Row[s]) != this.CariHareket.TlTutar)
                { this.Row[s] = this.CariHareket.TlTutar; }

                s = "islemid";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToInt32(this.Row[s]) != this.CariHareket.IslemId)
                { this.Row[s] = this.CariHareket.IslemId; }


                s = "belgetipid";
                // The document type comes from the parent's BelgeTipi object, set in
                // BelgeBilgiYukle.
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToInt32(this.Row[s]) != this.CariHareket.BelgeTipi.belgeTipId)
                { this.Row[s] = this.CariHareket.BelgeTipi.belgeTipId; }

                s = "belgeseri";
                // Text columns compare DBNull as null, so a null BelgeSeri leaves a DBNull cell
                // alone. An empty string would still replace it.
                if ((this.Row[s] == System.DBNull.Value ? null : System.Convert.ToString(this.Row[s])) != this.CariHareket.BelgeSeri)
                { this.Row[s] = this.CariHareket.BelgeSeri; }

                s = "belgeno";
                if ((this.Row[s] == System.DBNull.Value ? null : System.Convert.ToString(this.Row[s])) != this.CariHareket.BelgeNo)
                { this.Row[s] = this.CariHareket.BelgeNo; }

                s = "dovizkuru";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDecimal(this.Row[s]) != this.DovizKuru)
                { this.Row[s] = this.DovizKuru; }

                s = "aciklama";
                if ((this.Row[s] == System.DBNull.Value ? null : System.Convert.ToString(Row[s])) != this.CariHareket.Aciklama)
                { this.Row[s] = this.CariHareket.Aciklama; }


                s = "tarih";
                // The movement date is copied from the header, so every line of one movement
                // carries the same date.
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToDateTime(this.Row[s]) != this.CariHareket.Tarih)
                { this.Row[s] = this.CariHareket.Tarih; }

                s = "donem";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToString(this.Row[s]) != this.CariHareket.Donem)
                { this.Row[s] = this.CariHareket.Donem; }

                s = "sirket";
                if (this.Row[s] == System.DBNull.Value || System.Convert.ToInt32(this.Row[s]) != this.Sirket)
                { this.Row[s] = this.Sirket; }


                s = "evrakno";
                i = this.Row[s] == System.DBNull.Value ? default(int?) : System.Convert.ToInt32(this.Row[s]);
                if (i != this.CariHareket.EvrakNo)
                    this.Row[s] = this.CariHareket.EvrakNo;

                // Stores "B" for debit and "A" for credit. A line with no BorcAlacak set leaves
                // the column untouched.
                s = "borcalacak";
                if (this.BorcAlacak == MeldeVik.muhasebe.CariHareket.BorcAlacak.borc && System.Convert.ToString(this.Row[s]) != "B")
                { this.Row[s] = "B"; }
                else if (this.BorcAlacak == MeldeVik.muhasebe.CariHareket.BorcAlacak.alacak && System.Convert.ToString(this.Row[s]) != "A")
                { this.Row[s] = "A"; }


                s = "durumid";
                // The cell is compared with the header status but written from the line's status.
                // BelgeBilgiYukle sets both equal, so in that path they agree.
                if (MyFunctions.TamSayiOlarak(this.Row[s],-1) != (int)this.CariHareket.DurumId)
                { this.Row[s] = (int)this.DurumId; }

                // A new row gets its creator and creation time. A changed row gets its changer and
                // change time, from the logged-in user and the database clock.
                if (this.Row.RowState == DataRowState.Added)
                {
                    this.Row["acuserkodu"] = GuvenlikUtil.LoggedUser;
                    this.Row["aczaman"] = MyDBUtils.GetDbDateTime();
                }

                if (this.Row.RowState == DataRowState.Modified)
                {
                    this.Row["deguserkodu"] = GuvenlikUtil.LoggedUser;
                    this.Row["degzaman"] = MyDBUtils.GetDbDateTime();
                }


            }

        }

        /// <summary>
        /// The numeric values match the int that HesapEkle takes: 1 for debit, 2 for credit.
        /// </summary>
        public enum BorcAlacak
        {
            borc = 1, alacak = 2
        }

        /// <summary>
        /// Loads the voucher row right away. genel must be non-null because adding lines by id uses
        /// its connection.
        /// </summary>
        public CariHareket(Genel genel, Sabitler.BelgeTipleri belgeTipi, DataRow cariFisRow)
        {
            this.genel = genel;
            this.BelgeBilgiYukle(belgeTipi, cariFisRow);
        }

        /// <summary>
        /// Resolves the document type: Belirsiz means it is read from the row's belgetipid.
        /// Everything else runs only when the type's ekranTipi or ekranTipi2 is 3; otherwise only
        /// BelgeTipi is set. The method always returns 0.
        /// </summary>
        public int BelgeBilgiYukle(Sabitler.BelgeTipleri belgeTipi, DataRow cariFisRow)
        {
            if (belgeTipi == Sabitler.BelgeTipleri.Belirsiz)
            {
                Sabitler.BelgeTipleri bt;
                bt = (Sabitler.BelgeTipleri) System.Convert.ToInt32(cariFisRow["belgetipid"]);
                this.BelgeTipi = new BelgeUtils.BelgeTipleri(System.Convert.ToInt32(bt));
            }
            else { this.BelgeTipi = new BelgeUtils.BelgeTipleri((int)belgeTipi); }
            if (this.BelgeTipi.ekranTipi == 3 || this.BelgeTipi.ekranTipi2 == 3)
            {
                // Maps the row state to the operation. Unchanged or Detached rows leave
                // kayitIslemTipi at its previous value, which is Belirsiz by default.
                if (cariFisRow.RowState == DataRowState.Added)
                { this.kayitIslemTipi = KayitIslemTipleri.EKle; }
                else if (cariFisRow.RowState == DataRowState.Modified)
                { this.kayitIslemTipi = KayitIslemTipleri.Degistir; }
                else if (cariFisRow.RowState == DataRowState.Deleted)
                { this.kayitIslemTipi = KayitIslemTipleri.Sil; }

                DataRowVersion dv = DataRowVersion.Default;
                // A Deleted row only has its Original version, so accounts, the id and every later
                // column are read from that version.
                if (this.kayitIslemTipi == KayitIslemTipleri.Sil)
                {
                    dv = DataRowVersion.Original;
                    // girishesapid becomes the debit line (1) and cikishesapid the credit line
                    // (2). A DBNull account adds no line.
                    if (System.Convert.IsDBNull(cariFisRow["girishesapid", DataRowVersion.Original]) == false)
                    {
                        this.HesapEkle(System.Convert.ToInt32(cariFisRow["girishesapid", DataRowVersion.Original]), 1);
                    }

                    if (System.Convert.IsDBNull(cariFisRow["cikishesapid", DataRowVersion.Original]) == false)
                    {
                        this.HesapEkle(System.Convert.ToInt32(cariFisRow["cikishesapid", DataRowVersion.Original]), 2);
                    }

                    this.HareketId = MyFunctions.TamSayiOlarak(cariFisRow["cariharfisid", DataRowVersion.Original],-1);
                }
                else
                {
                    dv = DataRowVersion.Default;
                    if (System.Convert.IsDBNull(cariFisRow["girishesapid"]) == false)
                    {
                        HesapEkle(System.Convert.ToInt32(cariFisRow["girishesapid"]), 1);
                    }

                    if (System.Convert.IsDBNull(cariFisRow["cikishesapid"]) == false)
                    {
                        HesapEkle(System.Convert.ToInt32(cariFisRow["cikishesapid"]), 2);
                    }

                    HareketId = MyFunctions.TamSayiOlarak(cariFisRow["cariharfisid"],-1);
                }

                this.BelgeSeri = System.Convert.ToString(cariFisRow["belgeseri", dv]);
                this.BelgeNo = System.Convert.ToString(cariFisRow["belgeno", dv]);
                this.Tarih = System.Convert.ToDateTime(cariFisRow["tarih", dv]);

                
                // Requires both a debit and a credit line to exist by this point. If either
                // account was DBNull, or the lookup returned null, indexing [0] throws.
                this.BorcHesaplari[0].Borc = MyFunctions.OndalikSayiOlarak(cariFisRow["giristutar", dv]);
                this.BorcHesaplari[0].DovizKuru = MyFunctions.OndalikSayiOlarak(cariFisRow["girisdovizkuru", dv]);
                this.BorcHesaplari[0].ParaBirimi = System.Convert.ToString(cariFisRow["girisparabirimi", dv]);

                this.AlacakHesaplari[0].Alacak = MyFunctions.OndalikSayiOlarak(cariFisRow["cikistutar", dv]);
                this.AlacakHesaplari[0].DovizKuru = MyFunctions.OndalikSayiOlarak(cariFisRow["cikisdovizkuru", dv]);
                this.AlacakHesaplari[0].ParaBirimi = System.Convert.ToString(cariFisRow["cikisparabirimi", dv]);

                // The header status is copied onto every line so that SatirYukle writes the same
                // durumid to each row.
                this.DurumId = (Sabitler.Muhasebe.CariHareketDurumKodlari) System.Convert.ToInt32(cariFisRow["durumid", dv]);
                foreach (CariHareketHesap h in this.Hesaplar)
                {
                    h.DurumId = this.DurumId;
                }

                this.TlTutar = MyFunctions.OndalikSayiOlarak(cariFisRow["tltutar", dv]);

                this.IslemId = System.Convert.ToInt32(cariFisRow["islemid", dv]);
                this.AcUserKodu = System.Convert.ToString(cariFisRow["acuserkodu", dv]);
                this.DegUserKodu = System.Convert.ToString(cariFisRow["deguserkodu", dv]);


                if (System.Convert.IsDBNull(cariFisRow["aczaman", dv]))
                { this.AcZaman = null; }
                else
                {
                    this.AcZaman = System.Convert.ToDateTime(cariFisRow["aczaman", dv]);
                }

                if (System.Convert.IsDBNull(cariFisRow["degzaman", dv]))
                {
                    this.DegZaman = null;
                }
                else
                {
                    this.DegZaman = System.Convert.ToDateTime(cariFisRow["degzaman", dv]);
                }

                this.donem = System.Convert.ToString(cariFisRow["donem", dv]);

                this.Aciklama = System.Convert.ToString(cariFisRow["aciklama", dv]);

                // Null when the column is DBNull. Kaydet and Sil format this id into their SQL.
                this.CariHarFisId = System.Convert.IsDBNull(cariFisRow["cariharfisid", dv]) ? null : (int?)System.Convert.ToInt32(cariFisRow["cariharfisid", dv]);
                // When evrakno is DBNull, EvrakNo keeps whatever value it already had.
                if (System.Convert.IsDBNull(cariFisRow["evrakno", dv]) == false)
                {
                    this.EvrakNo = System.Convert.ToInt32(cariFisRow["evrakno", dv]);
                }
            }
            return 0;

        }

        /// <summary>
        /// Linear search by account id that returns the first match or null. If two lines share an
        /// account, only the first is ever paired with a stored row, so the second gets a new row
        /// in Kaydet.
        /// </summary>
        public CariHareketHesap HesapBulCariHarId(int hesapId)
        {
            foreach (CariHareketHesap h in this.Hesaplar)
            {
                if (h.Hesap.HesapId == hesapId)
                { return h; }
            }
            return null;
        }

        /// <summary>
        /// Cleared at the start of Kaydet and set whenever it returns -2, or -1 for an unsupported
        /// document type.
        /// </summary>
        private string kayitHataMesaji;

        public string KayitHataMesaji
        {
            get { return kayitHataMesaji; }
            set { kayitHataMesaji = value; }
        }

        private List<string> uyarilar = new List<string>();

        public List<string> Uyarilar
        {
            get { return uyarilar; }
            set { uyarilar = value; }
        }

        /// <summary>
        /// Deletes every cari_har row of this voucher in the period schema, but only for the listed
        /// document type ids. It returns the result of execSQL, or 0 for any other type, without
        /// touching the database.
        /// </summary>
        public int Sil()
        {
            if (this.BelgeTipi.belgeTipId == 11 || this.BelgeTipi.belgeTipId == 10 || this.BelgeTipi.belgeTipId == 12
                 || this.BelgeTipi.belgeTipId == 51 || this.BelgeTipi.belgeTipId == 52)
            {
                string sql;

                sql = string.Format(
@"DELETE FROM {0}.cari_har WHERE cariharfisid = {1}  ", this.genel.ayarlar.donemdb, this.CariHarFisId);

                return this.genel.myDBUtils.execSQL(sql);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Return codes: -1 if genel is null or the document type is not handled, -2 for a
        /// validation failure with KayitHataMesaji set, and otherwise the count from
        /// adapter.Update. The checks run before any database access.
        /// </summary>
        public int Kaydet()
        {
            this.kayitHataMesaji = null;
            if (this.genel == null)
            {
                return -1;
            }

            // Rejects a movement with no lines at all, even when CiftYonluKontrol is off.
            if (this.BorcHesaplari.Count == 0 && this.AlacakHesaplari.Count == 0)
            {
                this.kayitHataMesaji = "Alacak ve borç hesapları seçilmemiş";
                return -2;
            }

            // TlTutar must be positive unless zero amounts are explicitly allowed. For example, 0
            // fails by default and passes with SifirTutarKabulEt.
            if (tlTutar <= 0 && (!sifirTutarKabulEt ))
            {
                this.kayitHataMesaji = "İşlem tutarını giriniz !";
                return -2;
            }
            // When the check applies, both sides are required, so a debit line alone, or a credit
            // line alone, is refused.
            if (this.CiftYonluKontrol)
            {
                if (this.BorcHesaplari.Count == 0)
                {
                    this.kayitHataMesaji = "Borç hesabını seçiniz ";
                    return -2;
                }

                if (this.AlacakHesaplari.Count == 0)
                {
                    this.kayitHataMesaji = "Alacak hesabını seçiniz ";
                    return -2;
                }


            }

            NpgsqlDataAdapter adapter = null;
            DataSet cariHarDataSet = null;
            const string cariHarTable = "cari_hareket";
            if (this.BelgeTipi.ekranTipi == 3 || this.BelgeTipi.ekranTipi2 == 3)
            {

                string selectQ =
string.Format(@"SELECT harid, hesapid, borc, alacak, sirket, hartipi, aczaman, acuserkodu, 
                       degzaman, deguserkodu, parabirimi, borcalacak, tltutar, pb2tutar, 
                       pb3tutar, pb4tutar, islem, islemid, satirno, belgetipid, belgeseri, 
                       belgeno, dovizkuru, kaynakharid, aciklama, harekozellikkullan, 
                       tarih, donem, ststokharbaslikid, carigrupindid, cariharfisid, 
                       evrakno, pttrfogrenciid, durumid
                   FROM {0}.cari_har WHERE cariharfisid = {1}  ", this.genel.ayarlar.donemdb, this.CariHarFisId);



                adapter = new NpgsqlDataAdapter(selectQ, genel.myDBUtils.GetConn());

                // Update at the end needs insert, update and delete commands on the adapter, and
                // this helper receives the adapter by ref before Fill.
                NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adapter);

                cariHarDataSet = new DataSet("dsCariHar");
                // Maps the default result table to cari_hareket so that Fill and Update address
                // the same DataTable.
                adapter.TableMappings.Add("Table", cariHarTable);
                adapter.Fill(cariHarDataSet, cariHarTable);

                DataTable cariHarTbl = cariHarDataSet.Tables[cariHarTable];

                //eski hesaplar
                foreach (DataRow r in cariHarTbl.Rows)
                {
                    if (this.kayitIslemTipi == KayitIslemTipleri.Sil)
                    {
                        // Delete on a stored row only marks it Deleted and keeps it in Rows, so
                        // the enumeration continues. Update later sends the DELETE.
                        r.Delete();
                    }
                    else
                    {
                        CariHareketHesap ch = this.HesapBulCariHarId(System.Convert.ToInt32(r["hesapid"]));
                        if (ch != null)
                        {
                            ch.Row = r;
                        }
                        else
                        {
                            r.Delete();
                        }

                    }
                }

                if (this.kayitIslemTipi != KayitIslemTipleri.Sil)
                {
                    //yeni eklenen hesaplar
                    foreach (CariHareketHesap ch in this.hesaplar)
                    {
                        // Only lines left without a stored row get a new row. Its harid is drawn
                        // from cari_har_seq and kept on the line.
                        if (ch.Row == null)
                        {
                            DataRow r = cariHarTbl.NewRow();
                            cariHarTbl.Rows.Add(r);
                            ch.CariHarId = this.genel.myDBUtils.seq_al("cari_har_seq");
                            r["harid"] = ch.CariHarId;
                            ch.Row = r;
                            r.EndEdit();
                        }
                    }

                    // Runs after every line has a row, because SatirYukle writes into Row without
                    // a null check.
                    foreach (CariHareketHesap ch in this.hesaplar)
                    {
                        ch.SatirYukle();
                    }
                }
            }
            else
            {
                this.KayitHataMesaji = "BELGE İÇİN CARİ HARAKET KAYIT KODLARI YAZILMAMIŞ";
                return -1;
            }



            // The adapter is always set on the path that reaches here. Update writes all added,
            // changed and deleted rows and returns how many were affected.
            if (adapter != null)
            {
                return adapter.Update(cariHarDataSet, cariHarTable);
            }
            else
            {
                return 0;
            }
        }


        private MeldeVik.utils.BelgeUtils.BelgeTipleri belgeTipi;
        public MeldeVik.utils.BelgeUtils.BelgeTipleri BelgeTipi
        {
            get { return belgeTipi; }
            set { belgeTipi = value; }
        }
        /// <summary>
        /// Every line added by HesapEkle is in this list. The debit and credit lists below each
        /// hold the same line objects for their side.
        /// </summary>
        private List<CariHareketHesap> hesaplar;

        public List<CariHareket.CariHareketHesap> Hesaplar
        {
            get
            {
                if (this.hesaplar == null)
                {
                    hesaplar = new List<CariHareketHesap>();
                }
                return hesaplar;
            }
            set { hesaplar = value; }
        }

        private List<CariHareketHesap> borcHesaplari;

        public List<CariHareket.CariHareketHesap> BorcHesaplari
        {
            get
            {
                if (this.borcHesaplari == null)
                {
                    borcHesaplari = new List<CariHareketHesap>();
                }
                return borcHesaplari;
            }
            set { borcHesaplari = value; }
        }

        private List<CariHareketHesap> alacakHesaplari;

        public List<CariHareket.CariHareketHesap> AlacakHesaplari
        {
            get
            {
                if (this.alacakHesaplari == null)
                {
                    alacakHesaplari = new List<CariHareketHesap>();
                }
                return alacakHesaplari;
            }
            set { alacakHesaplari = value; }
        }

        public KayitIslemTipleri KayitIslemTipi
        {
            get { return kayitIslemTipi; }
            set { kayitIslemTipi = value; }
        }

        /// <summary>
        /// Creates a line for the account, links it to this movement, copies the account's sirket
        /// and adds it to Hesaplar. 1 also adds it to the debit list and 2 to the credit list; any
        /// other value leaves BorcAlacak unset. A null account adds nothing and returns null.
        /// </summary>
        public CariHareketHesap HesapEkle(Hesap hesap, int borcAlacak)
        {
            CariHareketHesap ch = null;
            if (hesap != null)
            {
                ch = new CariHareketHesap();
                ch.Hesap = hesap;
                ch.CariHareket = this;
                ch.Sirket = hesap.sirket;
                this.Hesaplar.Add(ch);

                if (borcAlacak == 1)
                {
                    this.BorcHesaplari.Add(ch);
                    ch.BorcAlacak = BorcAlacak.borc;
                }
                else if (borcAlacak == 2)
                {
                    AlacakHesaplari.Add(ch);
                    ch.BorcAlacak = BorcAlacak.alacak;
                }

            }

            return ch;
        }

        /// <summary>
        /// Looks up the account by id using genel's connection, so genel must be set. Whatever the
        /// lookup returns, including null, goes to the overload above.
        /// </summary>
        public CariHareketHesap HesapEkle(int hesapId, int borcAlacak)
        {
            return this.HesapEkle(CariUtils.HesapBilgiAl(
                            hesapId, this.genel.myDBUtils.GetConn()), borcAlacak);
        }

    }
}
