/*
 * Builds SQL text fragments that callers append to the WHERE clauses of queries over account
 * cards, so the rows shown are limited by the current user's permissions. Each builder reads flags
 * from GuvenOzelYetkiler.KartHesapYetkileri, which loads them on first use. For each active
 * restriction it adds one subquery: profit centres readable by the user's groups, the spot
 * customer-group list, or card-specific grants for restricted access. Most fragments start with
 * AND and return an empty string when nothing applies. GetSiparisSqlKosulHesapKartiSinirli instead
 * returns a bare condition. The alias and column names are inserted into the SQL text exactly as
 * given.
 */
using System;
using Npgsql;
using static prj1.utils.Genel;
using prj1.utils;

namespace MeldeVik.utils
{
    public class GuvenHesapKarti
    {
        /// <summary>
        /// This overload checks the hesapkartkodu column of tbAlias and never adds the
        /// restricted-access filter.
        /// </summary>
        public static string GetHesapKartiGuvenlikKosulu(string userkodu, string tbAlias)
        {
            return GetHesapKartiGuvenlikKosulu(userkodu, tbAlias, null);
        }

        /// <summary>
        /// This overload passes sinirliErisimKontrol as false, so only the profit-centre and spot
        /// restrictions can apply.
        /// </summary>
        public static string GetHesapKartiGuvenlikKosulu(string userkodu, string tbAlias, string alanAdi)
        {
            return GetHesapKartiGuvenlikKosulu(userkodu, tbAlias, alanAdi, false);
        }

        /// <summary>
        /// Fragments accumulate in a fixed order: profit centre, then spot, then restricted access.
        /// When none is active the result is empty and the caller's query is unchanged.
        /// </summary>
        public static string GetHesapKartiGuvenlikKosulu(string userkodu, string tbAlias, string alanAdi, bool sinirliErisimKontrol, int karMerkeziYetkiKontrolZorla = 0)
        {
            String str = "";
            if (String.IsNullOrEmpty(alanAdi))
            {
                alanAdi = "hesapkartkodu";
            }
            // Example: flag 1 with force 0 skips the filter, while flag 0, or flag 1 with force 1,
            // adds it. The subquery keeps cards linked to a profit centre that at least one of the
            // user's groups may read (oku = 1).
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_BUTUN_KAR_MERKEZLERI == 0 || karMerkeziYetkiKontrolZorla > 0)
            {
                str += String.Format(@" AND {0}.{2} in
                                        (	
                                        select hy.hesapkartkodu from hesap_kartlari_kar_merk_ind hy
	                                        where hy.karmerkezid in
	                                                            (select karmerkezid from guven_kull_grup_kar_mer_yetki uy
	                                                            where uy.kullgrupid in 
		                                                            (SELECT kullgrupid from kull_grup_ind where userkodu = {1})	
		                                                            and oku = 1
	                                                            )
                                        ) ", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);
            }
            // This keeps cards with karttipi 3 that either belong to a customer group listed in
            // the CARI_GRUP_SIPARIS_SPOT_LISTESI parameter or have no non-cancelled customer in
            // the latest tariff from fn_trf_son_tarifeid. That function always receives the
            // alias's hesapkartkodu column, whatever alanAdi says.
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SADECE_SPOT_KISIT == 1)
            {
                str += String.Format(@" 
                    -- SPOT YETKİ KISITLAMALARI : 
                    and ({0}.{2} 
		                    IN ( SELECT cari_grup_ind.carikodu
		                    FROM cari_grup_ind
		                        WHERE (cari_grup_ind.carigrupid IN ( SELECT parametreler.deger::integer AS deger
		                        FROM parametreler
		                        WHERE parametreler.parametre::text in ('CARI_GRUP_SIPARIS_SPOT_LISTESI'))))
	                    OR ( select p_musterikartkodu from fn_trf_son_tarifeid({0}.hesapkartkodu) where coalesce(p_iptalkodu,0) = 0 ) is null) 
                        AND karttipi = 3            
                    ", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);

            }
            // The placeholder order changes here: {0} is the column, {1} the user code and {2} the
            // alias. The single & evaluates both operands and gives the same result as &&. The
            // filter needs both the stored flag at 1 and a request from the caller.
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SINIRLI_ERISIM == 1 & sinirliErisimKontrol)
            {
                str += String.Format(@"  and (                        
                        exists ( -- hesap icin ozel yetki verilmis olmali
	                        select 1 from guven_snr_grp_hsp_karti_yetki ky_
		                        where ky_.kullgrupid = 
        		                        any(array (select kullgrupid from kull_grup_ind where userkodu = {1}))
		                        and ky_.hesapkartkodu = {2}.{0} 
	                        )
                    )  ", alanAdi, MyFunctions.SQLEscapeText(userkodu, 1), tbAlias);
            }
            return str;
        }

        /// <summary>
        /// This returns an empty string, skipping every restriction, when
        /// HESAP_KARTI_CARI_HAREKET_TAM_YETKI is 1. Otherwise it adds the same three optional
        /// fragments as GetHesapKartiGuvenlikKosulu and then always appends the customer-group
        /// filter below.
        /// </summary>
        public static string GetHesapKartiCariHesapGuvenlikKosulu(string userkodu, string tbAlias, string alanAdi, bool sinirliErisimKontrol = false, int karMerkeziYetkiKontrolZorla = 0)
        {
            String str = "";
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_CARI_HAREKET_TAM_YETKI == 1)
            {
                return str;
            }
            if (String.IsNullOrEmpty(alanAdi))
            {
                alanAdi = "hesapkartkodu";
            }
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_BUTUN_KAR_MERKEZLERI == 0 || karMerkeziYetkiKontrolZorla > 0)
            {
                str += String.Format(@" AND {0}.{2} in
                                        (	
                                        select hy.hesapkartkodu from hesap_kartlari_kar_merk_ind hy
	                                        where hy.karmerkezid in
	                                                            (select karmerkezid from guven_kull_grup_kar_mer_yetki uy
	                                                            where uy.kullgrupid in 
		                                                            (SELECT kullgrupid from kull_grup_ind where userkodu = {1})	
		                                                            and oku = 1
	                                                            )
                                        ) ", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);
            }
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SADECE_SPOT_KISIT == 1)
            {
                str += String.Format(@" 
                    -- SPOT YETKİ KISITLAMALARI : 
                    and ({0}.{2} 
		                    IN ( SELECT cari_grup_ind.carikodu
		                    FROM cari_grup_ind
		                        WHERE (cari_grup_ind.carigrupid IN ( SELECT parametreler.deger::integer AS deger
		                        FROM parametreler
		                        WHERE parametreler.parametre::text in ('CARI_GRUP_SIPARIS_SPOT_LISTESI'))))
	                    OR ( select p_musterikartkodu from fn_trf_son_tarifeid({0}.hesapkartkodu) where coalesce(p_iptalkodu,0) = 0 ) is null) 
                        AND karttipi = 3            
                    ", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);

            }
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SINIRLI_ERISIM == 1 & sinirliErisimKontrol)
            {
                str += String.Format(@"  and (                        
                        exists ( -- hesap icin ozel yetki verilmis olmali
	                        select 1 from guven_snr_grp_hsp_karti_yetki ky_
		                        where ky_.kullgrupid = 
        		                        any(array (select kullgrupid from kull_grup_ind where userkodu = {1}))
		                        and ky_.hesapkartkodu = {2}.{0} 
	                        )
                    )  ", alanAdi, MyFunctions.SQLEscapeText(userkodu, 1), tbAlias);
            }

            // The recursive CTE starts from the customer groups granted to any of the user's
            // groups. It then keeps adding groups whose ustcarigrupid is already in the tree, so a
            // grant on a group covers all its descendants. Example: a grant on 10, with 11 under
            // 10 and 12 under 11, yields 10, 11 and 12. With no grants the array is empty, and =
            // ANY of an empty array is false, so no row passes.
            str += String.Format(@"
            AND {0}.{1} = ANY(ARRAY
                 (
                     select i.carikodu from cari_grup_ind i

                     where i.carigrupid in 

                     (
                         WITH RECURSIVE carigruptree as (
                             SELECT carigrupid, ustcarigrupid, '' || g.grupadi as carigrupadi

                                 FROM cari_grup g

                                 WHERE carigrupid IN(
                                     SELECT y.carigrupid

                                     from guven_carigrup_kullgrup_yetki y, kull_grup_ind ind

                                     where y.kullgrupid = ind.kullgrupid

                                     and ind.userkodu = {2}
                                 )

                             UNION

                             SELECT ag.carigrupid, ag.ustcarigrupid, agt.carigrupadi || ' > ' || ag.grupadi as carigrupadi

                                 FROM carigruptree agt, cari_grup ag where agt.carigrupid = ag.ustcarigrupid)

                         SELECT carigrupid FROM carigruptree a
                     )
                                                        ) )
                ", tbAlias, alanAdi, MyFunctions.SQLEscapeText(userkodu, 1));

            return str;
        }

        /// <summary>
        /// This applies only the spot restriction, on the hesapkartkodu column of tbAlias. It
        /// returns an empty string when HESAP_KARTI_SADECE_SPOT_KISIT is not 1.
        /// </summary>
        public static string GetHesapKartiSiparisSQLGuvenlikKosulu(string userkodu, string tbAlias)
        {
            String str = "";
            
            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SADECE_SPOT_KISIT == 1)
            {
                str += String.Format(@" 
                    -- SPOT YETKİ KISITLAMALARI : 
                    and ({0}.hesapkartkodu 
		                    IN ( SELECT cari_grup_ind.carikodu
		                    FROM cari_grup_ind
		                        WHERE (cari_grup_ind.carigrupid IN ( SELECT parametreler.deger::integer AS deger
		                        FROM parametreler
		                        WHERE parametreler.parametre::text in ('CARI_GRUP_SIPARIS_SPOT_LISTESI'))))
	                    OR ( select p_musterikartkodu from fn_trf_son_tarifeid(hesapkartkodu) where coalesce(p_iptalkodu,0) = 0 ) is null) 
                        AND karttipi = 3            
                    ", tbAlias, MyFunctions.EscapeText(userkodu));

            }
            return str;
        }

        /// <summary>
        /// The result has no leading AND, so the caller must supply the connective. When the flag
        /// is not 1 the method returns two spaces rather than an empty string. alanAdi is inserted
        /// verbatim and must be a complete column reference.
        /// </summary>
        public static string GetSiparisSqlKosulHesapKartiSinirli(string alanAdi, string userKodu)
        {
            string str = "  ";

            if (GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SINIRLI_ERISIM == 1)
            {
                // Even with the cached flag at 1, the condition checks again in the database. A
                // row passes when none of the user's groups holds HESAP_KARTI_SINIRLI with yetki1
                // = 1. It also passes when one of the user's groups has a grant for that specific
                // card.
                str = String.Format(@"  (NOT EXISTS( 
	                    select 1 from guven_kull_grup_ozel_yetki y_, kull_grup_ind g_
  	                    where y_.kullgrupid = g_.kullgrupid 
                          and g_.userkodu = {1}
                          AND y_.guvenozelyetkikodu = 'HESAP_KARTI_SINIRLI'
                          AND y_.yetki1 = 1
                        )
                        or 
                        exists ( -- hesap icin ozel yetki verilmis olmali
	                        select 1 from guven_snr_grp_hsp_karti_yetki ky_
		                        where ky_.kullgrupid = 
        		                        any(array (select kullgrupid from kull_grup_ind where userkodu = {1}))
		                        and ky_.hesapkartkodu = {0} 
	                        )
                    )  ", alanAdi, MyFunctions.SQLEscapeText(userKodu, 1));
            }
            return str;
        }
    }
}
