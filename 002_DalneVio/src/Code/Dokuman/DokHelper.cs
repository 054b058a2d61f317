/*
 * Helpers for the document module. KullaniciOkuYetki reads a user's oku permission for a document
 * type detail from the permission tables. DokUserCredentials and GenerateExportFile connect to a
 * network share with domain credentials loaded through Ayarlar. GenerateExportFile opens an image
 * in the document's directory on that share and writes it as JPEG into the caller's stream.
 */
using Npgsql;
using prj1.utils;
using System;
using System.Linq;
using System.Web;
using static MeldeVik.utils.Dokumanlar;
using MeldeVik.utils;
using System.Data;
using prj1;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;

namespace DalneVio.Code.Dokuman
{
    public class DokHelper
    {
        public static int KullaniciOkuYetki(int dokumantipleridetayid, String userkodu, NpgsqlConnection con)
        {
            // The user's groups come from kull_grup_ind; a permission row must match one of those
            // groups and the given detail id.
            DataTable l_dtKullYetki = MyDBUtils.GetAsTable(String.Format(@"select oku
	                    from guven_dokuman_yonetim_yetki y
                        where y.kullgrupid in 
    		            (select kullgrupid from kull_grup_ind ind where ind.userkodu = {0} ) 
                        and y.dokumantipleridetayid = {1} ", MyFunctions.SQLEscapeText(userkodu, 1), dokumantipleridetayid), con);

            // No row means no permission, returned as 0. With several matching groups only the
            // first row's oku value is used, and the query sets no row order.
            if (l_dtKullYetki.Rows.Count == 0)
                return 0;
            else
                return Convert.ToInt32(l_dtKullYetki.Rows[0][0]);
        }


        public static UNCAccessWithCredentials DokUserCredentials(string map, NpgsqlConnection con)
        {

            UNCAccessWithCredentials nc = new UNCAccessWithCredentials();

            // Called before Ayarlar.NetworkCredentials is read, since the next call uses those
            // values.
            Ayarlar.getDomainInfo(con);
			nc.NetUseWithCredentials(map,
						   Ayarlar.NetworkCredentials.User,
						   Ayarlar.NetworkCredentials.Domain,
						   Ayarlar.NetworkCredentials.Password);

            // The UNC connection is returned undisposed, so the caller owns disposing it.
            return nc;

        }

        public static void GenerateExportFile(MeldeVik.utils.Dokumanlar.Dokuman d, NpgsqlConnection con, ref MemoryStream ms)
        {

            String l_dizin = d.dizin;
            // The using block disposes the share connection only after the image is saved, so the
            // file is read while the connection is live.
            using (UNCAccessWithCredentials nc = new UNCAccessWithCredentials())
            {
                Ayarlar.getDomainInfo(con);
                bool l_DefaultCredentialsOK = nc.NetUseWithCredentials(l_dizin,
                               Ayarlar.NetworkCredentials.User,
                               Ayarlar.NetworkCredentials.Domain,
                               Ayarlar.NetworkCredentials.Password);

                if (l_DefaultCredentialsOK)
                {
                    // The path is dizin + "/" + dosyaAdi. The image is decoded and re-encoded as
                    // JPEG whatever its source format, and is written at ms's current position.
                    using (Bitmap l_bitmap = new Bitmap(l_dizin + "/" + d.dosyaAdi))
                    {
                        l_bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
                else
                {
                    // A failed connection to the directory is reported as an exception, not as an
                    // empty stream.
                    throw new Exception("LOGIN ERROR : Dizine erişilemedi.");
                }

            }

        }

    }
}
