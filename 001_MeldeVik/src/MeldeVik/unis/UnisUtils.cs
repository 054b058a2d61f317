/*
 * Holds one SQL Server connection to the UNIS database and offers static helpers that fill a
 * DataTable or a ComboBox from SQL Server queries. The connection string is read from the
 * MSSQL_UNIS_BAGLANTI parameter under UNIS and decrypted with SifreUtils. GetConn opens the
 * connection on demand through baglan, and the baglandi flag records whether it is open.
 * BaglantiKes resets that state, so the next GetConn reconnects. ComboItemYukleStt runs a
 * positional-parameter query and turns its columns into DBCombolistItem rows bound to the combo
 * box.
 */
using System;
using System.Collections.Generic;
using MeldeVik.utils;
using prj1;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using prj1.utils;

namespace MeldeVik.unis
{
    public class UnisUtils
    {
        public SqlConnection pb_cnn;
        public Genel genel;
        /// <summary>
        /// Set only after Open succeeds, and cleared by BaglantiKes; GetConn and baglan reconnect
        /// whenever it is false.
        /// </summary>
        public bool baglandi;

        private string strUnisCon;
        public SqlConnection GetConn()
        {
            if (!baglandi) { baglan(); }
            return pb_cnn;
        }
        public String cnnStr()
        {
            // Reads and decrypts the setting on every call, and keeps the result in strUnisCon.
            strUnisCon = SifreUtils.SifreCoz(Genel.GenelStatic.ayarlar.parametre_oku("MSSQL_UNIS_BAGLANTI", "UNIS", Genel.GenelStatic));
            return strUnisCon;
        }
        public SqlConnection baglan()
        {
            if (!baglandi)
            {
                try
                {
                    pb_cnn = new SqlConnection(cnnStr());
                    pb_cnn.Open();
                    baglandi = true;
                }
                catch (Exception)
                {
                    pb_cnn = null;
                    // Application.Exit returns to the caller, so baglan goes on to return null
                    // with baglandi still false, and GetConn passes that null back.
                    Application.Exit();
                }
            }
            return pb_cnn;
        }
        /// <summary>
        /// Errors from Close are swallowed, and the state is reset whatever happens; the return
        /// value is always 1.
        /// </summary>
        public int BaglantiKes()
        {
            try
            {
                if (pb_cnn != null)
                {
                    pb_cnn.Close();
                }
            }
            catch
            {
            }
            baglandi = false;
            pb_cnn = null;


            return 1;
        }

        /// <summary>
        /// Returns the first table of the filled DataSet.
        /// </summary>
        public static DataTable MsSQLGetAsTable(string SQL, SqlConnection cnn)
        {
            SqlDataAdapter dadapter = new SqlDataAdapter(SQL, cnn);
            DataSet dset = new DataSet();
            if (!string.IsNullOrEmpty(SQL))
                dadapter.Fill(dset);

            return dset.Tables[0];
        }

        /// <summary>
        /// Builds one item per result row, plus an optional leading blank item, loads them into the
        /// combo box, picks a default, and optionally binds SelectedValue to a data member.
        /// </summary>
        public static List<ListUtils.DBCombolistItem> ComboItemYukleStt(ComboBox cB, string SQL, DataViewManager ds, string pDataMember, string bosSatirMetin, string defDeger, int ValueInt, string[] parameterList, SqlConnection cnn)
        {
            cB.DataSource = null;
            cB.DataBindings.Clear();
            cB.Items.Clear();

            List<ListUtils.DBCombolistItem> cmbListesi = new List<ListUtils.DBCombolistItem>();
            ListUtils.DBCombolistItem liItem;
            // The blank row goes first, at index 0, carrying DBNull as its value and _isNull set.
            if (bosSatirMetin != null && bosSatirMetin != "")
            {


                liItem = new ListUtils.DBCombolistItem();
                liItem.Deger = DBNull.Value;
                liItem._isNull = true;
                liItem.Metin = bosSatirMetin;
                cmbListesi.Add(liItem);

            }


            SqlCommand cmd = cnn.CreateCommand();
            cmd.CommandText = SQL;
            if(parameterList != null && parameterList.Length > 0)
            {
                // Parameters are named by position, p1, p2 and so on; an empty string is sent as
                // DBNull, so {"5", ""} gives p1 = "5" and p2 = NULL.
                for (int i = 0; i < parameterList.Length; i++)
                {
                    if (parameterList[i] == "")
                    {
                        cmd.Parameters.Add(new SqlParameter("p" + Convert.ToString(i + 1), Convert.DBNull));
                    }
                    else
                    {
                        cmd.Parameters.Add(new SqlParameter("p" + Convert.ToString(i + 1), parameterList[i]));
                    }
                }
            }
            AutoCompleteMode orgAutoCompleteMode = cB.AutoCompleteMode;
            DataTable dTable = null;
            SqlDataAdapter dadapter = new SqlDataAdapter(cmd);
            dTable = new DataTable();
            if (!string.IsNullOrEmpty(SQL))
                dadapter.Fill(dTable);

            // Autocomplete is switched off while the items are built, then restored to the
            // caller's mode.
            cB.AutoCompleteMode = AutoCompleteMode.None;
            foreach (DataRow dR in dTable.Rows)
            {

                liItem = new ListUtils.DBCombolistItem();
                // Column 0 supplies the value as a string (null for a database null), column 1 the
                // text, and columns 2 and 3 fill str2 and str3 only when present; a nonzero
                // ValueInt marks the item as Int32 even though the value is stored as a string.
                if (Convert.IsDBNull(dR[0]))
                { liItem.Deger = null; }
                else
                { liItem.Deger =  Convert.ToString(dR[0]); }

                if (ValueInt == 0)
                {
                    liItem.degerTipi = DbType.String;
                }
                else
                {
                    liItem.degerTipi = DbType.Int32;
                }
                liItem.Metin = Convert.ToString(dR[1]);
                if (dTable.Columns.Count > 2)
                { liItem.str2 = Convert.ToString(dR[2]); }

                if (dTable.Columns.Count > 3)
                { liItem.str3 = Convert.ToString(dR[3]); }


                cmbListesi.Add(liItem);


            }

            cB.Items.AddRange(cmbListesi.ToArray());
            cB.AutoCompleteMode = orgAutoCompleteMode;
            cB.ValueMember = "Deger";
            cB.DisplayMember = "Metin";
            cB.DataSource = cB.Items;
            // With no default and a blank row, the blank row is selected; with a default, the row
            // whose string value equals defDeger is selected.
            if (string.IsNullOrEmpty(defDeger))
            {
                if (bosSatirMetin != null && bosSatirMetin != "")
                {
                    cB.SelectedIndex = 0;
                }
            }
            else
            {
                // The comparison is against Deger, which holds the string form of column 0, so
                // defDeger must match that text.
                cB.SelectedValue = defDeger;
            }
            if (ds != null)
            { cB.DataBindings.Add("SelectedValue", ds, pDataMember); }
            return cmbListesi;
        }
    }
}
