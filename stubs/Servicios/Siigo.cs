// Stand-in for the Siigo accounting API (urlAPITokenSiigo, urlSiigo in src/App.config), as called by
// Services/ClientLogin.GetSiigoTokenSiigo and Services/ClienteEmisionSiigo:
//   POST /siigo/auth {username, access_key}            -> {access_token, expires_in, token_type, scope}
//   POST /siigo/v1/invoices      (Siigo.InvoiceCreate)   -> the invoice (SiigoResponse.InvoiceResponse)
//   GET  /siigo/v1/invoices/{id}                         -> the stored invoice
//   POST /siigo/v1/invoices/{id}/mail {mail_to, copy_to} -> recorded in <salida>/siigo/correos.jsonl
//   POST /siigo/v1/credit-notes  (Siigo.NC.CreditNoteCreate) -> the note (SiigoResponseNC.NotaCreditoResponse)
// /v1 needs "Authorization: Bearer <token from /auth>" and a Partner-Id header. Each document is kept
// as <salida>/siigo/<id>.json = {tipo, recibido (the request), documento (the answer)}; the CUFE in
// stamp.cufe is the hex SHA-384 of number + date + customer identification + total. A customer
// identification listed in identificacionRechazadaSiigo is rejected with 400; one listed in
// identificacionRechazadaDianSiigo is created, but its stamp is refused (status Rejected, no CUFE).
// Errors are {"Errors":[{"Code","Message"}]}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servicios
{
    static class Siigo
    {
        static readonly HashSet<string> tokens = new HashSet<string>();
        static readonly object bloqueo = new object();
        static string Carpeta => Path.Combine(Program.Salida, "siigo");

        public static void Iniciar() => Program.Mapear("/siigo/", Atender);

        static void Atender(HttpListenerContext ctx)
        {
            string ruta = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string metodo = ctx.Request.HttpMethod;
            if (ruta == "/siigo/auth" && metodo == "POST") { Autenticar(ctx); return; }
            if (!ruta.StartsWith("/siigo/v1/")) { Error(ctx, 404, "not_found", "Unknown resource"); return; }

            string autorizacion = ctx.Request.Headers["Authorization"] ?? "";
            bool valido;
            lock (tokens) valido = autorizacion.StartsWith("Bearer ") && tokens.Contains(autorizacion.Substring(7));
            if (!valido) { Error(ctx, 401, "unauthorized", "Missing or invalid Bearer token"); return; }
            if (string.IsNullOrWhiteSpace(ctx.Request.Headers["Partner-Id"])) { Error(ctx, 400, "invalid_partner_id", "The Partner-Id header is required"); return; }

            var partes = ruta.Substring("/siigo/v1/".Length).Split('/');
            if (partes[0] == "invoices" && partes.Length == 1 && metodo == "POST") CrearFactura(ctx);
            else if (partes[0] == "credit-notes" && partes.Length == 1 && metodo == "POST") CrearNota(ctx);
            else if (partes[0] == "invoices" && partes.Length == 2 && metodo == "GET") ConsultarFactura(ctx, partes[1]);
            else if (partes[0] == "invoices" && partes.Length == 3 && partes[2] == "mail" && metodo == "POST") EnviarCorreo(ctx, partes[1]);
            else Error(ctx, 404, "not_found", "Unknown resource");
        }

        static void Autenticar(HttpListenerContext ctx)
        {
            var solicitud = Leer<SendEmailDelay.Siigo.SiigoTokenRequest>(ctx);
            if (solicitud == null || solicitud.username != Program.Config("usuarioSiigo") || solicitud.access_key != Program.Config("llaveSiigo"))
            {
                Error(ctx, 401, "invalid_credentials", "Invalid username or access_key");
                return;
            }
            string token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            // Tokens are kept in memory until the process stops and never lapse, although the
            // answer states expires_in of 86400 seconds; the real Siigo API stops accepting a
            // token once that time has passed.
            lock (tokens) tokens.Add(token);
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(new { access_token = token, expires_in = 86400, token_type = "Bearer", scope = "SiigoAPI" }));
        }

        static void CrearFactura(HttpListenerContext ctx)
        {
            string cuerpo = Program.Cuerpo(ctx);
            var f = Leer<SendEmailDelay.Siigo.InvoiceCreate>(cuerpo);
            string falta = f == null ? "body" : f.document == null || f.document.id == 0 ? "document.id"
                : string.IsNullOrWhiteSpace(f.customer?.identification) ? "customer.identification"
                : f.items == null || f.items.Length == 0 || f.items.Any(i => i == null) ? "items"
                : f.payments == null || f.payments.Length == 0 ? "payments" : null;
            if (falta != null) { Error(ctx, 400, "parameter_required", "The field " + falta + " is required"); return; }
            if ((Program.Config("identificacionRechazadaSiigo") ?? "").Split(',').Select(s => s.Trim()).Contains(f.customer.identification.Trim()))
            {
                Error(ctx, 400, "invalid_reference", "The customer " + f.customer.identification + " was rejected");
                return;
            }

            // Each line total here is only quantity times price, with no taxes or discounts,
            // whereas the real API adds the taxes and discounts given for each item to the invoice
            // total.
            var items = f.items.Select(i => Renglon(i.code, i.description, i.quantity, i.price)).ToArray();
            decimal total = items.Sum(i => (decimal)i["total"]);
            string id = Guid.NewGuid().ToString();
            JObject documento;
            lock (bloqueo)
            {
                // The number is the highest number among stored invoices plus one, and the prefix
                // below is always FV, whereas the real API takes the prefix and consecutive from
                // the document type named in document.id.
                long numero = Siguiente("invoice");
                bool rechazadaDian = (Program.Config("identificacionRechazadaDianSiigo") ?? "").Split(',').Select(s => s.Trim()).Contains(f.customer.identification.Trim());
                string cufe = f.stamp?.send == true && !rechazadaDian ? Cufe(numero, f.date, f.customer.identification, total) : null;
                // When mail.send is true, mail.status is set to sent, but this stub sends no
                // e-mail, unlike the real API, which mails the stamped invoice to the customer.
                documento = JObject.FromObject(new
                {
                    id,
                    document = new { id = f.document.id },
                    prefix = "FV",
                    number = numero,
                    name = "FV-" + numero,
                    date = f.date,
                    customer = new { identification = f.customer.identification, branch_office = Entero(f.customer.branch_office) },
                    seller = f.seller,
                    total,
                    balance = total,
                    observations = f.observations,
                    items,
                    payments = f.payments.Select(p => new { id = Entero(p?.id), value = p?.value ?? 0, due_date = p?.due_date }),
                    stamp = new { status = cufe != null ? "Accepted" : f.stamp?.send == true ? "Rejected" : "Draft", cufe },
                    mail = new { status = f.mail?.send == true ? "sent" : "not_sent", observations = (string)null },
                    metadata = new { created = DateTime.Now },
                    public_url = "http://127.0.0.1:" + Program.Config("puertoRest") + "/siigo/public/" + id
                });
                Guardar(id, "invoice", cuerpo, documento);
            }
            Program.Responder(ctx, 201, documento.ToString(Formatting.None));
        }

        static void CrearNota(HttpListenerContext ctx)
        {
            string cuerpo = Program.Cuerpo(ctx);
            var n = Leer<SendEmailDelay.Siigo.NC.CreditNoteCreate>(cuerpo);
            string falta = n == null ? "body" : n.document == null || n.document.id == 0 ? "document.id"
                : string.IsNullOrWhiteSpace(n.invoice) ? "invoice"
                : n.items == null || n.items.Length == 0 || n.items.Any(i => i == null) ? "items" : null;
            if (falta != null) { Error(ctx, 400, "parameter_required", "The field " + falta + " is required"); return; }

            var items = n.items.Select(i => Renglon(i.code, i.description, i.quantity, i.price)).ToArray();
            decimal total = items.Sum(i => (decimal)i["total"]);
            string id = Guid.NewGuid().ToString();
            JObject documento;
            lock (bloqueo)
            {
                // The invoice is referenced by its id; its number or name (FV-n) is accepted too.
                var factura = Documentos("invoice").FirstOrDefault(d => (string)d["id"] == n.invoice.Trim()
                    || (string)d["number"] == n.invoice.Trim() || (string)d["name"] == n.invoice.Trim());
                if (factura == null) { Error(ctx, 400, "invalid_reference", "The invoice " + n.invoice + " does not exist"); return; }
                long numero = Siguiente("credit-note");
                string identificacion = (string)factura["customer"]["identification"];
                // The credit note is always stamped Accepted with a CUFE, even when the invoice's
                // customer is listed in identificacionRechazadaDianSiigo, whereas the real API
                // reports the DIAN outcome for the note.
                documento = JObject.FromObject(new
                {
                    id,
                    document = new { id = n.document.id },
                    prefix = "NC",
                    number = numero,
                    name = "NC-" + numero,
                    date = n.date,
                    invoice = new { id = (string)factura["id"], name = (string)factura["name"] },
                    invoice_data = new { cufe = (string)factura["stamp"]["cufe"], number = (long)factura["number"], date = (string)factura["date"], prefix = (string)factura["prefix"] },
                    reason = n.reason,
                    customer = factura["customer"],
                    seller = factura["seller"],
                    total,
                    items,
                    payments = (n.payments ?? new SendEmailDelay.Siigo.NC.Payment[0]).Select(p => new { id = Entero(p?.id), value = p?.value ?? 0, due_date = p?.due_date }),
                    stamp = new { status = "Accepted", cufe = Cufe(numero, n.date, identificacion, total) },
                    metadata = new { created = DateTime.Now }
                });
                Guardar(id, "credit-note", cuerpo, documento);
            }
            Program.Responder(ctx, 201, documento.ToString(Formatting.None));
        }

        static void ConsultarFactura(HttpListenerContext ctx, string id)
        {
            var documento = Buscar(id, "invoice");
            if (documento == null) Error(ctx, 404, "not_found", "The invoice " + id + " does not exist");
            else Program.Responder(ctx, 200, documento.ToString(Formatting.None));
        }

        static void EnviarCorreo(HttpListenerContext ctx, string id)
        {
            var correo = Leer<SendEmailDelay.Siigo.SendEmailSiigo>(ctx);
            var documento = Buscar(id, "invoice");
            if (documento == null) { Error(ctx, 404, "not_found", "The invoice " + id + " does not exist"); return; }
            if (string.IsNullOrWhiteSpace(correo?.mail_to)) { Error(ctx, 400, "parameter_required", "The field mail_to is required"); return; }
            // No e-mail is sent here: the request is only appended to siigo/correos.jsonl, whereas
            // the real API e-mails the invoice to mail_to and copy_to.
            Program.Registrar(Path.Combine("siigo", "correos.jsonl"), new { time = DateTime.Now.ToString("o"), invoice = id, name = (string)documento["name"], correo.mail_to, correo.copy_to });
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(new { id, status = "sent", correo.mail_to, correo.copy_to }));
        }

        static JObject Renglon(string code, string description, string quantity, int price)
        {
            decimal.TryParse(quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal cantidad);
            return JObject.FromObject(new { id = Guid.NewGuid().ToString(), code, description, quantity = cantidad, price, total = cantidad * price });
        }

        /// <summary>
        /// This CUFE hashes only number, date, customer identification and total, whereas the DIAN
        /// CUFE, also SHA-384, covers more fields such as issue time, taxes, issuer NIT, technical
        /// key and environment.
        /// </summary>
        static string Cufe(long numero, string fecha, string identificacion, decimal total)
        {
            return Program.Sha384(numero + fecha + identificacion + total.ToString("0.00", CultureInfo.InvariantCulture));
        }

        static int Entero(string texto) => int.TryParse(texto, out int valor) ? valor : 0;

        static T Leer<T>(HttpListenerContext ctx) where T : class => Leer<T>(Program.Cuerpo(ctx));

        static T Leer<T>(string cuerpo) where T : class
        {
            try { return JsonConvert.DeserializeObject<T>(cuerpo); }
            catch (JsonException) { return null; }
        }

        static void Error(HttpListenerContext ctx, int estado, string codigo, string mensaje) =>
            Program.Responder(ctx, estado, JsonConvert.SerializeObject(new { Errors = new[] { new { Code = codigo, Message = mensaje } } }));

        // ---- storage: one file per document under <salida>/siigo ----

        static IEnumerable<JObject> Guardados()
        {
            if (!Directory.Exists(Carpeta)) yield break;
            foreach (var archivo in Directory.GetFiles(Carpeta, "*.json"))
                yield return JObject.Parse(File.ReadAllText(archivo));
        }

        static IEnumerable<JObject> Documentos(string tipo) =>
            Guardados().Where(g => (string)g["tipo"] == tipo).Select(g => (JObject)g["documento"]);

        static long Siguiente(string tipo) => Documentos(tipo).Select(d => (long)d["number"]).DefaultIfEmpty(0).Max() + 1;

        static JObject Buscar(string id, string tipo)
        {
            if (!Guid.TryParse(id, out _)) return null;
            string archivo = Path.Combine(Carpeta, id + ".json");
            if (!File.Exists(archivo)) return null;
            var guardado = JObject.Parse(File.ReadAllText(archivo));
            return (string)guardado["tipo"] == tipo ? (JObject)guardado["documento"] : null;
        }

        static void Guardar(string id, string tipo, string recibido, JObject documento)
        {
            Directory.CreateDirectory(Carpeta);
            JToken solicitud;
            try { solicitud = JToken.Parse(recibido); } catch (JsonException) { solicitud = recibido; }
            var guardado = new JObject { ["tipo"] = tipo, ["recibido"] = solicitud, ["documento"] = documento };
            File.WriteAllText(Path.Combine(Carpeta, id + ".json"), guardado.ToString(Formatting.Indented));
        }
    }
}
