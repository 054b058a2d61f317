-- web: views and functions
SET search_path TO db1, db12008, pg_catalog;

-- Sign-in, menu, documents and the invoice API (the web app's own pages)

-- The web pages whose right a user group is given (guven_kull_grup_form_yetki): tip 2 = a web
-- page, named by its area, controller and action (ActionAccess, GuvenlikUtilsUtils, MenuHelper).
INSERT INTO guven_form (guvenformid, formadi, tip, area, controller, action,
        defkendi, defmasrafmerkezi, defsirket, defgenel, defaracgrup) VALUES
    (9001, 'Sipariş Listesi', 2, 'siparis', 'Siparis', 'List', 0, 0, 0, 0, 0),
    (9002, 'Teklif Listesi', 2, 'satinalma', 'TTeklif', 'List', 0, 0, 0, 0, 0),
    (9003, 'Teklif Detayı', 2, 'satinalma', 'TTeklif', 'DetayList', 0, 0, 0, 0, 0),
    (9004, 'Araç Doküman Listesi', 2, 'dokuman', 'SozlAracDok', 'Index', 0, 0, 0, 0, 0);

-- The Entity Framework pages: orders, supplier quotes, contracted vehicles
