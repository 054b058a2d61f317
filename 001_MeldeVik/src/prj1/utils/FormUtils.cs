/*
 * Static helpers for WinForms binding and grids. The Format and Parse handlers rewrite e.Value
 * between stored values and display text, and leave it alone when the target type does not match
 * or the value is DBNull. The GridYukle family fills a DataSet table through a new
 * NpgsqlDataAdapter and can attach generated insert, update and delete commands. It may link that
 * table to a header table already in the DataSet through a DataRelation, then binds a grid and a
 * BindingManagerBase to it. The adapter and manager go back by ref so the caller can save through
 * them. The remaining helpers build a permission filter for SQL and sum, paste or collect values
 * from grid cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using MeldeVik.utils;

namespace prj1.utils
{
    public class FormUtils
    {
        public enum YuklemeDurumlari { Bos, Yukleniyor, Yuklendi, YeniKayit, Kaydediliyor };
        public enum FormKayitModu { Kayit, SaltOkunur, OzelKayit, Sorgu};
        public enum FormKayitDurumlari {Bos, SaltOkunur, Kayit, Liste};
        private Genel genel;
        /// <summary>
        /// genel is only stored here; the parameter may be omitted, which leaves it null.
        /// </summary>
        public FormUtils(Genel pGenel = null)
        {
            this.genel = pGenel;
        }

        #region Donusumler
        #region Sayi
        public static void FormatSayi(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
	        {
                double a = Convert.ToDouble(e.Value);
                e.Value = a.ToString("N2");
	        }
        }

        /// <summary>
        /// Acts only for decimal targets. Empty text is stored as 0 instead of failing.
        /// NumberStyles.Number accepts a sign, group separators and a decimal point, so "1,234.50"
        /// parses to 1234.50 under an English culture. Text that still cannot be parsed throws
        /// FormatException out of the handler.
        /// </summary>
        public static void ParseSayi(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.Decimal))
            {
                string a = e.Value.ToString();
                if (a == "")
                {
                    a = "0";
                }
                e.Value = System.Decimal.Parse(a, System.Globalization.NumberStyles.Number);
            }
        }
        #endregion
        #region Yuzdelik
        /// <summary>
        /// The custom format "%0" multiplies by 100 and puts the culture's percent sign in front
        /// with no decimals, so 0.25 shows as "%25". A value whose text cannot be read as a number
        /// raises FormatException, which is swallowed, leaving e.Value unchanged.
        /// </summary>
        public static void FormatYuzdelik(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
                try
                {
                    double a = Convert.ToDouble(e.Value);
                    e.Value = a.ToString("%0");
                }
                catch (FormatException)
                {
                    
                }
            }
        }

        /// <summary>
        /// Like FormatYuzdelik, but with two fixed decimals and at least two integer digits: 0.05
        /// shows as "%05.00" and 0.1234 as "%12.34". Any conversion failure shows "%00.00" instead
        /// of keeping the original value.
        /// </summary>
        public static void FormatYuzdelik4Bs(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
                double a;
                try
                {
                    a = Convert.ToDouble(e.Value);
                }
                catch
                {
                    a = 0.0;
                }
                e.Value = a.ToString("%00.00");
            }
        }
                /// <summary>
                /// Acts only when the target type is string, so it renders a percentage like
                /// FormatYuzdelik with at least two digits: 0.05 becomes "%05". Nothing is caught
                /// here, so an unconvertible value throws.
                /// </summary>
                public static void ParseYuzdelik(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
                double a = Convert.ToDouble(e.Value);
                e.Value = a.ToString("%00");
            }
        }
        /// <summary>
        /// Same check as ParseYuzdelik but with two decimals: 0.05 becomes "%05.00".
        /// </summary>
        public static void ParseYuzdelik4Bs(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
            double a = Convert.ToDouble(e.Value);
                e.Value = a.ToString("%00.00");
            }
        }
        #endregion
        #region TamSayi
        /// <summary>
        /// Renders with group separators and no decimals, rounding the fraction: 1234567.6 shows as
        /// "1,234,568" under an English culture.
        /// </summary>
        public static void FormatTamSayi(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
                double a = Convert.ToDouble(e.Value);
                e.Value = a.ToString("###,##0");
            }
        }
        /// <summary>
        /// NumberStyles.Currency lets the text carry a currency symbol, group separators, a decimal
        /// point or parentheses for a negative value. Any fraction is kept, so the decimal is not
        /// forced to a whole number.
        /// </summary>
        public static void ParseTamSayi(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.Decimal) && !(Convert.IsDBNull(e.Value)))
            {
                e.Value = System.Decimal.Parse(e.Value.ToString()
                                , System.Globalization.NumberStyles.Currency);
            }
        }
        #endregion

        #region DataGridViewCEll
        /// <summary>
        /// CellFormatting handler that multiplies the stored fraction by 100 and prefixes "%" using
        /// the default ToString, so 0.25 shows as "%25". Errors are only written to the console,
        /// and e.Value stays as it was.
        /// </summary>
        public static void DataGridViewCellFormatYuzdelik(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
                {
                    double a = (Convert.ToDouble(e.Value) *100);
                    e.Value = "%" + a.ToString();
                }
            }
            catch (Exception err) {Console.WriteLine("formar cell err " + err.Message); }
        }

        /// <summary>
        /// CellParsing handler that undoes DataGridViewCellFormatYuzdelik for decimal columns.
        /// </summary>
        public static void DataGridViewCellParseYuzdelik(object sender, DataGridViewCellParsingEventArgs e)
        {
            try {
                if (e.DesiredType == typeof(System.Decimal))
                {
                    string a = System.Convert.ToString(e.Value);
                    // Only text that starts with "%" is converted: "%25" loses the sign, parses as
                    // 25 and is stored as the double 0.25. Other text is left for the grid's own
                    // parsing. Empty text makes Substring throw, and the catch logs it.
                    if (a.Substring(0, 1) == "%")
                    {
                        a = a.Substring(1);
                        e.Value = System.Double.Parse(a.ToString(), System.Globalization.NumberStyles.Currency) / 100;
                    }
                }
            }
            catch (Exception err) { Console.WriteLine("parse cell err " + err.Message); }
        }
        #endregion

        #region Datetime Donusturme
        /// <summary>
        /// Dates use the pattern in Ayarlar.defTarihiBicim, so changing that setting changes every
        /// date bound through this handler.
        /// </summary>
        public static void FormatTarih(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType == typeof(System.String) && !(Convert.IsDBNull(e.Value)))
            {
                DateTime a = Convert.ToDateTime(e.Value);
                e.Value = a.ToString(Ayarlar.defTarihiBicim);
            }
        }
        #endregion

        #endregion

        #region GridYukle
        /// <summary>
        /// Overload without query parameters; it forwards null as parameterList.
        /// </summary>
        public static int DetayGridYukle(Form Sender, DataGridView grDetay, string baslikTabloAdi, string dtTabloAdi, string relAdi, 
            string relBaslikAlanadi, string relDtAlanAdi, string strSQL, DataSet ds, NpgsqlConnection cnn, ref NpgsqlDataAdapter adpDetay
            , ref BindingManagerBase bManDetay, int komutUret)
        {
            return DetayGridYukle(Sender, grDetay, baslikTabloAdi, dtTabloAdi, relAdi
            ,relBaslikAlanadi, relDtAlanAdi, strSQL, ds, cnn, ref adpDetay
            ,ref bManDetay, komutUret, null);
        }
        /// <summary>
        /// Loads detail rows into ds under dtTabloAdi and relates them to the header table
        /// baslikTabloAdi. It then binds grDetay to the child list, so the grid follows the
        /// header's current row. The header table must already be in ds and have a relBaslikAlanadi
        /// column. Always returns 0.
        /// </summary>
        public static int DetayGridYukle(Form Sender, DataGridView grDetay, string baslikTabloAdi, string dtTabloAdi, string relAdi
            , string relBaslikAlanadi, string relDtAlanAdi, string strSQL, DataSet ds, NpgsqlConnection cnn, ref NpgsqlDataAdapter adpDetay
            , ref BindingManagerBase bManDetay, int komutUret, List<string> parameterList)
        {
            adpDetay = new NpgsqlDataAdapter(strSQL,cnn);
            // Each list entry becomes a parameter named p1, p2 and so on in list order, so strSQL
            // must refer to those names. Null or empty entries are sent as DBNull; for example
            // {"5", ""} gives p1 = "5" and p2 = DBNull.
            if (parameterList != null)
            {
                for (int i = 0; i < parameterList.Count; i++)
                {
                    if ((parameterList[i] == "") || (parameterList[i] == null))
                    {
                        adpDetay.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), Convert.DBNull));
                    }
                    else
                    {
                    adpDetay.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), parameterList[i]));
                    }
                }
            }
            // Mapping the default source name "Table" to dtTabloAdi lets a later Update(ds) on
            // this adapter write that DataSet table.
            adpDetay.TableMappings.Add("Table", dtTabloAdi);
            adpDetay.Fill(ds, dtTabloAdi);
            // Only komutUret equal to 1 hands the adapter to
            // NpgsqlHelper.GetBuilderWithGeneratedCommands; any other value leaves it with just
            // its select command.
            if(komutUret == 1)
            {
                NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adpDetay);
            }

            // DataRelationCollection.Add throws if relAdi already exists in ds. A second call with
            // the same DataSet and relation name therefore fails, after the rows have already been
            // filled.
            ds.Relations.Add(relAdi, ds.Tables[baslikTabloAdi].Columns[relBaslikAlanadi],
                ds.Tables[dtTabloAdi].Columns[relDtAlanAdi]);
            // The "header.relation" data member makes the manager and the grid see only the
            // children of the current header row. Because it uses Sender's BindingContext, that
            // row is the one chosen by header controls bound to ds.DefaultViewManager and
            // baslikTabloAdi.
            bManDetay = Sender.BindingContext[ds.DefaultViewManager, baslikTabloAdi + "." + relAdi];
            // grDetay may be null when only the binding manager is wanted. With
            // AutoGenerateColumns off, the grid shows only the columns defined on it beforehand.
            if (grDetay != null)
            {
                grDetay.AutoGenerateColumns = false;
                grDetay.DataSource = ds.DefaultViewManager;
                grDetay.DataMember = baslikTabloAdi + "." + relAdi;
            }
            return 0;
        }



                    /// <summary>
                    /// Loads one table without a relation and binds grDetay, which must not be
                    /// null, straight to it. When strDMLSQL is given, it is a separate query whose
                    /// table the save commands target, so the displayed query and the saved table
                    /// can differ.
                    /// </summary>
                    public static int GridYukle(Form Sender, DataGridView grDetay,
                        string tabloAdi,
                        string strSQL, string strDMLSQL, ref DataSet ds, 
                        NpgsqlConnection cnn, ref NpgsqlDataAdapter adpDetay
                        , ref BindingManagerBase bManDetay, int komutUret)
                    {
                        NpgsqlDataAdapter adpDML = null;
                        NpgsqlCommandBuilder cmdBuilder = null;
                        // The DML adapter fills a throwaway DataSet under the name "listBankaHes";
                        // only its command builder is kept.
                        if (strDMLSQL != null)
                        {
                            adpDML = new NpgsqlDataAdapter(strDMLSQL, cnn);
                            adpDML.TableMappings.Add("Table", "listBankaHes");
                            adpDML.Fill(new DataSet());
                            cmdBuilder = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adpDML);
                        }
            adpDetay = new NpgsqlDataAdapter(strSQL,cnn);
            adpDetay.TableMappings.Add("Table", tabloAdi);
            adpDetay.Fill(ds, tabloAdi);
            // With komutUret equal to 1, the commands come from the DML builder when strDMLSQL was
            // given, and otherwise from adpDetay itself. Builder commands take their values from
            // columns by name, so the loaded table needs the columns of strDMLSQL's result for
            // Update to fill them.
            if(komutUret == 1)
                        {
                            if (strDMLSQL != null)
                            {                       
                                adpDetay.InsertCommand = cmdBuilder.GetInsertCommand();
                                adpDetay.UpdateCommand = cmdBuilder.GetUpdateCommand();
                                adpDetay.DeleteCommand = cmdBuilder.GetDeleteCommand();
                            }
                            else
                            {
                                cmdBuilder = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adpDetay);
                            }
                        }
            bManDetay = Sender.BindingContext[ds.DefaultViewManager, tabloAdi];
            grDetay.AutoGenerateColumns = false;
            grDetay.DataSource = ds.DefaultViewManager;
            grDetay.DataMember = tabloAdi;
            return 0;
        }
        /// <summary>
        /// Relation overload like the first DetayGridYukle, but with no query parameters, no
        /// komutUret switch and a required grDetay. Save commands are always attached: from
        /// strDMLSQL's builder when it is given, otherwise from adpDetay's own.
        /// </summary>
        public static int DetayGridYukle(Form Sender, DataGridView grDetay,
            string baslikTabloAdi, string dtTabloAdi, string relAdi, 
            string relBaslikAlanadi, string relDtAlanAdi, string strSQL, string strDMLSQL, DataSet ds, 
            NpgsqlConnection cnn, ref NpgsqlDataAdapter adpDetay, ref BindingManagerBase bManDetay)
        {
            NpgsqlDataAdapter adpDML = null;
            NpgsqlCommandBuilder cmdBuilder = null;

            if (strDMLSQL != null)
            {
                adpDML = new NpgsqlDataAdapter(strDMLSQL, cnn);
                adpDML.TableMappings.Add("Table", "listBankaHes");
                adpDML.Fill(new DataSet());
                cmdBuilder = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adpDML);
            }
            adpDetay = new NpgsqlDataAdapter(strSQL,cnn);
            adpDetay.TableMappings.Add("Table", dtTabloAdi);
            adpDetay.Fill(ds, dtTabloAdi);
            if (strDMLSQL != null)
            {                       
                adpDetay.InsertCommand = cmdBuilder.GetInsertCommand();
                adpDetay.UpdateCommand = cmdBuilder.GetUpdateCommand();
                adpDetay.DeleteCommand = cmdBuilder.GetDeleteCommand();
            }
            else
            {
                cmdBuilder = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adpDetay);
            }

            // As in the other relation overload, a relation name already in ds makes this throw.
            ds.Relations.Add(relAdi, ds.Tables[baslikTabloAdi].Columns[relBaslikAlanadi],
                ds.Tables[dtTabloAdi].Columns[relDtAlanAdi]);
            
            bManDetay = Sender.BindingContext[ds.DefaultViewManager, baslikTabloAdi + "." + relAdi];
            grDetay.AutoGenerateColumns = false;
            grDetay.DataSource = ds.DefaultViewManager;
            grDetay.DataMember = baslikTabloAdi + "." + relAdi;

            return 0;
        }
        #endregion

                #region GuvenlikIlgilendigi
        /// <summary>
        /// Returns a SQL condition for a WHERE clause on a query whose table alias is tbAlias. For
        /// the super user it is " 1 = 1 ", which keeps every row. Otherwise a row passes in one of
        /// two cases. The first is when bit 1 (read) is set in the bit_or of the user's group genel
        /// masks for the form. The second is when bit 1 is set in the masrafmerkezi masks and the
        /// row's masrafmid is among the user's kull_masrafm_yetki entries.
        /// </summary>
        public static string FormGuvenlikKriter(string formName, FormYetki fmYetki, string tbAlias)
        {
            
                if (Genel.GenelStatic.ayarlar.kullanici == Sabitler.superUser)
                {
                    return " 1 = 1 ";
                }
                // The user and form name pass through MyFunctions.EscapeText, while tbAlias is
                // inserted as given. With the inner joins, a user with no group rows for the form
                // gets NULL, which never equals 1, so no row passes. For example, a genel mask of
                // 5 gives sign(5&1) = 1 and the row passes, while a masrafmerkezi mask of 2 gives
                // sign(2&1) = 0.
                string kul = MyFunctions.EscapeText(Genel.GenelStatic.ayarlar.kullanici);
                return String.Format(@"(                    
                (select sign(genel&1) as genel_oku
                 from (
                select f.guvenformid, f.formadi, 
	                bit_or (coalesce(y.kendi, f.defkendi)) kendi,
	                bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,
	                bit_or (coalesce(y.sirket, f.defsirket)) sirket,
	                bit_or (coalesce(y.genel, f.defgenel)) genel,	
	                bit_or (coalesce(y.aracgrup, f.defaracgrup)) aracgrup
                from guven_form f 
                inner join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = {0}
                and formadi = {1}
                ) group by f.guvenformid, f.formadi
                ) y ) = 1
            or 
                ((select sign(masrafmerkezi&1) mm_oku
                 from (
                select f.guvenformid, f.formadi, 
                    bit_or (coalesce(y.kendi, f.defkendi)) kendi,
                    bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,
                    bit_or (coalesce(y.sirket, f.defsirket)) sirket,
                    bit_or (coalesce(y.genel, f.defgenel)) genel,	
                    bit_or (coalesce(y.aracgrup, f.defaracgrup)) aracgrup
                from guven_form f 
                inner join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = {0}
                and formadi = {1}
                ) group by f.guvenformid, f.formadi
                ) y ) = 1 and {2}.masrafmid in (select masrafmid from kull_masrafm_yetki mm where mm.userkodu = {0}))
            ) ", kul, MyFunctions.EscapeText(formName), tbAlias);
        }



        #endregion

        #region Clipboard
        /// <summary>
        /// Fewer than two selected cells yields "". Otherwise only cells typed decimal, int or
        /// double (nullable included) are added through MyFunctions.OndalikSayiOlarak; a value that
        /// fails conversion is logged and skipped. A null format means N2, so cells holding 1.5 and
        /// 2 give "3.50".
        /// </summary>
        public static string SumGridSelectedCell(DataGridView gr, string format)
        {
            string toReturn = "";
            decimal toplam = 0;
            if (gr.SelectedCells.Count <= 1)
            {
                toReturn = "";
            }
            else
            {
                foreach (DataGridViewCell cl in gr.SelectedCells)
                {
                    if ((cl.ValueType == typeof(decimal))
                        || (cl.ValueType == typeof(int))
                        || (cl.ValueType == typeof(double))
                        || ((cl.ValueType == typeof(decimal?))
                        || (cl.ValueType == typeof(int?))
                        || (cl.ValueType == typeof(double?)))
                        )
                    {
                        try
                        {
                            toplam += MyFunctions.OndalikSayiOlarak(cl.Value);
                        }
                        catch
                        {
                            Console.WriteLine("Grid Conv err. " + cl.ValueType);
                        }
                    }
                }
                if (format == null)
                {
                    toReturn = toplam.ToString("N2");
                }
                else
                {
                    toReturn = toplam.ToString(format);
                } 
            }
            return toReturn;
        }
        public static int CokluYapistir(DataGridView gr, bool clpBrd, string deger)
        {
            if(gr.SelectedCells.Count >= 1)
            {
                foreach(DataGridViewCell cell in gr.SelectedCells)
                {
                }
            }
            return 1;
        }
        /// <summary>
        /// Writes pasted text into one cell, converted to the cell's ValueType. Returns 0 only when
        /// the cell is read-only or not in a DataGridViewTextBoxColumn, and otherwise 1. That
        /// includes cases where conversion failed or the type matched no branch and the cell was
        /// left unchanged. Nullable DateTime is handled, but plain DateTime is not.
        /// </summary>
        public static int CellTextBoxDegerYapistir(DataGridViewCell Cell, string deger)
        {   
            if (Cell.ReadOnly)
            {
                return 0;
            }
            if (!(Cell.OwningColumn is DataGridViewTextBoxColumn))
            {
                return 0;
            }

            if ((Cell.ValueType == typeof(decimal)) || (Cell.ValueType == typeof(decimal?)))
            {
                try
                {
                    Cell.Value = MyFunctions.OndalikSayiOlarak(deger);
                }
                catch
                { ;}
            }
            else if ((Cell.ValueType == typeof(int)) || (Cell.ValueType == typeof(int?)))
            {
                try
                {
                    Cell.Value = MyFunctions.TamSayiOlarak(deger);
                }
                catch
                { ;}
            }
            else if ((Cell.ValueType == typeof(double)) || (Cell.ValueType == typeof(double?)))
            {
                try
                {
                    Cell.Value = Convert.ToDouble(deger);
                }
                catch
                { ;}
            }
            else if (Cell.ValueType == typeof(string))
            {
                try
                {
                    Cell.Value = deger;
                }
                catch
                { ;}
            }
            else if (Cell.ValueType == typeof(DateTime?))
            {
                try
                {
                    Cell.Value = MyFunctions.TarihOlarak(deger);
                }
                catch
                { ;}
            }
            return 1;
        }

        #endregion

        #region Grid_Islemler
        /// <summary>
        /// Totals one column over every row in gr.Rows, and col takes precedence over colIndex.
        /// Values go through MyFunctions.OndalikSayiOlarak, and any exception it throws is not
        /// caught here.
        /// </summary>
        public static decimal KolonTopla(DataGridView gr, DataGridViewColumn col, int colIndex)
        {
            int colInd = -1;
            if (col != null)
            {
                colInd = col.Index;
            }
            else
            {
                colInd = colIndex;
            }
            decimal total = 0;
            foreach (DataGridViewRow rw in gr.Rows)
            {
                total += MyFunctions.OndalikSayiOlarak(rw.Cells[colInd].Value);
            }
            return total;
        }

        /// <summary>
        /// Joins, with commas, the id text of rows whose selection cell converts to 1, so checked
        /// ids 3 and 7 give "3,7". A check box holding true converts to 1 and null converts to 0.
        /// Returns null, not "", when no row is checked.
        /// </summary>
        public static string SeciliIdList(DataGridView gr, DataGridViewColumn colSecim, DataGridViewColumn colIndex)
        {
            string toReturn = null;
            foreach (DataGridViewRow rw in gr.Rows)
            {
                if (Convert.ToUInt32(rw.Cells[colSecim.Index].Value) == 1)
                {
                    // Appending to null yields just the string, so the first id gets no leading
                    // comma.
                    if (toReturn == null)
                    {
                        toReturn += MyFunctions.MetinOlarak(rw.Cells[colIndex.Index].Value);
                    }
                    else
                    {
                        toReturn += "," + MyFunctions.MetinOlarak(rw.Cells[colIndex.Index].Value); 
                    }
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Same selection rule as SeciliIdList, but returns the id texts as a list, which is empty
        /// when nothing is checked.
        /// </summary>
        public static List<string> SeciliIdList2(DataGridView gr, DataGridViewColumn colSecim, DataGridViewColumn colIndex)
        {
            List<string> toReturn = new List<string>();
            foreach (DataGridViewRow rw in gr.Rows)
            {
                if (Convert.ToUInt32(rw.Cells[colSecim.Index].Value) == 1)
                {
                    toReturn.Add(MyFunctions.MetinOlarak(rw.Cells[colIndex.Index].Value)); 
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Same selection rule, with each id read through Convert.ToInt32, so a null id becomes 0
        /// and non-integer text throws.
        /// </summary>
        public static List<int> SeciliIdList3(DataGridView gr, DataGridViewColumn colSecim, DataGridViewColumn colIndex)
        {
            List<int> toReturn = new List<int>();
            foreach (DataGridViewRow rw in gr.Rows)
            {
                if (Convert.ToUInt32(rw.Cells[colSecim.Index].Value) == 1)
                {
                    toReturn.Add(Convert.ToInt32(rw.Cells[colIndex.Index].Value)); 
                }
            }
            return toReturn;
        }
        #endregion


    }
}
