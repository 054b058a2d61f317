/*
 * Builds the main menu for the signed-in user from the same guven_form permission data. One query
 * loads the user's tip-2 forms with their flag sets. Each area found then gets a top-level item,
 * and each list action found gets a child link. Items are inserted at index 0, so the last one
 * added ends up first. Nothing is added for anonymous users, and the method always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Syrinx2;
using prj1;
using prj1.utils;
using System.Web.SessionState;
using System.Data;

namespace DalneVio.Code.Security
{
    public class MenuHelper
    {

        public static int MainMenuYukle(Syrinx2.MvcMenu menu)
        {

            Genel genel = WebUtils.GenBase;

            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                DataTable yetkiler = null;
                using (Npgsql.NpgsqlConnection conn = genel.myDBUtils.YeniBaglantiAl())
                {
                    CustomIdentity i = HttpContext.Current.User.ToCustomPrincipal().CustomIdentity;

                    // The inner query ORs the flags of all the user's groups per form, with form
                    // defaults filling null group values. The outer select splits each flag set
                    // into bits: 1 oku, 2 ekle, 4 deg, 8 sil, each turned into 0 or 1 by sign. For
                    // example, kendi = 5 gives kendi_oku 1, kendi_ekle 0, kendi_deg 1 and
                    // kendi_sil 0.
                    yetkiler = MyDBUtils.GetAsTable(@"select guvenformid, formadi, kendi, sign(kendi&1) as kendi_oku, sign(kendi&2) kendi_ekle, sign(kendi&4) kendi_deg, sign(kendi&8) kendi_sil,
                                            genel, sign(genel&1) as genel_oku, sign(genel&2) genel_ekle, sign(genel&4) genel_deg, sign(genel&8) genel_sil,
                                            masrafmerkezi, sign(masrafmerkezi&1) as mm_oku, sign(masrafmerkezi&2) mm_ekle, sign(masrafmerkezi&4) mm_deg, sign(masrafmerkezi&8) mm_sil,
                                            area, controller, action
                                             from (
                                            select f.guvenformid, f.formadi, 
	                                            bit_or (coalesce(y.kendi, f.defkendi)) kendi,
	                                            bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,
	                                            bit_or (coalesce(y.sirket, f.defsirket)) sirket,
	                                            bit_or (coalesce(y.genel, f.defgenel)) genel
	                                            -- bit_or (coalesce(y.aracgrup, f.defaracgrup)) aracgrup
                                                ,f.area, f.controller, f.action
                                            from guven_form f 
                                            inner join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid
                                            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu =" + MyFunctions.EscapeText(i.UserKodu) + @") 
                                              where f.tip = 2 
                                                   group by f.guvenformid, f.formadi, f.area, f.controller, f.action) y ", conn);

                }

                // DataTable.Select filters the loaded rows in memory. Any satinalma form adds the
                // parent item, even when the List child is not granted and the parent ends up with
                // no children.
                if (yetkiler.Select("area = 'satinalma'").Length > 0)
                {

                    Syrinx2.MenuItem mnSatınalma = new Syrinx2.MenuItem("Satın Alma", null);

                    if (yetkiler.Select("area = 'satinalma' and controller='TTeklif' and action = 'List' ").Length > 0)
                    {
                        mnSatınalma.Items.Add(new Syrinx2.MenuItem("Teklif Listesi", "~/satinalma/tteklif/List"));
                    }



                    // Inserting at 0 pushes earlier items down: with all three areas granted, the
                    // order is Doküman, Sipariş, Satın Alma, ahead of any items already in the
                    // menu.
                    menu.Items.Insert(0, mnSatınalma);

                }


                if (yetkiler.Select("area = 'siparis'").Length > 0)
                {

                    Syrinx2.MenuItem mnSipariş = new Syrinx2.MenuItem("Sipariş", null);

                    // The child link needs a row for this exact controller and action; the match
                    // follows the DataTable's case sensitivity, which is off by default.
                    if (yetkiler.Select("area = 'siparis' and controller='Siparis' and action = 'List' ").Length > 0)
                    {
                        mnSipariş.Items.Add(new Syrinx2.MenuItem("Sipariş Listesi", "~/siparis/siparis/List"));
                    }



                    menu.Items.Insert(0, mnSipariş);

                }

                if (yetkiler.Select("area = 'dokuman'").Length > 0)
                {

                    Syrinx2.MenuItem mnDoküman = new Syrinx2.MenuItem("Doküman", null);

                    // The document area follows the same pattern, linking to SozlAracDok/Index.
                    if (yetkiler.Select("area = 'dokuman' and controller='SozlAracDok' and action = 'Index' ").Length > 0)
                    {
                        mnDoküman.Items.Add(new Syrinx2.MenuItem("Araç Doküman Listesi", "~/dokuman/SozlAracDok/Index"));
                    }



                    menu.Items.Insert(0, mnDoküman);

                }

            }

            // The return value carries no information: it is 0 whether or not any items were
            // added.
            return 0;
        }

    }
}
