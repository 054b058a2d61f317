/*
 * Holds the unit id, personnel id and unit name that the department-unit tree keeps in each node's
 * Tag.
 */
namespace MeldeVik.personel
{
    public class PersDepartmanBirimTag//agac icin ozel tag
    {
        public int PersDepartmanBirimId;
        /// <summary>
        /// Set to -1 when the row's personelid is null.
        /// </summary>
        public int PersonelId;
        public string DepartmanBirimAdi;

        public PersDepartmanBirimTag(int PersDepartmanBirimId, int PersonelId, string DepartmanBirimAdi)
        {
            this.PersDepartmanBirimId = PersDepartmanBirimId;
            this.PersonelId = PersonelId;
            this.DepartmanBirimAdi = DepartmanBirimAdi;
        }


    }
}
