using SendEmailDelay.Models;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace SendEmailDelay.Services
{
    /// <summary>
    /// Emits the pending INVOIC guide to the Facture proxy as a Factura XML document, with the
    /// login token as bearer.
    /// </summary>
    public class ClientEmision
    {
        /// <summary>
        /// Consumir proxy emision
        /// </summary>
        static public async Task<ResponseEmision> CrearRequest(string Token)
        {
            DataTable guias = Guia.GetGuiasPendientesFE("INVOIC").Tables[0];
            if (guias.Rows.Count == 0)
                return null;
            DataRow guia = guias.Rows[0];
            DateTime fechaGuia = Convert.ToDateTime(guia["FECREGGUI"]);
            decimal valor = Convert.ToDecimal(guia["VALPAG"]);

            Factura factura = new Factura
            {
                Cabecera = new Cabecera
                {
                    Numero = guia["CONGUI"].ToString(),
                    FechaEmision = fechaGuia.ToString("yyyy-MM-dd"),
                    HoraEmision = fechaGuia.ToString("HH:mm:ss"),
                    Vencimiento = fechaGuia.ToString("yyyy-MM-dd"),
                    MonedaFactura = "COP",
                    LineasDeFactura = 1
                },
                Cliente = new Cliente
                {
                    NumeroIdentificacion = Convert.ToInt64(guia["IDECLI"].ToString().Split('-')[0]),
                    RazonSocial = (guia["AcquirerName"] + " " + guia["AcquirerSurName"]).Trim()
                },
                Totales = new Totales { Bruto = valor, BaseImponible = valor, BrutoMasImpuestos = valor, General = valor }
            };

            var headerFactura = new HeaderFactura()
            {
                xwho = ConfigurationManager.AppSettings["xwho"],
                Autorizacion = "Bearer " + Token
            };

            MemoryStream xml = new MemoryStream();
            new XmlSerializer(typeof(Factura)).Serialize(new StreamWriter(xml, new UTF8Encoding(false)), factura);

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("X-Who", headerFactura.xwho);
            client.DefaultRequestHeaders.Add("Authorization", headerFactura.Autorizacion);
            using (var content = new ByteArrayContent(xml.ToArray()))
            {
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/xml");
                HttpResponseMessage response = await client.PostAsync(ConfigurationManager.AppSettings["urlEmision"], content);
                return JsonConvert.DeserializeObject<ResponseEmision>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
