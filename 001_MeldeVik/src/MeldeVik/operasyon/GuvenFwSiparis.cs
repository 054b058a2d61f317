/*
 * Builds a SQL WHERE fragment that limits forwarder order rows to those the given user may see. It
 * starts from " 1=1 ", so callers can always append it after WHERE or AND. When
 * FW_BUTUN_KAYTILARI_GORME is nonzero, the fragment matches every row.
 */
using System.Linq;
using MeldeVik.utils;
using static MeldeVik.utils.GuvenOzelYetkiler;
using prj1.utils;

namespace MeldeVik.operasyon
{
    public class GuvenFwSiparis
    {

        public static string FWGuvenlikKosulSQL(string userkodu, string tbAlias)
        {
            string filtre = " 1=1 ";

            if (ForrwarderYetkileri.FW_BUTUN_KAYTILARI_GORME == 0)
            {
                // The parenthesis opened here is closed by the next fragment, so the two appends
                // must stay together. A row passes if its representative is the user, or if its
                // group has fwmusteritemsilcisi > 0 and one of the user's groups holds a read
                // grant (oku = 1) on that group.
                filtre += string.Format(" and ( ( {0}.musteritemsuserkodu = {1} ) ", tbAlias, userkodu.EscapeText(1));
                filtre += string.Format(@"  OR ( {0}.musteritemsgrupid in                        
                            (select kullgrupid from kull_grup kg 
                                where     
                                (fwmusteritemsilcisi > 0)
                                                     
                                     and ((kullgrupid in (select gy.kayitkullgrupid from guven_mus_tems_grp_yetki gy 
                                            WHERE gy.kullgrupid in 
                                                (SELECT kullgrupid from kull_grup_ind where userkodu = {1} )
                                            and oku = 1 )
                                    /*or kg.kullgrupid in 
                                        (SELECT kullgrupid from kull_grup_ind where userkodu = '{1}' )*/
                                        )))                             
                                    )
                                )
                            ", tbAlias, (userkodu.EscapeText(1)));
            }
            return filtre;
        }



    }



}
