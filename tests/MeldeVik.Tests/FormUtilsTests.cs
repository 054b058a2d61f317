/*
 * Covers the tree loaders for vehicle groups and department units, FormUtils' binding format and
 * parse handlers, master-detail grid loading with saving back through the adapter, and grid
 * selection sums and pasting. The constructor runs before every test, sets tr-TR, and deletes and
 * reinserts fixture rows 8101–8105 in arac_gruplari and 8201–8204 in pers_departman_birimleri.
 * Because the rows are reinserted rather than upserted, each test starts from the same hierarchy
 * even after the grid test renames Filo A to Filo B.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MeldeVik.operasyon;
using MeldeVik.personel;
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Tree loaders, and FormUtils' binding, grid and filter helpers.</summary>
    public class FormUtilsTests
    {
        public FormUtilsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            // Groups: 8101 is the root with children 8102 and 8103; 8104 and the inactive 8105 sit
            // under 8102; altbolgeid is 2, 2, 5, 9 and 2. Units: 8201 is the root with children
            // 8202 and 8203, and 8204 sits under 8202; departmanid is 81, 81, 82 and 83.
            Db.Calistir(@"delete from arac_gruplari where aracgrupid between 8101 and 8105;
                insert into arac_gruplari (aracgrupid, ustaracgrupid, aracgrupadi, sorumluid, aktif, altbolgeid) values
                    (8101, null, 'Tüm Araçlar', 7, 1, 2), (8102, 8101, 'Çekiciler', null, 1, 2), (8103, 8101, 'Kamyonlar', null, 1, 5),
                    (8104, 8102, 'Filo A', null, 1, 9), (8105, 8102, 'Pasif', null, 0, 2);
                delete from pers_departman_birimleri where persdepartmanbirimid between 8201 and 8204;
                insert into pers_departman_birimleri (persdepartmanbirimid, ustdepartmanbirimid, departmanbirimadi, personelid, aktif, departmanid) values
                    (8201, null, 'Genel Müdürlük', 5, 1, 81), (8202, 8201, 'Muhasebe', null, 1, 81), (8203, 8201, 'Atölye', null, 1, 82),
                    (8204, 8202, 'Bordro', null, 1, 83)");
        }

        /// <summary>
        /// Renders a tree as "Text &gt; (children)" recursively, so a whole hierarchy can be
        /// compared as one string.
        /// </summary>
        static string Agac(TreeNodeCollection n)
        {
            return string.Join(", ", n.Cast<TreeNode>().Select(t => t.Text + (t.Nodes.Count > 0 ? " > (" + Agac(t.Nodes) + ")" : "")));
        }

        [Fact]
        public void Agaclar_ust_alt_iliskisiyle_yuklenir()
        {
            TreeView tv = new TreeView();
            // With 2 as the last argument the loader returns 0; Kamyonlar (altbolgeid 5) and the
            // inactive Pasif are left out, while Filo A (altbolgeid 9) still shows under
            // Çekiciler.
            Assert.Equal(0, aracgruputils.AgacYukle(8101, tv, Db.Genel, 1, 2));
            Assert.Equal("Tüm Araçlar > (Çekiciler > (Filo A))", Agac(tv.Nodes));
            Assert.Equal(7, ((AracGrupTag)tv.Nodes[0].Tag).sorumluId);
            Assert.Equal("Filo A", aracgruputils.AgacGrupAra(tv.Nodes, 8104).Text);
            // With -1 as the last argument the loader returns -1 and leaves the tree empty.
            Assert.Equal(-1, aracgruputils.AgacYukle(8101, tv, Db.Genel, 1, -1));
            Assert.Empty(tv.Nodes);

            // The same checks for units with 81: Atölye (departmanid 82) is left out, while Bordro
            // (83) shows under Muhasebe.
            Assert.Equal(0, PersDepartmanBirimUtils.AgacYukle(8201, tv, Db.Genel, 1, 81));
            Assert.Equal("Genel Müdürlük > (Muhasebe > (Bordro))", Agac(tv.Nodes));
            Assert.Equal(5, ((PersDepartmanBirimTag)tv.Nodes[0].Tag).PersonelId);
            Assert.Equal("Bordro", PersDepartmanBirimUtils.AgacGrupAra(tv.Nodes, 8204).Text);
            Assert.Equal(-1, PersDepartmanBirimUtils.AgacYukle(8201, tv, Db.Genel, 1, -1));

            // Rows of (id, parent id, text), parents first, under a root of the caller's or a new one.
            const string sql = "select aracgrupid, ustaracgrupid, aracgrupadi from arac_gruplari where aracgrupid between 8102 and 8105 order by coalesce(nullif(ustaracgrupid, 8101), aracgrupid), aracgrupid";
            // The root's tag carries id "8101", so rows whose parent is 8101 attach under it. The
            // order by keys rows with parent 8101 by their own id and the others by their parent:
            // 8102→8102, 8104→8102, 8105→8102, 8103→8103, so each parent comes before its
            // children.
            TreeNode kok = new TreeNode("Araçlar") { Tag = new AgacUtils.TreeTag("8101", null, null) };
            // This loader applies no aktif filter, so Pasif is included.
            Assert.Equal(0, AgacUtils.AgacYukle(tv, sql, Db.Genel.myDBUtils.GetConn(), kok, null));
            Assert.Equal("Araçlar > (Çekiciler > (Filo A, Pasif), Kamyonlar)", Agac(tv.Nodes));
            Assert.Equal("Pasif", AgacUtils.AgacDugumBul(tv.Nodes, "8105").Text);
            // With no root node and "8101" given as the root id, a new root is made, and its text
            // is empty, as the expected string shows.
            AgacUtils.AgacYukle(tv, sql, Db.Genel.myDBUtils.GetConn(), null, "8101");
            Assert.Equal(" > (Çekiciler > (Filo A, Pasif), Kamyonlar)", Agac(tv.Nodes));
        }

        [Fact]
        public void Baglama_donusumleri_kulturle_bicimlenir()
        {
            // Loads the program parameters into Ayarlar first; the expected strings below assume
            // those settings together with tr-TR.
            Db.Genel.ayarlar.prmYukle(Db.Genel);
            ConvertEventArgs e = new ConvertEventArgs(1234.5m, typeof(string));
            // 1234.5 becomes "1.234,50": dot for thousands, comma for decimals, two decimals.
            FormUtils.FormatSayi(null, e);
            Assert.Equal("1.234,50", e.Value);
            e = new ConvertEventArgs("1.234,50", typeof(decimal));
            FormUtils.ParseSayi(null, e);
            Assert.Equal(1234.50m, e.Value);
            // An empty string parses to 0.
            e = new ConvertEventArgs("", typeof(decimal));
            FormUtils.ParseSayi(null, e);
            Assert.Equal(0m, e.Value);
            // 0.256 becomes "%26", rounded to a whole percent; FormatTamSayi rounds 1234.6 to
            // "1.235" and leaves DBNull as it is.
            e = new ConvertEventArgs(0.256, typeof(string));
            FormUtils.FormatYuzdelik(null, e);
            Assert.Equal("%26", e.Value);
            e = new ConvertEventArgs(1234.6, typeof(string));
            FormUtils.FormatTamSayi(null, e);
            Assert.Equal("1.235", e.Value);
            e = new ConvertEventArgs(DBNull.Value, typeof(string));
            FormUtils.FormatTamSayi(null, e);
            Assert.Equal(DBNull.Value, e.Value);
            e = new ConvertEventArgs(new DateTime(2024, 3, 5), typeof(string));
            FormUtils.FormatTarih(null, e);
            // Compared with the culture's short date pattern rather than a fixed string.
            Assert.Equal(new DateTime(2024, 3, 5).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), e.Value);

            // The grid percent handlers keep one decimal: 0.125 formats as "%12,5" and parses back
            // to the double 0.125.
            DataGridViewCellFormattingEventArgs f = new DataGridViewCellFormattingEventArgs(0, 0, 0.125, typeof(string), new DataGridViewCellStyle());
            FormUtils.DataGridViewCellFormatYuzdelik(null, f);
            Assert.Equal("%12,5", f.Value);
            DataGridViewCellParsingEventArgs p = new DataGridViewCellParsingEventArgs(0, 0, "%12,5", typeof(decimal), new DataGridViewCellStyle());
            FormUtils.DataGridViewCellParseYuzdelik(null, p);
            Assert.Equal(0.125, p.Value);
        }

        [Fact]
        public void Izgaralar_yuklenir_bagli_ayrinti_ustu_izler_ve_kaydeder()
        {
            // GridYukle and DetayGridYukle take the form that holds both grids.
            Form fm = new Form();
            DataGridView grUst = new DataGridView(), grAlt = new DataGridView();
            fm.Controls.Add(grUst);
            fm.Controls.Add(grAlt);
            NpgsqlConnection c = Db.Genel.myDBUtils.GetConn();
            DataSet ds = new DataSet();
            NpgsqlDataAdapter adpUst = null, adpAlt = null;
            BindingManagerBase bmUst = null, bmAlt = null;
            // The ref arguments come back filled: ds gets table "grup", and the adapter and
            // binding manager are set. The detail call adds table "alt" and relation "grup_alt",
            // from aracgrupid to ustaracgrupid.
            FormUtils.GridYukle(fm, grUst, "grup", "select aracgrupid, aracgrupadi from arac_gruplari where aracgrupid in (8101, 8102) order by aracgrupid",
                null, ref ds, c, ref adpUst, ref bmUst, 0);
            FormUtils.DetayGridYukle(fm, grAlt, "grup", "alt", "grup_alt", "aracgrupid", "ustaracgrupid",
                "select aracgrupid, ustaracgrupid, aracgrupadi from arac_gruplari where ustaracgrupid in (8101, 8102) order by aracgrupid",
                ds, c, ref adpAlt, ref bmAlt, 1);
            // At position 0 (8101) the detail grid shows 8102 and 8103; after moving to 8102 it
            // shows 8104 and 8105, Filo A first by id.
            Assert.Equal(2, bmUst.Count);
            Assert.Equal(2, bmAlt.Count);
            bmUst.Position = 1;
            Assert.Equal(2, bmAlt.Count);
            Assert.Equal("Filo A", ((DataRowView)bmAlt.Current)["aracgrupadi"]);

            ((DataRowView)bmAlt.Current)["aracgrupadi"] = "Filo B";
            // EndCurrentEdit commits the edit to the DataRow, so Update finds one changed row to
            // write; reading it back from the table confirms the save.
            bmAlt.EndCurrentEdit();
            Assert.Equal(1, adpAlt.Update(ds, "alt"));
            Assert.Equal("Filo B", Oturum.Tablo("select aracgrupadi from arac_gruplari where aracgrupid = 8104").Rows[0][0]);
        }

        [Fact]
        public void Izgara_secimleri_toplanir_ve_yapistirilir()
        {
            // With AllowUserToAddRows off there is no placeholder row to be counted or summed.
            DataGridView gr = new DataGridView { AllowUserToAddRows = false };
            // Mono's cells report the type of their template, not of their column.
            gr.Columns.Add(new DataGridViewCheckBoxColumn { Name = "sec" });
            gr.Columns.Add(new DataGridViewTextBoxColumn { Name = "id", CellTemplate = new DataGridViewTextBoxCell { ValueType = typeof(int) } });
            gr.Columns.Add(new DataGridViewTextBoxColumn { Name = "tutar", CellTemplate = new DataGridViewTextBoxCell { ValueType = typeof(decimal) } });
            // The check cells hold 1, 0 and true; rows 1 and 3 count as selected, giving ids 3 and
            // 12, and KolonTopla sums the whole column: 10.5 + 2 + 1 = 13.5.
            gr.Rows.Add(1, 3, 10.5m);
            gr.Rows.Add(0, 7, 2m);
            gr.Rows.Add(true, 12, 1m);
            new Form().Controls.Add(gr);

            Assert.Equal("3,12", FormUtils.SeciliIdList(gr, gr.Columns["sec"], gr.Columns["id"]));
            Assert.Equal(new[] { "3", "12" }, FormUtils.SeciliIdList2(gr, gr.Columns["sec"], gr.Columns["id"]).ToArray());
            Assert.Equal(new[] { 3, 12 }, FormUtils.SeciliIdList3(gr, gr.Columns["sec"], gr.Columns["id"]).ToArray());
            Assert.Equal(13.5m, FormUtils.KolonTopla(gr, null, 2));

            gr.ClearSelection();
            gr.Rows[0].Cells[2].Selected = true;
            // A single selected cell gives an empty string. With three cells selected the sum is
            // 10.5 + 2 + 7 = "19,50", so the selected id cell is counted too.
            Assert.Equal("", FormUtils.SumGridSelectedCell(gr, null));
            gr.Rows[1].Cells[2].Selected = true;
            gr.Rows[1].Cells[1].Selected = true;
            Assert.Equal("19,50", FormUtils.SumGridSelectedCell(gr, null));

            // "4,25" is parsed under tr-TR into 4.25 and 1 is returned; pasting into the check box
            // cell, or into the read-only id column, returns 0 and leaves the value unchanged.
            Assert.Equal(1, FormUtils.CellTextBoxDegerYapistir(gr.Rows[1].Cells[2], "4,25"));
            Assert.Equal(4.25m, gr.Rows[1].Cells[2].Value);
            Assert.Equal(0, FormUtils.CellTextBoxDegerYapistir(gr.Rows[1].Cells[0], "1"));
            gr.Columns["id"].ReadOnly = true;
            Assert.Equal(0, FormUtils.CellTextBoxDegerYapistir(gr.Rows[1].Cells[1], "9"));
            Assert.Equal(7, gr.Rows[1].Cells[1].Value);
            // CokluYapistir given the single value "5" and false reports 1.
            Assert.Equal(1, FormUtils.CokluYapistir(gr, false, "5"));
        }
    }
}
