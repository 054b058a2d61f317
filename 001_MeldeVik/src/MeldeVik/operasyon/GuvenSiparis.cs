/*
 * Produces SQL and HQL filter fragments that restrict order queries by the user's rights, plus a
 * cached order lock date. Each builder reads static right flags from SiparisYetkileri and
 * KartHesapYetkileri and leaves out any condition the user holds full rights for. An empty string
 * therefore means no restriction at all. The SQL builders use table names such as kull_grup, while
 * the HQL builder uses entity names such as KullGrup. The alias passed in tbAlias is placed in
 * front of every filtered column. SiparisKilitTarih keeps its result in a static field shared by
 * all callers.
 */
using System;
using System.Linq;
using MeldeVik.utils;
using static MeldeVik.utils.GuvenOzelYetkiler;
using prj1;
using prj1.utils;
using Npgsql;

namespace MeldeVik.operasyon
{
    public class GuvenSiparis
    {
        public static string GetSiparisSQLGuvenlikKosulu(string userkodu, string tbAlias)
        {
            // Starts empty rather than with a neutral condition, so a user with every full right
            // gets an empty string and the wrapping at the end is skipped.
            string filtre = "";
      
            if (SiparisYetkileri.SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU== 0)
            {
                // AND is added only before the second and later conditions, so the combined string
                // never starts with a dangling AND.
                if (filtre != "")
                    filtre += " and ";
                // A row passes if it has no representative group (NULL), if the user belongs to
                // that group directly, or if one of the user's groups has a read grant (oku = 1)
                // on it in guven_mus_tems_grp_yetki.
                filtre += string.Format(@" ({0}.musteritemsgrupid in    
                    (
 	                    (select kullgrupid from kull_grup kg 
		                    where     
	                       -- (musteritemsilcisi > 0 and musteritemsilcisi <= 3) and
   			                      ((kullgrupid in (select gy.kayitkullgrupid from guven_mus_tems_grp_yetki gy 
     			 	                    WHERE gy.kullgrupid in 
				    	                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} )
                                        and oku = 1 )
		                        or kg.kullgrupid in 
    			                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} ))))
                    )
                    or {0}.musteritemsgrupid is null
                    )  
                    ", tbAlias, userkodu.EscapeText());
            }

            if (SiparisYetkileri.SP_TAM_YETKI_KAR_MERKEZI == 0)
            {
                if (filtre != "")
                    filtre += " and ";

                // A row passes if it has no profit centre (NULL), or if one of the user's groups
                // has a read grant (oku = 1) on that profit centre.
                filtre += string.Format(@"  ({0}.karmerkezid 
	                    in (select karmerkezid from guven_kull_grup_kar_mer_yetki 
	                    where kullgrupid in 
		                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1})	
		                    and oku = 1
	                    )
	                    or {0}.karmerkezid is null
                    ) ", tbAlias, userkodu.EscapeText());
            }

            if (KartHesapYetkileri.HESAP_KARTI_SINIRLI_ERISIM == 1)
            {
                if (filtre != "")
                    filtre += " and ";

                // The user for this condition comes from GuvenlikUtil.LoggedUser, not from the
                // userkodu parameter, and the column is given as a full alias.column path.
                filtre += GuvenHesapKarti.GetSiparisSqlKosulHesapKartiSinirli(tbAlias+".musterikartkodu", GuvenlikUtil.LoggedUser);
            }

            // Wraps the collected conditions as "AND (responsible OR (conditions))". A row whose
            // operations-responsible user is this user, or a user listed for them in
            // guven_sp_oper_sor_yetkileri, passes even when it fails every other condition.
            // Because of the leading AND, the caller must append the result after an existing
            // WHERE clause.
            if (filtre != "")
                filtre = string.Format(@" AND ( {0}.opsorumlusuuserkodu = any (ARRAY( ( 
                                        select {1}
                                        union
                                        select y.sorumluuserkodu from guven_sp_oper_sor_yetkileri y
                                        where y.yetkiuserkodu = {1}  )))", tbAlias, userkodu.EscapeText(1)) +
                                        " or ("+ filtre + ") "+
                                        " ) ";

            return filtre;
        }



        /// <summary>
        /// HQL counterpart of GetSiparisSQLGuvenlikKosulu. Each piece begins with " and ", and
        /// there is no responsible-user bypass and no account-card condition.
        /// </summary>
        public static string GetSiparisHQLGuvenlikKosulu(string userkodu, string tbAlias)
        {
            string filtre = "";

            if (SiparisYetkileri.SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU == 0)
            {
                // Unlike the SQL version, the group must also have musteritemsilcisi > 0 here.
                // Rows with a NULL group still pass.
                filtre = string.Format(@" and (
                            {0}.musteritemsgrupid in    
                                (
 	                                (select kullgrupid from KullGrup kg 
		                                where musteritemsilcisi > 0
   			                                 and ((kullgrupid in (select gy.kayitkullgrupid from GuvenMusTemsGrpYetki gy 
     			 	                             WHERE gy.kullgrupid in 
				    	                            (SELECT kullgrupid from KullGrupInd where userkodu = {1} ) 
                                                and oku = 1 )
		                                or kg.kullgrupid in 
    			                            (SELECT kullgrupid from KullGrupInd where userkodu = {1} ))))	                                            
                                )
                            or {0}.musteritemsgrupid is null                        
                        )
                    ", tbAlias, userkodu.EscapeText());
            }

            if (SiparisYetkileri.SP_TAM_YETKI_KAR_MERKEZI == 0)
            {
                filtre += string.Format(@" and 
                        ({0}.karmerkezid 
	                        in (select karmerkezid from GuvenKullGrupKarMerYetki 
	                        where kullgrupid in 
		                        (SELECT kullgrupid from KullGrupInd where userkodu = {1})	
		                        and oku = 1
	                        )
	                        or {0}.karmerkezid is null
                        )
                    ", tbAlias, userkodu.EscapeText());
            }

            if (SiparisYetkileri.SP_TAM_YETKI_KAR_MERKEZI == 0)
            {
                filtre += string.Format(@"   and 
                                ({0}.karmerkezid 
	                                in (select karmerkezid from GuvenKullGrupKarMerYetki 
	                                where kullgrupid in 
		                                (SELECT kullgrupid from KullGrupInd where userkodu = {1})	
		                                and oku = 1
	                                )
	                                or {0}.karmerkezid is null
                        ) ", tbAlias, userkodu.EscapeText());
            }

            return filtre;
        }

        /// <summary>
        /// Returns empty when the user has full group rights and the group filter otherwise, as
        /// GetSiparisSQLGuvenlikKosulu does.
        /// </summary>
        public static string GetSiparisSQLTemsGrupKosulu(string userkodu, string tbAlias)
        {
            // Tests > 0, whereas GetSiparisSQLGuvenlikKosulu tests == 0. Only positive flag values
            // skip the filter here.
            if (SiparisYetkileri.SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU > 0)
            {
                return "";
            }

            // Filters the alias's kullgrupid rather than musteritemsgrupid. It only allows groups
            // with musteritemsilcisi from 1 to 3, does not require oku = 1 on the grant, and does
            // not let NULL pass.
            return string.Format(@" and {0}.kullgrupid in (select kullgrupid from kull_grup kg 
		                    where     
	                        (musteritemsilcisi > 0 and musteritemsilcisi <= 3)
   			                     and ((kullgrupid in (select gy.kayitkullgrupid from guven_mus_tems_grp_yetki gy 
     			 	                    WHERE gy.kullgrupid in 
				    	                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} ) )
		                        or kg.kullgrupid in 
    			                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} ))))

                    ", tbAlias, userkodu.EscapeText());
        }

        public static string GetSiparisSQLTemsKullKosulu(string userkodu, string tbAlias)
        {
            if (SiparisYetkileri.SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU > 0)
            {
                return "";
            }

            // Keeps rows whose userkodu belongs to any member of the representative groups that
            // GetSiparisSQLTemsGrupKosulu would allow, with the same 1 to 3 range and no oku
            // check.
            return string.Format(@" and {0}.userkodu in (select userkodu from kull_grup_ind where kullgrupid IN 
 	                    (select kullgrupid from kull_grup kg 
		                    where     
	                        (musteritemsilcisi > 0 and musteritemsilcisi <= 3)
   			                     and ((kullgrupid in (select gy.kayitkullgrupid from guven_mus_tems_grp_yetki gy 
     			 	                    WHERE gy.kullgrupid in 
				    	                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} ) )
		                        or kg.kullgrupid in 
    			                    (SELECT kullgrupid from kull_grup_ind where userkodu = {1} )))))
                    ", tbAlias, userkodu.EscapeText());
        }

        public static string GetSiparisSQLKarMerkeziKosulu(string userkodu, string tbAlias)
        {
            if (SiparisYetkileri.SP_TAM_YETKI_KAR_MERKEZI > 0)
                return "";

            // Same profit-centre condition as in GetSiparisSQLGuvenlikKosulu, but with its own
            // leading " and ". It is empty when the flag is positive.
            return string.Format(@" and 
                        ({0}.karmerkezid 
	                        in (select karmerkezid from guven_kull_grup_kar_mer_yetki 
	                        where kullgrupid in 
		                        (SELECT kullgrupid from kull_grup_ind where userkodu = {1})	
		                        and oku = 1
	                        )
	                        or {0}.karmerkezid is null
                        )
                    ", tbAlias, userkodu.EscapeText());
        }


        /// <summary>
        /// Holds the lock date for the whole process. It stays null until the first call to
        /// SiparisKilitTarih.
        /// </summary>
        private static DateTime? siparisKilitZamani = null;
        public static DateTime? SiparisKilitTarih(bool dbKontrol, NpgsqlConnection conn)
        {
            // Recomputes on the first call or whenever dbKontrol is true. Otherwise the cached
            // value is returned even if the month has changed since.
            if (siparisKilitZamani == null || dbKontrol )
            {
                DateTime dt = MyDBUtils.GetDbDateTime(conn).Date;
                // The day of the database date decides the branch. With SP_KILIT_GUN at 5, a
                // database date on the 3rd takes the previous-month branch and one on the 10th
                // takes the current-month branch.
                if (dt.Day < OperasyonUtils.SP_KILIT_GUN)
                {
                    siparisKilitZamani = dt.AddMonths(-1);
                    siparisKilitZamani = MyFunctions.AyinIlkGunu((DateTime) siparisKilitZamani);
                }
                else
                    siparisKilitZamani = (DateTime?)MyFunctions.AyinIlkGunu(System.DateTime.Now);
            }

            return siparisKilitZamani;
        }


    }



}
