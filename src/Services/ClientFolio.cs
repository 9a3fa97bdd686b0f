/*
 * Fetches one page of folio data over HTTP. CrearRequest takes a bearer token from the caller and
 * builds a path from a fresh RequestFolio's page index and size. It sends a GET with X-Who and
 * Authorization headers and deserializes the JSON body into ResponseFolio.
 */
using Newtonsoft.Json;
using SendEmailDelay.Models;
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace SendEmailDelay.Services
{
    public class ClientFolio
    {
        /// <summary>
        /// Consumir proxy folio
        /// </summary>
        static public async Task<ResponseFolio> CrearRequest(string Token)
        {
            using HttpClient client = new HttpClient();
            var queryString = string.Empty;
            var urlFolio = ConfigurationManager.AppSettings["urlFolio"];
            RequestFolio requestFolio = new RequestFolio();
            // Nothing sets the page values before this, so RequestFolio's defaults are used: with
            // PageIndex 1 and PageSize 50 the path is /PageIndex/1/PageSize/50, appended straight
            // to urlFolio.
            queryString = string.Format("/PageIndex/{0}/PageSize/{1}", requestFolio.PageIndex, requestFolio.PageSize);

            var headerFolio = new HeaderFolio()
            {
                xwho = ConfigurationManager.AppSettings["xwho"],
                ContentType = ConfigurationManager.AppSettings["ContentTypeJson"],
                Autorizacion = "Bearer " + Token
            };

            client.DefaultRequestHeaders.Add("X-Who", headerFolio.xwho);
            client.DefaultRequestHeaders.Add("Authorization", headerFolio.Autorizacion);

            var uri = urlFolio + queryString;

            HttpResponseMessage response = await client.GetAsync(uri);

            JsonSerializerSettings options = new JsonSerializerSettings { MaxDepth = 10 };
            // The body is parsed whatever the status code, and MaxDepth 10 makes Newtonsoft throw
            // on JSON nested deeper than ten levels.
            return JsonConvert.DeserializeObject<ResponseFolio>(response.Content.ReadAsStringAsync().Result, options);
        }
    }
}
