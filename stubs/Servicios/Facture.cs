// Stand-in for the Facture e-invoicing proxy (urlLogin, urlEmision, urlFolio in src/App.config), as
// called by Services/ClientLogin.CrearRequest, ClientEmision and ClientFolio:
//   POST /facture/login   {u, p, t} + X-Who            -> ResponseLogin (401 without token if wrong)
//   POST /facture/emision Factura XML + X-Who + Bearer -> ResponseEmision
//   GET  /facture/folio/PageIndex/{i}/PageSize/{n}     -> ResponseFolio with the ranges of rangosFolioFacture
// Each emitted document is kept as <salida>/facture/<n>.xml (as received) plus a line in
// <salida>/facture/emisiones.jsonl. Its documentNumber is the next number of the first range, and
// its UUID is the hex SHA-384 of Cabecera.Numero + FechaEmision + buyer id + Totales.General.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SendEmailDelay.Models;

namespace Servicios
{
    /// <summary>
    /// Keeps issued tokens only in memory, so a restart invalidates every login. Emissions are
    /// numbered by counting the .xml files already saved, under one lock so that two concurrent
    /// emissions cannot take the same number. An emission gets 400 when its XML fails to
    /// deserialize or lacks Cabecera.Numero, FechaEmision, a positive buyer id or Totales. Folio
    /// pages the configured ranges and uses page 1 of size 10 for missing or non-positive values.
    /// </summary>
    static class Facture
    {
        static readonly HashSet<string> tokens = new HashSet<string>();
        static readonly object bloqueo = new object();
        static string Carpeta => Path.Combine(Program.Salida, "facture");

        public static void Iniciar()
        {
            Program.Mapear("/facture/login", Login);
            Program.Mapear("/facture/emision", Emision);
            Program.Mapear("/facture/folio", Folio);
        }

        static void Login(HttpListenerContext ctx)
        {
            JObject datos = null;
            try { datos = JObject.Parse(Program.Cuerpo(ctx)); } catch (JsonException) { }
            if (string.IsNullOrEmpty(ctx.Request.Headers["X-Who"]) || datos == null
                || (string)datos["u"] != Program.Config("usuarioFacture") || (string)datos["p"] != Program.Config("claveFacture")
                || (string)datos["t"] != Program.Config("tenantFacture"))
            {
                Program.Responder(ctx, 401, "{\"error\":\"usuario, clave, tenant o X-Who invalidos\"}");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (tokens) tokens.Add(token);
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(new ResponseLogin { displayName = (string)datos["u"], accessToken = token, tenantId = (string)datos["t"] }));
        }

        static bool Autorizado(HttpListenerContext ctx)
        {
            string valor = ctx.Request.Headers["Authorization"] ?? "";
            lock (tokens)
                return !string.IsNullOrEmpty(ctx.Request.Headers["X-Who"]) && valor.StartsWith("Bearer ") && tokens.Contains(valor.Substring(7));
        }

        static void Emision(HttpListenerContext ctx)
        {
            if (!Autorizado(ctx)) { Rechazar(ctx, 401, "Token o X-Who invalidos"); return; }
            string xml = Program.Cuerpo(ctx);
            Factura factura;
            try { factura = (Factura)new XmlSerializer(typeof(Factura)).Deserialize(new StringReader(xml)); }
            catch (InvalidOperationException ex) { Rechazar(ctx, 400, "XML invalido: " + (ex.InnerException ?? ex).Message); return; }
            var c = factura.Cabecera;
            string falta = c == null || string.IsNullOrWhiteSpace(c.Numero) ? "Cabecera.Numero"
                : string.IsNullOrWhiteSpace(c.FechaEmision) ? "Cabecera.FechaEmision"
                : factura.Cliente == null || factura.Cliente.NumeroIdentificacion <= 0 ? "Cliente.NumeroIdentificacion"
                : factura.Totales == null ? "Totales" : null;
            if (falta != null) { Rechazar(ctx, 400, "Falta " + falta); return; }

            string total = factura.Totales.General.ToString("0.00", CultureInfo.InvariantCulture);
            string uuid = Program.Sha384(c.Numero + c.FechaEmision + factura.Cliente.NumeroIdentificacion + total);
            var respuesta = new ResponseEmision { isSuccess = true, requestId = Guid.NewGuid().ToString(), UUID = uuid, validatingErrorMessages = new List<string>() };
            lock (bloqueo)
            {
                Directory.CreateDirectory(Carpeta);
                int n = Emitidas() + 1;
                var rango = Rangos().First();
                // With startingAt 1000 and two files already saved, n is 3 and the number is the
                // prefix followed by 1002.
                respuesta.documentNumber = rango.prefix + (long.Parse(rango.startingAt) + n - 1);
                respuesta.QR = "NumFac: " + respuesta.documentNumber + "\nFecFac: " + c.FechaEmision + "\nHorFac: " + c.HoraEmision
                    + "\nNitFac: " + ctx.Request.Headers["X-Who"] + "\nDocAdq: " + factura.Cliente.NumeroIdentificacion + "\nValTolFac: " + total + "\nCUFE: " + uuid;
                File.WriteAllText(Path.Combine(Carpeta, n + ".xml"), xml);
                Program.Registrar(Path.Combine("facture", "emisiones.jsonl"), new
                {
                    archivo = n + ".xml",
                    time = DateTime.Now.ToString("o"),
                    respuesta.documentNumber,
                    respuesta.UUID,
                    numero = c.Numero,
                    fechaEmision = c.FechaEmision,
                    horaEmision = c.HoraEmision,
                    vencimiento = c.Vencimiento,
                    moneda = c.MonedaFactura,
                    comprador = new { factura.Cliente.NumeroIdentificacion, factura.Cliente.RazonSocial },
                    totales = new { factura.Totales.Bruto, factura.Totales.BaseImponible, factura.Totales.Impuestos, factura.Totales.BrutoMasImpuestos, factura.Totales.General }
                });
            }
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(respuesta));
        }

        static void Rechazar(HttpListenerContext ctx, int estado, string mensaje) =>
            Program.Responder(ctx, estado, JsonConvert.SerializeObject(new ResponseEmision { isSuccess = false, validatingErrorMessages = new List<string> { mensaje } }));

        static void Folio(HttpListenerContext ctx)
        {
            if (!Autorizado(ctx)) { Program.Responder(ctx, 401, "{\"error\":\"Token o X-Who invalidos\"}"); return; }
            // .../folio/PageIndex/{i}/PageSize/{n}; page 1 of 10 when they are missing.
            var partes = ctx.Request.Url.AbsolutePath.Split('/').ToList();
            int Numero(string nombre, int omision)
            {
                int i = partes.FindIndex(p => p.Equals(nombre, StringComparison.OrdinalIgnoreCase));
                return i >= 0 && i + 1 < partes.Count && int.TryParse(partes[i + 1], out int v) && v > 0 ? v : omision;
            }
            int pagina = Numero("PageIndex", 1), tamano = Numero("PageSize", 10);
            List<ItemsFolio> rangos;
            lock (bloqueo) rangos = Rangos();
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(new ResponseFolio
            {
                items = rangos.Skip((pagina - 1) * tamano).Take(tamano).ToList(),
                pageNumber = pagina,
                pageSize = tamano,
                totalItemCount = rangos.Count,
                totalPages = (rangos.Count + tamano - 1) / tamano,
                additionalItems = new List<object>()
            }));
        }

        static int Emitidas() => Directory.Exists(Carpeta) ? Directory.GetFiles(Carpeta, "*.xml").Length : 0;

        /// <summary>
        /// Ranges of setting rangosFolioFacture, separated by ';', each
        /// prefijo|resolucion|desde|hasta|fechaInicio|fechaFin|tipoDocumento. The first one numbers the
        /// emitted invoices, so its "current" is the next number to be given.
        /// </summary>
        static List<ItemsFolio> Rangos()
        {
            int emitidas = Emitidas();
            // Each range needs seven '|'-separated fields, with numeric desde and an
            // invariant-culture fechaInicio. Only the first range's current moves, by the count of
            // saved emissions.
            return Program.Config("rangosFolioFacture").Split(';').Select((texto, i) =>
            {
                var r = texto.Trim().Split('|');
                return new ItemsFolio
                {
                    id = (i + 1).ToString(),
                    prefix = r[0],
                    approbationNumber = r[1],
                    startingAt = r[2],
                    endingAt = r[3],
                    stringStartingAt = r[0] + r[2],
                    stringEndingAt = r[0] + r[3],
                    current = (long.Parse(r[2]) + (i == 0 ? emitidas : 0)).ToString(),
                    approbationStartingDate = r[4],
                    approbationEndingDate = r[5],
                    documentType = r[6],
                    documentTypePrefix = r[0],
                    isAutomatic = true,
                    enabled = true,
                    processCodes = new List<string>(),
                    branchCodes = new List<string>(),
                    createdOnDate = DateTime.Parse(r[4], CultureInfo.InvariantCulture)
                };
            }).ToList();
        }
    }
}
