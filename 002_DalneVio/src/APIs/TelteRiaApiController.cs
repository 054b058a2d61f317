/*
 * Web API controller whose working action, EvrakIslem, reads a DorlariaWebKomutArg JSON body and
 * checks the caller's oturum_log entry through DummyAcc. It then runs
 * DorlariaKomutUtils.TelteRiaIslem on the request's uuid and returns the same argument object,
 * re-serialized with a result code and message. Every outcome of EvrakIslem, failures included,
 * comes back as a JSON string and not as an HTTP error status. The other actions return fixed
 * strings or have empty bodies, except pgTest, which opens a database connection and reports its
 * text or the error message.
 */
using MelneZa.melneZaUtils;
using MelneZa.web;
using Newtonsoft.Json;
using Npgsql;
using prj1;
using DalneVio.Code;
using prj1.utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Script.Services;
using System.Web.Services;
using DalneVio.Code.Security;

namespace DalneVio.APIs
{
    public class TelteRiaApiController : System.Web.Http.ApiController
    {
        // GET api/<controller>
        public IEnumerable<string> Get()
        {
            return new string[] { "value1", "value2" };
        }

        // GET api/<controller>/5
        public string Get(int id)
        {
            return "value";
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)] // Ajax post için gerekli
        public string EvrakIslem(int id)
        {
            try
            {

                DalneVio.Code.WebUtils.GenBase.SetMVCApp();

                // The argument is deserialized from the raw request content read as a string, not
                // from model binding.
                DorlariaWebKomutArg arg = JsonConvert.DeserializeObject<DorlariaWebKomutArg>(this.Request.Content.ReadAsStringAsync().Result);


                DorlariaKomutUtils dorlariaKomUtils = new DorlariaKomutUtils();

                NpgsqlConnection conn = null;

                try
                {
                    // This one connection serves both session lookups and the command. The finally
                    // block closes it on every path after this point, including the early returns.
                    conn = (NpgsqlConnection)Genel.GenelStatic.myDBUtils.YeniBaglantiAl();

                    // -1 means no oturum_log row or a lookup error; it ends the call with result
                    // code -159 and the argument echoed back.
                    if (DummyAcc.OturumBilgisiKontrol(arg.OturumId, conn) == -1)
                    {
                        arg.sonucKodu = -159;
                        arg.mesaj = "Oturum Bilgilerine ulaşılamadı";

                        return JsonConvert.SerializeObject(arg);
                    }

                    // userKodu is read from oturum_log by OturumId separately from the check
                    // above; a null or empty result takes the same -159 path.
                    arg.userKodu = DummyAcc.UserkoduAl(arg.OturumId, conn);

                    if (string.IsNullOrEmpty(arg.userKodu))
                    {
                        arg.sonucKodu = -159;
                        arg.mesaj = "Oturum Bilgilerine ulaşılamadı";

                        return JsonConvert.SerializeObject(arg);
                    }

                    // Only arg.uuid is passed to the command; its Sonuc and Mesaj are copied into
                    // the response unchanged.
                    DorlariaKomutArg ar = dorlariaKomUtils.TelteRiaIslem(arg.uuid.ToString(), conn);

                    arg.sonucKodu = ar.Sonuc;
                    arg.mesaj = ar.Mesaj;

                    return JsonConvert.SerializeObject(arg);

                }
                finally
                {
                    if (conn != null)
                    {
                        try
                        {
                            // Close errors are swallowed so they cannot replace the JSON result
                            // already being returned.
                            conn.Close();
                        }
                        catch { };
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, including a deserialization failure or a null arg, becomes a
                // fresh argument with code -999 and the exception message.
                return JsonConvert.SerializeObject(new DorlariaWebKomutArg { sonucKodu = -999, mesaj = exc.Message });

            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)] // Ajax post için gerekli
        public string PostTest2( DorlariaWebKomutArg arg)
        {

            return "OK - ";

        }

        [System.Web.Http.HttpGet]
        public string pgTest(int i)
        {
            NpgsqlConnection conn;
            try
            {
                conn = (NpgsqlConnection)Genel.GenelStatic.myDBUtils.YeniBaglantiAl();

            }
            catch (Exception exc)
            {
                return JsonConvert.SerializeObject(exc.Message);
            }

            return JsonConvert.SerializeObject("ok - " + conn.ToString());
        }

        [System.Web.Http.HttpPost]
        public string TelteRiaKaydet(DorlariaWebKomutArg arg)
        {

            return "miktro Kaydet";

        }

        // POST api/<controller>
        public void Post([FromBody]string value)
        {
        }

        // PUT api/<controller>/5
        public void Put(int id, [FromBody]string value)
        {
        }

        // DELETE api/<controller>/5
        public void Delete(int id)
        {
        }
    }
}
