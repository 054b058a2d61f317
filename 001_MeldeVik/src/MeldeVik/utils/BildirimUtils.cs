/*
 * Sends queued e-mail notifications and holds the mail and SMS settings they need. The static
 * properties read their values lazily from the PARAMETRELER table. An e-mail property calls
 * ePostaBilgiYukle while eposta is null, and an SMS property calls SMSBilgiYukle while its own
 * field is null. EPostaGonder moves each notification from sending to ordinary recipients, to
 * marked sent, to mailing its feedback recipients, and writes each recipient's outcome to
 * bl_bildirim_alicilar. AkislariBasaSar rewinds the streams of a reused message before every send.
 */
using System;
using System.Net.Mail;
using System.Net;
using prj1;
using prj1.utils;

namespace MeldeVik.utils
{
  public  class BildirimUtils
    {
      /// <summary>
      /// All six e-mail setting getters test this field, so the other e-mail fields are loaded only
      /// together with it.
      /// </summary>
      static string eposta;
      public static string Eposta
      {
          get
          {
              // If PARAMETRELER has no BL_EPOSTA row, the load puts null back here, so every later
              // get of any e-mail setting queries the table again.
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.eposta;
          }
          // While eposta is still null, a value assigned through any of these setters is
          // overwritten by the next get, because that get reloads all six settings.
          set { BildirimUtils.eposta = value; }
      }
      static  string sifre;
      public static  string Sifre
      {
          get
          {
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.sifre;
          }
          set { BildirimUtils.sifre = value; }
      }
      static  string smtpServer;
      public static  string SmtpServer
      {
          get
          {
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.smtpServer;
          }
          set { BildirimUtils.smtpServer = value; }
      }
      static  int port;
      /// <summary>
      /// Port becomes -1 when BL_PORT is missing; a present value must convert to an integer, or
      /// the load throws.
      /// </summary>
      public static  int Port
      {
          get
          {
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.port;
          }
          set { BildirimUtils.port = value; }
      }
      static  string sender;
      public static  string Sender
      {
          get
          {
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.sender;
          }
          set { BildirimUtils.sender = value; }
      }
      static  string user;
      public static  string User
      {
          get
          {
              if (eposta == null)
              {
                  ePostaBilgiYukle();
              }
              return BildirimUtils.user;
          }
          set { BildirimUtils.user = value; }
      }
      static string smsUSerName;
      /// <summary>
      /// The user name and the password each check their own field, but SMSBilgiYukle refills both,
      /// so reading either one loads the pair.
      /// </summary>
      public static string SmsUSerName
      {
          get
          {
              if (smsUSerName == null)
              {
                  SMSBilgiYukle();
              }
              return BildirimUtils.smsUSerName;
          }
          set { BildirimUtils.smsUSerName = value; }
      }

      static string smsPassword;
      public static string SmsPassword
      {
          get
          {
              if (smsPassword == null)
              {
                  SMSBilgiYukle();
              }
              return BildirimUtils.smsPassword;
          }
          set { BildirimUtils.smsPassword = value; }
      }
      
      /// <summary>
      /// Reads every 'BİLGİ' parameter row in one query and picks the mail settings out of it in
      /// memory. Each setting takes the deger column of the first row with a matching parametre, or
      /// null (-1 for the port) when there is none. Assigning through the properties is harmless,
      /// since the setters never trigger loading. Always returns 0.
      /// </summary>
      public static int ePostaBilgiYukle()
      {
          
          //KULLANICI TANIM
          
          System.Data.DataTable tbl = prj1.utils.Genel.GenelStatic.myDBUtils.GetAsTable("SELECT * FROM PARAMETRELER WHERE tip = 'BİLGİ'");
          // DataTable.Select filters rows already in memory and runs no further query.
          System.Data.DataRow[] rws = tbl.Select("parametre = 'BL_EPOSTA' ");
          if (rws.Length > 0)
          {
              Eposta = System.Convert.ToString(rws[0]["deger"]);
          }
          else
          {
              Eposta = null;
          }
          rws = tbl.Select("parametre = 'BL_SIFRE' ");
          if (rws.Length > 0)
          {
              Sifre = System.Convert.ToString(rws[0]["deger"]);
          }
          else
          {
              Sifre = null;
          }
          rws = tbl.Select("parametre = 'BL_PORT' ");
          if (rws.Length > 0)
          {
              Port = System.Convert.ToInt32(rws[0]["deger"]);
          }
          else
          {
              Port = -1;
          }
          rws = tbl.Select("parametre = 'BL_SMTP_SERVER' ");
          if (rws.Length > 0)
          {
              SmtpServer = System.Convert.ToString(rws[0]["deger"]);
          }
          else
          {
              SmtpServer = null;
          }
          rws = tbl.Select("parametre = 'BL_SENDER' ");
          if (rws.Length > 0)
          {
              Sender = System.Convert.ToString(rws[0]["deger"]);
          }
          else
          {
              Sender = null;
          }
          rws = tbl.Select("parametre = 'BL_USER' ");
          if (rws.Length > 0)
          {
              User = System.Convert.ToString(rws[0]["deger"]);
          }
          else
          {
              User = null;
          }
          return 0;
      }

      /// <summary>
      /// Loads the SMS credentials from the same parameter rows as ePostaBilgiYukle, but passes
      /// each stored value through SifreUtils.SifreCoz and caches the result instead of the raw
      /// value.
      /// </summary>
      public static int SMSBilgiYukle()
      {
          System.Data.DataTable tbl = prj1.utils.Genel.GenelStatic.myDBUtils.GetAsTable("SELECT * FROM PARAMETRELER WHERE tip = 'BİLGİ'");
          System.Data.DataRow[] rws = tbl.Select("parametre = 'BL_SMS_USER' ");
          if (rws.Length > 0)
          {
              // A missing row leaves the field null, so the next read of that property calls
              // SMSBilgiYukle again.
              smsUSerName = SifreUtils.SifreCoz(System.Convert.ToString(rws[0]["deger"]));
          }
          else
          {
              smsUSerName = null;
          }
          rws = tbl.Select("parametre = 'BL_SMS_SIFRE' ");
          if (rws.Length > 0)
          {
              smsPassword = SifreUtils.SifreCoz(System.Convert.ToString(rws[0]["deger"]));
          }
          else
          {
              smsPassword = null;
          }

          return 0;
      }

      public static int SMSGonder(Genel genel)
      {
          return 0;
      }
      /// <summary>
      /// Handles every e-mail notification in state 20 or 30 (the query's own comment names them
      /// ready and sending), ordered by state and then by id. One UNC helper, created once, serves
      /// the share logins for all of them. Each row passes through three guarded stages in turn:
      /// ready becomes sending, sending mails the ordinary recipients and becomes sent, and sent
      /// mails the feedback recipients and becomes feedback-sent. Returns 0; an exception not
      /// caught inside leaves the method.
      /// </summary>
      public static int EPostaGonder(Genel genel)
      {
          //LOGIN PROBLEMLERI
          UNCAccessWithCredentials unc = new UNCAccessWithCredentials();

          // The joined row supplies the durum, blbildirimid and gonderen columns used by the
          // stages below.
          System.Data.DataTable tbl = genel.myDBUtils.GetAsTable(string.Format(@"select * from bl_bildirimler b, bl_tanimlari bt
                                where b.bltanimid = bt.bltanimid
                                and b.durum in (20,30) -- hazır, gönderiliyor
                                and b.bltipid = {0}
                                order by b.durum, b.blbildirimid
                                ",
                                            Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriTipleri.eposta)));
          foreach (System.Data.DataRow rw in tbl.Rows)
          {
              // tmpDurum is a local copy of the state that each stage advances, so a later stage
              // sees the change made earlier in the same pass rather than the stale DataRow value.
              int tmpDurum = System.Convert.ToInt32(rw["durum"]);
              int id = System.Convert.ToInt32(rw["blbildirimid"]);
              if (tmpDurum == Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Hazir))
              {
                  // The row moves to sending and its attempt is counted before any mail goes out.
                  // A run that stops midway therefore leaves it in the sending state, which the
                  // query still selects. The next run enters the sending stage directly, so
                  // denemesay grows only when a row leaves the ready state.
                  genel.myDBUtils.execSQL("update bl_bildirimler set durum = " + Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderiliyor) + ", denemesay = denemesay + 1 where blbildirimid = " + id);
                  tmpDurum = Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderiliyor);
              }
              // Reached both by rows read in the sending state and by rows moved there just above.
              if (tmpDurum == Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderiliyor))
              {
                  // Only ordinary recipients (geribildirim = 0) still in state 10 or 20 are
                  // selected; recipients already set to 30 or 5 by an earlier run are not mailed
                  // again.
                  System.Data.DataTable tblAlicilar = genel.myDBUtils.GetAsTable(string.Format(@"select * from bl_bildirim_alicilar a
                                    where a.durum in (10,20)
                                    and a.geribildirim = 0
                                    and blbildirimid = {0}
                                ", id));
                  // With no pending recipients no mail is built, yet the notification is still
                  // marked sent further down.
                  if (tblAlicilar.Rows.Count > 0)
                  {
                      // VARSAYILAN GONDERICI
                      using (SmtpClient client = new SmtpClient(SmtpServer, Port))
                      using (MailMessage msg = new MailMessage())
                      {
                      // A new SmtpClient and MailMessage are built per notification and disposed
                      // at the end of the using blocks, also when continue leaves early.
                      // Credentials come from the lazily loaded User and Sifre.
                      NetworkCredential netCred = new NetworkCredential(User, Sifre);
                      // SSL False
                      client.UseDefaultCredentials = false;
                      client.Credentials = netCred;
                      
                      // A gonderen value on the notification overrides the configured Sender;
                      // DBNull means none was given.
                      if (Convert.IsDBNull(rw["gonderen"]))
                      {
                          msg.From = new MailAddress(Sender);
                      }
                      else
                      {
                          msg.From = new MailAddress(System.Convert.ToString(rw["gonderen"]));
                      }
                      client.EnableSsl = false;
                      System.Data.DataTable tblDetay = genel.myDBUtils.GetAsTable(string.Format(@"SELECT * FROM bl_bildirim_detay where blbildirimid = {0}", id));


                      if (tblDetay.Rows.Count == 0)
                      {
                          // Without detail the notification is marked 5 here and no mail is sent.
                          genel.myDBUtils.execSQL("UPDATE bl_bildirimler set durum = 5, uyari = 'e.posta detayı bulunamadı.' where blbildirimid = " + id);
                          // continue also skips the sent-state update and the feedback stage for
                          // this notification, so the state written just above is what remains.
                          continue;
                      }
                      else
                      {
                          // Only the first detail row is read. iceriktipi 2 selects an HTML mail;
                          // any other value selects plain text.
                          System.Data.DataRow rwDetay = tblDetay.Rows[0];

                          if (System.Convert.ToInt32(tblDetay.Rows[0]["iceriktipi"]) == 2)
                          {
                              msg.IsBodyHtml = true;
                              msg.Subject = System.Convert.ToString(tblDetay.Rows[0]["konu"]);
                              
                              // The plain alttext view is added first, and the HTML view last,
                              // after its inline images. In multipart/alternative mail, readers
                              // prefer the last part they can display, so HTML wins where it is
                              // supported.
                              AlternateView plainView = AlternateView.CreateAlternateViewFromString(rwDetay["alttext"].ToString());
                              msg.AlternateViews.Add(plainView);
                              
                              AlternateView htmlView = AlternateView.CreateAlternateViewFromString(rwDetay["icerik"].ToString(), new System.Net.Mime.ContentType("text/html;charset=UTF-8"));

                              // Each file row is either a regular attachment (embedded 0) or an
                              // inline image linked into the HTML view. The dosya column is a file
                              // path that may lie on a network share.
                              foreach (System.Data.DataRow rwDetayDosya in genel.myDBUtils.GetAsTable("select * from bl_bildirim_detay_dosya where blbildirimdetayid = " + System.Convert.ToString(rwDetay["blbildirimdetayid"])).Rows)
                              {
                                  if (Convert.ToInt32(rwDetayDosya["embedded"]) == 0)
                                  {
                                      // The file is first tried without a share login. Only if
                                      // this throws does the code log on to the path's root with
                                      // the configured network credentials and try once more. A
                                      // missing file or a failed login is logged and that file is
                                      // left out, but the mail is still sent.
                                      try
                                      {
                                          if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                          {
                                              // Every regular attachment is sent as
                                              // application/octet-stream, whatever its file type.
                                              Attachment att = new Attachment(rwDetayDosya["dosya"].ToString(), "application/octet-stream");
                                              msg.Attachments.Add(att);
                                          }
                                          else
                                          {
                                              genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                          }

                                      }
                                      catch (Exception)
                                      {
                                          if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                          {
                                              if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                              {
                                                  Attachment att = new Attachment(rwDetayDosya["dosya"].ToString(), "application/octet-stream");
                                                  msg.Attachments.Add(att);
                                              }
                                              else
                                              {
                                                  genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                              }
                                          }
                                          else
                                          {
                                              genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                          }
                                      }
                                     
                                  }
                                  else
                                  {
                                      // Inline images follow the same try, then log on and retry
                                      // pattern as attachments, and the root path is logged before
                                      // the logon.
                                      try
                                      {
                                          if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                          {
                                              LinkedResource inline = new LinkedResource(Convert.ToString(rwDetayDosya["dosya"]), "image/jpeg");
                                              
                                              // The Content-ID is c_ plus the file row id; for
                                              // example, row 42 gives c_42, which the stored HTML
                                              // has to reference as cid:c_42 to show the image
                                              // inline. Every inline file is labelled image/jpeg.
                                              inline.ContentId = "c_" + Convert.ToString(rwDetayDosya["blbildirimdetaydosyaid"]);
                                              htmlView.LinkedResources.Add(inline);
                                          }
                                          else
                                          {
                                              genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                          }
                                      }
                                      catch
                                      {
                                          genel.LogYazdir("baglaniyor" + System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()));
                                          if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                          {


                                              if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                              {
                                                  LinkedResource inline = new LinkedResource(Convert.ToString(rwDetayDosya["dosya"]), "image/jpeg");

                                                  inline.ContentId = "c_" + Convert.ToString(rwDetayDosya["blbildirimdetaydosyaid"]);
                                                  htmlView.LinkedResources.Add(inline);
                                              }
                                              else
                                              {
                                                  genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                              }
                                          }
                                          else
                                          {
                                              genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                          }
                                          
                                      }
                                  }
                              }

                              // Added after the loop, so the view already carries every inline
                              // image that was found.
                              msg.AlternateViews.Add(htmlView);
                          }
                          else // ******************************* TEXT E.POSTA
                          {
                              // Plain-text mail takes its body and subject straight from the
                              // detail row, and every file is attached, never inlined, whatever
                              // its embedded flag.
                              msg.IsBodyHtml = false;
                              msg.Body = System.Convert.ToString(tblDetay.Rows[0]["icerik"]);
                              msg.Subject = System.Convert.ToString(tblDetay.Rows[0]["konu"]);
                              foreach (System.Data.DataRow rwDetayDosya in genel.myDBUtils.GetAsTable("select * from bl_bildirim_detay_dosya where blbildirimdetayid = " + System.Convert.ToString(rwDetay["blbildirimdetayid"])).Rows)
                              {
                                  // Unlike the HTML branch, this branch logs on to each file's
                                  // share before checking for the file, not only after a failure.
                                  if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                  {
                                      if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                      {
                                          Attachment att = new Attachment(rwDetayDosya["dosya"].ToString(), "application/octet-stream");
                                          msg.Attachments.Add(att);
                                      }
                                      else
                                      {
                                          genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                      }
                                  }
                                  else
                                  {
                                      genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                  }
                              }
                          }
                      }
                      // The one message is reused for every recipient: To is cleared and refilled
                      // each time, so each recipient gets a separate send addressed only to them.
                      foreach (System.Data.DataRow rwAlici in tblAlicilar.Rows)
                      {
                          string eposta = System.Convert.ToString(rwAlici["eposta"]);
                          
                          Console.WriteLine(eposta + " " + System.Convert.ToString(rwAlici["blbildirimaliciid"]));
                          msg.To.Clear();
                          bool bHata = false;
                          try
                          {
                              // A blank address, or one that MailAddressCollection.Add rejects, is
                              // not sent and ends with the cancelled outcome.
                              if (String.IsNullOrEmpty(eposta))
                              {
                                genel.LogYazdir("Hata : Alıcı girilmemiş !");
                                bHata = true;
                              }
                              else
                              {
                                msg.To.Add(eposta);
                              }
                          }
                          catch (System.FormatException excep)
                          {
                              // MailAddressCollection.Add throws FormatException for a malformed
                              // address; the address and the message are logged.
                              genel.LogYazdir("Hata : (" + eposta + ") " + excep.Message + "\n" + excep.InnerException);
                              bHata = true;
                          }
                          catch (Exception ex)
                          {
                              genel.LogYazdir("Hata : (" + eposta + ") " + ex.Message + "\n" + ex.InnerException);
                              bHata = true;
                          }
                          
                          // sonDurum starts as sent and drops to cancelled on any address or SMTP
                          // error. These are the only two outcomes, and they map to recipient
                          // states 30 and 5 below.
                          prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari sonDurum =
                              prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderildi;
                          if (bHata)
                          {
                            sonDurum = prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Iptal;
                          }
                          else
                          {
                              // Send the message
                              genel.LogYazdir("mail gönder - Alıcı : " + eposta);
                              try
                              {
                                  AkislariBasaSar(msg);
                                  // Only SMTP exceptions are caught here; any other exception from
                                  // Send leaves EPostaGonder with the notification still in the
                                  // sending state.
                                  client.Send(msg);
                              }
                              catch (SmtpFailedRecipientsException ex)
                              {
                                  genel.LogYazdir("mail gönderilemedi " + eposta + " : " + ex.Message);
                                  sonDurum = prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Iptal;
                                  bHata = true;
                              }
                              catch (SmtpFailedRecipientException ex)
                              {
                                  genel.LogYazdir("mail gönderilemedi " + eposta + " : " + ex.Message);
                                  sonDurum = prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Iptal;
                                  bHata = true;
                              }
                              catch (SmtpException ex)
                              {
                                  genel.LogYazdir("mail gönderilemedi " + eposta + " : " + ex.Message);
                                  sonDurum = prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Iptal;
                                  bHata = true;
                              }
                          }
                          // Recipient state 30 records a successful send and 5 a failed or
                          // cancelled one. Both fall outside the 10/20 filter, so neither is
                          // mailed again.
                          if (sonDurum == prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderildi)
                          {
                              genel.myDBUtils.execSQL(@" update bl_bildirim_alicilar a
                                    set durum = 30
                                    where a.blbildirimaliciid = " + System.Convert.ToString(rwAlici["blbildirimaliciid"]));
                          }
                          else
                          {
                              genel.myDBUtils.execSQL(@" update bl_bildirim_alicilar a
                                    set durum = 5
                                    where a.blbildirimaliciid = " + System.Convert.ToString(rwAlici["blbildirimaliciid"]));
                          }
                      }
                      }
                  }
                  // Reached even when there were no pending recipients or some of them failed; the
                  // notification is marked sent whatever the recipient outcomes were.
                  genel.myDBUtils.execSQL(string.Format("UPDATE bl_bildirimler set durum = {0} where blbildirimid = {1}", Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderildi), id));


                  tmpDurum = Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderildi);
              }
              
              //**********************   Geri Bildirim Gonder *********************
              // GERİ BİLDİRİMLERİ GÖNDER
              if (tmpDurum == Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.Gonderildi))
              {
                  
                  // Feedback recipients (geribildirim = 1) get the same content once the
                  // notification is sent, including when it reached sent earlier in this same
                  // pass.
                  System.Data.DataTable tblAlicilar = genel.myDBUtils.GetAsTable(string.Format(@"select * from bl_bildirim_alicilar a
                                                        where a.durum in (10,20)
                                                        and a.geribildirim = 1
                                                        and blbildirimid = {0}
                                                    ", id));
                  if (tblAlicilar.Rows.Count > 0)
                  {
                      // This stage builds the message the same way as the first stage, with its
                      // own client and message, except that the subject gets a ' (Geri Bildirim)'
                      // suffix and every file, inline or not, is fetched only after a share login.
                      using (SmtpClient client = new SmtpClient(SmtpServer, Port))
                      using (MailMessage msg = new MailMessage())
                      {
                      NetworkCredential netCred = new NetworkCredential(User, Sifre);

                      client.UseDefaultCredentials = false;
                      client.Credentials = netCred;
                      // The same gonderen override applies, so feedback mail goes out from the
                      // same sender as the original.
                      if (Convert.IsDBNull(rw["gonderen"]))
                      {
                          msg.From = new MailAddress(Sender);
                      }
                      else
                      {
                          msg.From = new MailAddress(System.Convert.ToString(rw["gonderen"]));
                      }
                      client.EnableSsl = false;
                      System.Data.DataTable tblDetay = genel.myDBUtils.GetAsTable(@"SELECT * FROM bl_bildirim_detay where blbildirimid = " + id);
                      if (tblDetay.Rows.Count == 0)
                      {
                          genel.myDBUtils.execSQL("UPDATE bl_bildirimler set durum = 5, uyari = 'e.posta detayı bulunamadı.' where blbildirimid = " + id);
                          // As in the first stage, a missing detail writes state 5, and continue
                          // skips the feedback-sent update, which overwrites the sent state set
                          // above.
                          continue;
                      }
                      else
                      {
                          System.Data.DataRow rwDetay = tblDetay.Rows[0];

                          if (Convert.ToInt32(tblDetay.Rows[0]["iceriktipi"]) == 2)
                          {
                              msg.IsBodyHtml = true;
                              msg.Subject = System.Convert.ToString(tblDetay.Rows[0]["konu"]) + " (Geri Bildirim)";
                              AlternateView plainView = AlternateView.CreateAlternateViewFromString(rwDetay["alttext"].ToString());
                              msg.AlternateViews.Add(plainView);
                              AlternateView htmlView = AlternateView.CreateAlternateViewFromString(rwDetay["icerik"].ToString(), new System.Net.Mime.ContentType("text/html;charset=UTF-8"));

                              foreach (System.Data.DataRow rwDetayDosya in genel.myDBUtils.GetAsTable("select * from bl_bildirim_detay_dosya where blbildirimdetayid = " + System.Convert.ToString(rwDetay["blbildirimdetayid"])).Rows)
                              {
                                  if (Convert.ToInt32(rwDetayDosya["embedded"]) == 0)
                                  {
                                      if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                      {
                                          if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                          {
                                              Attachment att = new Attachment(rwDetayDosya["dosya"].ToString(), "application/octet-stream");
                                              msg.Attachments.Add(att);
                                          }
                                          else
                                          {
                                              genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                          }
                                      }
                                      else
                                      {
                                          genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                      }
                                  }
                                  else
                                  {
                                      if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                      {
                                          if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                          {
                                              LinkedResource inline = new LinkedResource(Convert.ToString(rwDetayDosya["dosya"]), "image/jpeg");

                                              inline.ContentId = "c_" + Convert.ToString(rwDetayDosya["blbildirimdetaydosyaid"]);
                                              htmlView.LinkedResources.Add(inline);
                                          }
                                          else
                                          {
                                              genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                          }
                                      }
                                      else
                                      {
                                          genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                      }
                                  }
                              }

                              msg.AlternateViews.Add(htmlView);
                          }
                          else
                          {
                              msg.IsBodyHtml = false;
                              msg.Body = System.Convert.ToString(tblDetay.Rows[0]["icerik"]);
                              msg.Subject = System.Convert.ToString(tblDetay.Rows[0]["konu"]) + " (Geri Bildirim)";
                              foreach (System.Data.DataRow rwDetayDosya in genel.myDBUtils.GetAsTable("select * from bl_bildirim_detay_dosya where blbildirimdetayid = " + System.Convert.ToString(rwDetay["blbildirimdetayid"])).Rows)
                              {
                                  if (unc.NetUseWithCredentials(System.IO.Path.GetPathRoot(rwDetayDosya["dosya"].ToString()), Ayarlar.NetworkCredentials.User,
                                              Ayarlar.NetworkCredentials.Domain,
                                              Ayarlar.NetworkCredentials.Password))
                                  {
                                      if (System.IO.File.Exists(rwDetayDosya["dosya"].ToString()))
                                      {
                                          Attachment att = new Attachment(rwDetayDosya["dosya"].ToString(), "application/octet-stream");
                                          msg.Attachments.Add(att);
                                      }
                                      else
                                      {
                                          genel.LogYazdir("DOSYA BULUNAMADI!  WinService : " + rwDetayDosya["dosya"].ToString());
                                      }
                                  }
                                  else
                                  {
                                      genel.LogYazdir("LOGIN ERROR! WinService : " + rwDetayDosya["dosya"].ToString());
                                  }
                              }
                          }
                      }
                      foreach (System.Data.DataRow rwAlici in tblAlicilar.Rows)
                      {
                          string eposta = System.Convert.ToString(rwAlici["eposta"]);
                          bool bHata = false;
                          try
                          {
                              // Clearing To inside the try keeps each feedback send to a single
                              // recipient, as in the first stage.
                              msg.To.Clear();
                              msg.To.Add(eposta);
                              AkislariBasaSar(msg);
                              client.Send(msg);

                          }
                          catch
                          {
                              bHata = true;
                          }
                          // The state is kept as SQL text and put into the update: 30 on success,
                          // 5 on any exception while addressing or sending.
                          string sonDurum = "30";
                          if (bHata)
                          {
                              sonDurum = "5";
                          }
                          genel.myDBUtils.execSQL(@" update bl_bildirim_alicilar a
                                    set durum = " + sonDurum + " where a.blbildirimaliciid = " + System.Convert.ToString(rwAlici["blbildirimaliciid"]));

                      }
                      }
                  }
                  // Marked feedback-sent whatever the recipients' outcomes were, and also when
                  // there were none.
                  genel.myDBUtils.execSQL(string.Format("UPDATE bl_bildirimler set durum = {0} where blbildirimid = {1}", Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.GeriBildirildi), id));

                  
                  tmpDurum = Convert.ToInt32(prj1.utils.Sabitler.Bildirimler.BildiriDurumKodlari.GeriBildirildi);
              }
          }

          return 0;
      }

      /// <summary>
      /// SmtpClient reads the body's and the attachments' streams from where the last send left
      /// them, so a message sent to another recipient is rewound first.
      /// </summary>
      static void AkislariBasaSar(MailMessage msg)
      {
          foreach (Attachment att in msg.Attachments) att.ContentStream.Position = 0;
          foreach (AlternateView v in msg.AlternateViews)
          {
              v.ContentStream.Position = 0;
              // Linked resources sit inside each view with streams of their own, so each is
              // rewound together with its view.
              foreach (LinkedResource r in v.LinkedResources) r.ContentStream.Position = 0;
          }
      }

    }
}
