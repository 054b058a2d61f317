/*
 * Posts a DorlariaWebKomutArg as JSON to the EvrakIslem endpoint of a web API and reads the reply
 * back into the same type. DorlariaKomutIslem builds the address from the given host and unwraps
 * the string-wrapped reply. If parsing fails, it logs the raw text and returns a result with code
 * -998 instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;

namespace MelneZa.web
{
    public class DorlariaWebKomutArg
    {
        public int OturumId { get; set; }

        public System.Guid uuid { get; set; }

        public int sonucKodu { get; set; }

        public string mesaj { get; set; }

        public string userKodu { get; set; }
    }

    public class DorlariaWebUtils
    {
        /// <summary>
        /// Posts an empty argument object to a fixed address, parses the reply without keeping it,
        /// and returns an empty string whatever came back.
        /// </summary>
        public static string DorlariaKomutGonder()
        {
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/json";

            DorlariaWebKomutArg komut = new DorlariaWebKomutArg { };

            string json = JsonConvert.SerializeObject(komut);
            string url = "http://apiserver.example/api/TelteRiaApi/EvrakIslem?id=2";
            JsonConvert.DeserializeObject(client.UploadString(url, "POST", json));

            return "";
        }

        public static DorlariaWebKomutArg DorlariaKomutIslem(string apiHost, DorlariaWebKomutArg arg)
        {
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            client.Encoding = System.Text.Encoding.UTF8;

            string json = JsonConvert.SerializeObject(arg);
            // apiHost is joined with no separator, so it must end with a slash.
            string url = apiHost + "api/TelteRiaApi/EvrakIslem?id=2";
            // Network or HTTP errors raised here are not caught in this method, and the Substring
            // step sits outside the try, so failures from either reach the caller.
            string result = client.UploadString(url, "POST", json);

            // The reply is read as a JSON string literal that wraps the object. Stripping the
            // outer quotes and unescaping the literal turns "{\"sonucKodu\":0}" into {"sonucKodu":0}.
            // A reply shorter than 2 characters makes Substring throw.
            result = result.Substring(1, result.Length-2);

            try
            {
                return JsonConvert.DeserializeObject<DorlariaWebKomutArg>(JsonConvert.DeserializeObject<string>("\"" + result + "\""));
            }
            catch
            {
                prj1.utils.Genel.LogYazdir2(result.ToString(), "HATA-DORLARIA EXPORT");
                return new DorlariaWebKomutArg() { sonucKodu=-998, mesaj="Dönüş kodu yorumlanamadı\n" + result.ToString()};
            }
            
        }
    }
}
