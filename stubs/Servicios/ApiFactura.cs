// Stands in for the REST tax API (urlAPI + Factura / NotaCredito / NotaDebito): checks the User /
// AuthorizedToken headers against the tokens ServiceAccess issued, computes the CUFE (invoice) or
// CUDE (notes) and the QR text, keeps the posted document in <salida>/api/<tipo>-<Prefix><número>.json
// and answers a ServiceResponse whose CodeMessage is 400 when the invoice's IssueDate falls outside
// its resolution's StartDate..EndDate (a note's: outside the validity of its Prefix's resolution in
// resoluciones.json), 200 otherwise (401 for a bad token).
using System;
using System.IO;
using System.Linq;
using System.Net;
using FacturacionElectronica_v2.Model.Bill;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servicios
{
    /// <summary>
    /// Answers all three routes the same way, except for numbering and dates. The token is checked
    /// first; after that, a body that is not JSON or has no readable IssueDate gets 422. Notes take
    /// their number from CreditNoteId or DebitNoteId and hash with the pinSoftware setting instead
    /// of TechnicalKey. The posted body is saved and logged even when the answer is 400.
    /// </summary>
    public static class ApiFactura
    {
        public static void Iniciar()
        {
            Program.Mapear("/api/Factura", ctx => Atender(ctx, "factura"));
            Program.Mapear("/api/NotaCredito", ctx => Atender(ctx, "notacredito"));
            Program.Mapear("/api/NotaDebito", ctx => Atender(ctx, "notadebito"));
        }

        static void Contestar(HttpListenerContext ctx, ServiceResponse respuesta) =>
            Program.Responder(ctx, respuesta.CodeMessage, JsonConvert.SerializeObject(respuesta));

        static void Atender(HttpListenerContext ctx, string tipo)
        {
            string cuerpo = Program.Cuerpo(ctx);
            string usuario = ctx.Request.Headers["User"], token = ctx.Request.Headers["AuthorizedToken"];
            if (token == null || !ServicioAcceso.Tokens.TryGetValue(token, out string dueno) || dueno != usuario)
            {
                Program.Registrar("api.jsonl", new { fecha = DateTime.Now, tipo, usuario, CodeMessage = 401 });
                Contestar(ctx, new ServiceResponse { CodeMessage = 401, Message = "Token no autorizado para el usuario " + usuario });
                return;
            }
            JObject doc;
            DateTime? emision;
            try { doc = JObject.Parse(cuerpo); emision = (DateTime?)doc["IssueDate"]; }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException) { doc = null; emision = null; }
            if (doc == null || emision == null)
            {
                Contestar(ctx, new ServiceResponse { CodeMessage = 422, Message = "Documento ilegible o sin IssueDate" });
                return;
            }

            bool factura = tipo == "factura";
            string numero = (string)doc["Prefix"] + (string)(factura ? doc["BillId"] : doc["CreditNoteId"] ?? doc["DebitNoteId"]);
            string emisor = (string)doc["IssuerId"];
            string adquiriente = (string)doc.SelectToken("AccountingCustomerParty.Party.PartyTaxScheme.CompanyID")
                ?? (string)doc.SelectToken("AccountingCustomerParty.Party.PartyLegalEntity.CompanyID");
            decimal valor = (decimal?)doc.SelectToken("LegalMonetaryTotal.LineExtensionAmount") ?? 0;
            decimal total = (decimal?)doc.SelectToken("LegalMonetaryTotal.PayableAmount") ?? 0;
            decimal iva = doc.SelectTokens("TaxTotals[*].TaxAmount").Sum(t => (decimal)t);
            string clave = factura ? (string)doc["TechnicalKey"] : Program.Config("pinSoftware");

            var respuesta = new ServiceResponse { CodeMessage = 200, Message = "Documento {0} recibido" };
            respuesta.CUFE = CodigosDian.Cufe(numero, emision.Value, valor, iva, total, emisor, adquiriente, clave);
            respuesta.QR = CodigosDian.Qr(numero, emision.Value, emisor, adquiriente, total, respuesta.CUFE);

            // The program uses Message as a format string ({0} = document number) for CodeMessage >= 300.
            var desde = (DateTime?)doc["StartDate"];
            var hasta = (DateTime?)doc["EndDate"];
            if (!factura)
            {
                var resolucion = ServicioRangos.ResolucionDelPrefijo((string)doc["Prefix"], emision.Value);
                desde = resolucion?.FechaVigenciaDesde;
                hasta = resolucion?.FechaVigenciaHasta;
            }
            if (desde != null && hasta != null && (emision.Value.Date < desde.Value.Date || emision.Value.Date > hasta.Value.Date))
            {
                respuesta.CodeMessage = 400;
                respuesta.Message = string.Format("Fecha vencida: el documento {{0}} tiene fecha de emisión {0:yyyy-MM-dd} fuera de la vigencia de la resolución ({1:yyyy-MM-dd} a {2:yyyy-MM-dd})",
                    emision, desde, hasta);
            }

            string carpeta = Path.Combine(Program.Salida, "api");
            Directory.CreateDirectory(carpeta);
            File.WriteAllText(Path.Combine(carpeta, tipo + "-" + numero + ".json"), cuerpo);
            Program.Registrar("api.jsonl", new { fecha = DateTime.Now, tipo, numero, usuario, respuesta.CodeMessage, respuesta.CUFE });
            Contestar(ctx, respuesta);
        }
    }
}
