/*
 * Reads the INVOIC guides pending electronic invoicing and builds one Factura per row. Each
 * Factura is serialized to XML and posted to urlEmision with the X-Who and bearer Authorization
 * headers. The JSON reply becomes a ResponseEmision, and when isSuccess is set the guide is
 * updated with the UUID, QR and documentNumber. Rows go one at a time, and each post is awaited
 * before the next row starts.
 */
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
    /// Emits each pending INVOIC guide to the Facture proxy as a Factura XML document, with the
    /// login token as bearer, and stores the accepted ones as issued.
    /// </summary>
    public class ClientEmision
    {
        /// <summary>
        /// Consumir proxy emision
        /// </summary>
        static public async Task<ResponseEmision> CrearRequest(string Token)
        {
            // Only the first table of the returned data set is read.
            DataTable guias = Guia.GetGuiasPendientesFE("INVOIC").Tables[0];
            // Stays null when there are no pending rows, and null is then what the method returns.
            ResponseEmision respuesta = null;
            var headerFactura = new HeaderFactura()
            {
                xwho = ConfigurationManager.AppSettings["xwho"],
                Autorizacion = "Bearer " + Token
            };
            // One client serves the whole loop, so the default headers are set once and sent with
            // every post.
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("X-Who", headerFactura.xwho);
            client.DefaultRequestHeaders.Add("Authorization", headerFactura.Autorizacion);

            foreach (DataRow guia in guias.Rows)
            {
                // A registration time of 14:05:09 gives HoraEmision "14:05:09". The due date is
                // the same day as the emission date.
                DateTime fechaGuia = Convert.ToDateTime(guia["FECREGGUI"]);
                decimal valor = Convert.ToDecimal(guia["VALPAG"]);

                // IDECLI is cut at its first hyphen and parsed, so "900123-4" becomes 900123.
                // RazonSocial joins name and surname and is trimmed, so an empty surname leaves no
                // trailing space. All four totals take VALPAG, with a single invoice line.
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

                MemoryStream xml = new MemoryStream();
                // UTF8Encoding(false) writes no byte-order mark ahead of the XML.
                new XmlSerializer(typeof(Factura)).Serialize(new StreamWriter(xml, new UTF8Encoding(false)), factura);

                using (var content = new ByteArrayContent(xml.ToArray()))
                {
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/xml");
                    HttpResponseMessage response = await client.PostAsync(ConfigurationManager.AppSettings["urlEmision"], content);
                    respuesta = JsonConvert.DeserializeObject<ResponseEmision>(await response.Content.ReadAsStringAsync());
                }

                // Emitida: la guia queda como facturada, igual que en Siigo (documentNumber en NUMFAC).
                if (respuesta.isSuccess)
                    Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, null, 0, "", DateTime.Now, DateTime.Now, respuesta.UUID, respuesta.QR, null,
                        guia["CODOFI"].ToString(), guia["CONGUI"].ToString(), "INVOIC", "", respuesta.documentNumber);
            }
            // Only the reply for the last guide is returned; the earlier replies were already
            // acted on inside the loop.
            return respuesta;
        }
    }
}
