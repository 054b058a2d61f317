/*
 * Tests the web forwarding of a queued command with a one-shot local HTTP server standing in for
 * the API. KomutEkle resets the test rows, signs in and queues one command under a fixed UUID.
 * ApiCevapla then points API_HOST at a free local port and serves a single POST. The test calls
 * TelteRiaIslemWebReq and checks both the request the server received and how the reply is turned
 * into Sonuc and Mesaj. Each test must call ApiCevapla after KomutEkle, because Veri.Hazirla
 * deletes every dorlaria_params row of company 5501, and API_HOST is one of them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MeldeVik.Tests;
using MelneZa.melneZaUtils;
using MelneZa.web;
using Newtonsoft.Json;
using prj1.utils;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>
    /// M2: forwarding a queued command to the web API at dorlaria_params API_HOST. The API is
    /// answered here by a listener on 127.0.0.1 that API_HOST points at.
    /// </summary>
    public class TelteRiaIslemWebReqTests
    {
        /// <summary>
        /// The same literal is inserted as komutuuid by KomutEkle and passed to
        /// TelteRiaIslemWebReq, so the call finds that row.
        /// </summary>
        const string Uuid = "5a5a5a5a-0000-4000-8000-000000550001";

        /// <summary>Answers one POST with the given body; gives back the path and the JSON sent.</summary>
        static Task<Tuple<string, string>> ApiCevapla(string cevap)
        {
            // Binding to port 0 lets the OS pick a free port, which is read and released so that
            // HttpListener can take it.
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int port = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            // The delete comes first so that only one API_HOST row exists for company 5501 when
            // this runs more than once.
            Db.Calistir($@"delete from dorlaria.dorlaria_params where sirket = 5501 and parametre = 'API_HOST';
                insert into dorlaria.dorlaria_params (sirket, parametre, deger) values (5501, 'API_HOST', 'http://127.0.0.1:{port}/')");
            var l = new HttpListener();
            l.Prefixes.Add($"http://127.0.0.1:{port}/");
            l.Start();
            // The task serves exactly one request and then stops the listener, so a second call in
            // the same test would reach no server.
            return Task.Run(() =>
            {
                var ctx = l.GetContext();
                string istek = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string yol = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery;
                byte[] b = Encoding.UTF8.GetBytes(cevap);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                // Setting the length and closing the connection lets the client read the whole
                // body and then stop waiting for more.
                ctx.Response.ContentLength64 = b.Length;
                ctx.Response.KeepAlive = false;
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
                l.Stop();
                return Tuple.Create(yol, istek);
            });
        }

        static void KomutEkle()
        {
            Veri.Hazirla();
            Veri.Giris("M5_GONDER");
            Db.Calistir($@"insert into dorlaria.dorlaria_komutlari (mikrokomutid, komutuuid, komuttipid, ststokharbaslikid, acuserkodu, durumkodid)
                values (nextval('dorlaria.dorlaria_komutlari_seq'), '{Uuid}', 1, 550001, 'M5_GONDER', 10)");
        }

        [Fact]
        public void Komut_API_HOSTa_gonderilir_sonucu_okunur()
        {
            KomutEkle();
            // The API answers with the result object serialized into a JSON string.
            var api = ApiCevapla(JsonConvert.SerializeObject(JsonConvert.SerializeObject(
                new DorlariaWebKomutArg { sonucKodu = 0, mesaj = "Dorlaria'ya kayıt İşlemi Başarılı" })));
            using (var c = Db.Baglan())
            {
                var args = new DorlariaKomutUtils().TelteRiaIslemWebReq(Uuid, c);

                // The path carries id=2 even though the queued command has komuttipid 1.
                Assert.Equal("POST /api/TelteRiaApi/EvrakIslem?id=2", api.Result.Item1);
                var gonderilen = JsonConvert.DeserializeObject<DorlariaWebKomutArg>(api.Result.Item2);
                Assert.Equal(new Guid(Uuid), gonderilen.uuid);
                Assert.Equal(GuvenlikUtil.oturumid, gonderilen.OturumId);
                Assert.Equal(0, args.Sonuc);
                Assert.Equal("Dorlaria'ya kayıt İşlemi Başarılı", args.Mesaj);
                Assert.Equal(DorlariaKomutTipleri.HizmetSatisFaturaGonder, args.Komut);
            }
        }

        [Fact]
        public void Okunamayan_cevap_eksi_998_bilinmeyen_komut_eksi_bir()
        {
            KomutEkle();
            // This body is a valid JSON string, but it does not hold a result object, so the call
            // reports -998 and adds the raw text to its message.
            var api = ApiCevapla("\"Sunucu hatası\"");
            using (var c = Db.Baglan())
            {
                var args = new DorlariaKomutUtils().TelteRiaIslemWebReq(Uuid, c);
                // Wait makes sure the one request was served before the second call, for which the
                // listener is already stopped.
                api.Wait();
                Assert.Equal(-998, args.Sonuc);
                Assert.Equal("Dönüş kodu yorumlanamadı\nSunucu hatası", args.Mesaj);

                args = new DorlariaKomutUtils().TelteRiaIslemWebReq(Guid.NewGuid().ToString(), c);
                Assert.Equal(-1, args.Sonuc);
                Assert.Equal("Komut Bulunamadı !", args.Mesaj);
            }
        }
    }
}
