-- core: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- The exchange rate of a currency on a date: TL per unit, the latest rate on or before the date;
-- 1 for TL, NULL when none is recorded. The third argument (the kind of rate) is not used.
CREATE FUNCTION fn_kur_al(p_tarih date, p_parabirimi text, p_tip text) RETURNS numeric
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN coalesce(p_parabirimi, 'TL') IN ('TL', 'TRY') THEN 1::numeric
           ELSE (SELECT k.kur FROM doviz_kurlari k WHERE k.parabirimi = p_parabirimi AND k.tarih <= p_tarih
                 ORDER BY k.tarih DESC LIMIT 1) END
$$;
