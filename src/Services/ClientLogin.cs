/*
 * Requests access tokens from two endpoints whose URLs and credentials come from AppSettings.
 * CrearRequest posts username, password and tenant as a JSON object with keys u, p and t, with an
 * X-Who header, and parses the reply into ResponseLogin. GetSiigoTokenSiigo posts a username and
 * access key as JSON to a second token URL and parses the reply into SiigoTokenResponse. It turns
 * any exception into an empty response rather than throwing.
 */
using Newtonsoft.Json;
using SendEmailDelay.Models;
using SendEmailDelay.Siigo;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace SendEmailDelay.Services
{
    public class ClientLogin
    {
        /// <summary>
        /// Consumir proxy login
        /// </summary>
        public async static Task<ResponseLogin> CrearRequest()
        {
            using HttpClient client = new HttpClient();
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            var urlLogin = ConfigurationManager.AppSettings["urlLogin"];
            var requestLogin = new RequestLogin()
            {
                Username = ConfigurationManager.AppSettings["Username"],
                Password = ConfigurationManager.AppSettings["Password"],
                TenantId = ConfigurationManager.AppSettings["TenantId"]
            };
            var headerLogin = new Header()
            {
                xwho = ConfigurationManager.AppSettings["xwho"],
                ContentType = ConfigurationManager.AppSettings["ContentTypeJson"],

            };

            client.DefaultRequestHeaders.Add("X-Who", headerLogin.xwho);

            // queryString holds no keys, so its text is empty and uri equals urlLogin.
            var uri = urlLogin + queryString;
            // The body {u, p, t} is serialized, so a quote inside a value stays part of it.
            byte[] byteData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
            {
                u = requestLogin.Username,
                p = requestLogin.Password,
                t = requestLogin.TenantId
            }));

            using (var content = new ByteArrayContent(byteData))
            {
                // Content-Type is a content header, so it is set on the content; HttpClient
                // rejects it among DefaultRequestHeaders.
                content.Headers.ContentType = new MediaTypeHeaderValue(headerLogin.ContentType);

                HttpResponseMessage response = await client.PostAsync(uri, content);

                // The body is parsed whatever the status code, so an error reply is also
                // deserialized into ResponseLogin.
                return JsonConvert.DeserializeObject<ResponseLogin>(response.Content.ReadAsStringAsync().Result);
            }
        }

        static public async Task<SiigoTokenResponse> GetSiigoTokenSiigo()
        {
            string username = ConfigurationManager.AppSettings["usernameSiigo"];
            string access_key = ConfigurationManager.AppSettings["access_keySiigo"];
            string urlAPIToken = ConfigurationManager.AppSettings["urlAPITokenSiigo"];

            var tokenRequest = new SiigoTokenRequest()
            {
                username= username,
                access_key= access_key
            };

            var tokenResponse = new SiigoTokenResponse();

            using HttpClient htppCliente = new HttpClient
            {
                BaseAddress = new Uri(urlAPIToken)
            };

            htppCliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // This assignment is process-wide, so it also governs other connections opened later
            // in the same process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            string myJson = Newtonsoft.Json.JsonConvert.SerializeObject(tokenRequest);

            try
            {
                // BaseAddress and the request URI are the same absolute URL, so the post goes to
                // urlAPIToken unchanged.
                HttpResponseMessage response = await htppCliente.PostAsync(urlAPIToken,new StringContent(myJson, Encoding.UTF8, "application/json"));
                return JsonConvert.DeserializeObject<SiigoTokenResponse>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception)
            {
                // Only exceptions reach here, such as a network failure or malformed JSON, and the
                // caller then gets empty strings and expires_in 0. An HTTP error whose body parses
                // still returns from inside the try.
                tokenResponse= new SiigoTokenResponse()
                {
                    access_token = "",
                    expires_in = 0,
                    scope = "",
                    token_type = ""
                };
            }

            return tokenResponse;
        }
    }
}
