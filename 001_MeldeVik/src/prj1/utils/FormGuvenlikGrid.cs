/*
 * Pairs a DataGridView with the string dbTabloAdi, both stored exactly as the constructor receives
 * them.
 */
using System.Windows.Forms;

namespace prj1.utils
{
    public class FormGuvenlikGrid
    {
        public DataGridView grid;
        public string dbTabloAdi;
        public FormGuvenlikGrid(DataGridView Grid, string DBTabloAdi)
        {
            this.grid = Grid;
            this.dbTabloAdi = DBTabloAdi;
        }
    }
}
