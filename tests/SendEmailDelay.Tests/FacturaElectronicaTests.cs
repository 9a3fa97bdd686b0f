/*
 * Drives the electronic-invoice run end to end through the real executable and checks its effects
 * in the database, the API request files and the service records. The constructor empties the
 * guide and log tables and deletes the service records before each test, and the assembly runs
 * tests one at a time because they all share these. Helpers seed pending INVOIC guides and, with
 * Reproceso, a log row that makes the run resume a guide from a given step. The tests then read
 * the guide row, its newest log row and the recorded API calls to tell which steps ran.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// EnviarFacturaElectronica: cada guia INVOIC pendiente pasa por validacion, token, consecutivo
    /// (Rangos), API de factura (/api/Factura), QR, actualizacion de la guia y PDF; cada
    /// inconsistencia queda en env_logfacturaelectronica con el paso alcanzado.
    /// </summary>
    public class FacturaElectronicaTests
    {
        /// <summary>
        /// Folder where each invoice request sent to the API is stored as one JSON file, named
        /// after prefix and number, such as factura-SETT1.json.
        /// </summary>
        static string Api => Path.Combine(Entorno.Salida, "api");

        /// <summary>
        /// xUnit builds a new instance for every test, so this cleanup runs before each one;
        /// removing resoluciones.json makes the numbering start over from the data file, so the
        /// first guide of a test gets consecutive 1.
        /// </summary>
        public FacturaElectronicaTests()
        {
            Entorno.Sql("DELETE FROM env_logfacturaelectronica");
            Entorno.Sql("DELETE FROM guia");
            // resoluciones.json vuelve a crearse desde stubs/Servicios/datos en la siguiente llamada.
            foreach (var archivo in new[] { "resoluciones.json", "rangos.jsonl", "serviceaccess.jsonl", "api.jsonl" })
                File.Delete(Path.Combine(Entorno.Salida, archivo));
            if (Directory.Exists(Api))
                Directory.Delete(Api, true);
        }

        /// <summary>
        /// Inserts one pending INVOIC guide of office 001 with prefix SETT and a full, valid set of
        /// acquirer fields; the optional parameters let a test spoil just the email, the client
        /// identification (stored in clientid) or the document date, which defaults to today.
        /// </summary>
        static void NuevaGuia(string congui, string correo = "cliente@correo.test", string identificacion = "800111222", DateTime? fecha = null)
        {
            Entorno.Sql(@"INSERT INTO guia (codofi, congui, tipofacturanota, documentdate, acquirername, acquirersurname, acquireraddress, acquirerpostalcode,
                    adquireremail, clientid, acquireridentificationtype, acquirerdocumentidentificationtype, acquirerregimen, electronicinvoiceclienttypeid,
                    electronicinvoiceclientid, codciu_dane, ciu_dane, coddepto_dane, prefix, countryid, filialid, employmentlogin, descon, grossamount, totalvalue, solutioncenteraddress)
                VALUES ('001', @p0, 'INVOIC', @p1, 'Ana', 'Rojas', 'Calle 10 # 5-20', '110111', @p2, @p3, 1, 31, 2, 1, 'EC1', '11001', 'Bogota', '11',
                    'SETT', 57, 1, 'facturador', 'Flete Bogota-Cali', 100000, 100000, 'Cra 7 # 71-21')",
                congui, fecha ?? DateTime.Today, correo, identificacion);
        }

        /// <summary>Deja la guia como la deja un intento anterior que llego al paso dado con un consecutivo ya asignado.</summary>
        static void Reproceso(string congui, int paso, long consecutivo, string cufe)
        {
            // QR text in the form a previous attempt stores it: Base64 of the invoice number and
            // CUFE, so consecutive 40 with an empty CUFE encodes NumFac: SETT40, a newline, then
            // CUFE: with nothing after it.
            string qr = Convert.ToBase64String(Encoding.UTF8.GetBytes("NumFac: SETT" + consecutivo + "\nCUFE: " + cufe));
            // noprocesar is true and resolution, prefix and consecutive are filled in, so the run
            // takes the step and number from this row instead of requesting a new consecutive.
            Entorno.Sql(@"INSERT INTO env_logfacturaelectronica (mensaje, codofi, congui, tipofacturanota, clasificadorerror, noprocesar, paso, resolucion, consecutivodian, prefijopunto, cufe, qr)
                VALUES ('intento anterior', '001', @p0, 'INVOIC', 'Error', true, @p1, '18760000001', @p2, 'SETT', @p3, @p4)",
                congui, paso, consecutivo.ToString(), cufe, qr);
        }

        /// <summary>
        /// Rows[0] throws when the guide is missing, so each lookup also checks that it exists.
        /// </summary>
        static DataRow Guia(string congui) =>
            Entorno.Consultar("SELECT * FROM guia WHERE congui = @p0", congui).Rows[0];

        /// <summary>
        /// Highest id first, so a row written by this run outranks the one Reproceso inserted.
        /// </summary>
        static DataRow UltimoLog(string congui) =>
            Entorno.Consultar("SELECT * FROM env_logfacturaelectronica WHERE congui = @p0 ORDER BY id DESC", congui).Rows[0];

        /// <summary>
        /// A file that was never written counts as no calls at all.
        /// </summary>
        static string[] Registro(string archivo) =>
            File.Exists(Path.Combine(Entorno.Salida, archivo)) ? File.ReadAllLines(Path.Combine(Entorno.Salida, archivo)) : new string[0];

        /// <summary>
        /// Single fails unless exactly one API record carries that number (consecutive 2 must match
        /// one record with numero SETT2), so the guide's CUFE is compared with the one returned for
        /// its own invoice.
        /// </summary>
        static string CufeDeLaApi(object consecutivo) =>
            Registro("api.jsonl").Select(JObject.Parse).Single(r => (string)r["numero"] == "SETT" + consecutivo)["CUFE"].ToString();

        /// <summary>
        /// Sorted names of the invoices sent to the API; empty when nothing was sent.
        /// </summary>
        static string[] DocumentosApi() =>
            Directory.Exists(Api) ? Directory.GetFiles(Api).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];

        [Fact]
        public void EmiteLasGuiasPendientesConConsecutivoCufeQrYPdf()
        {
            // Two valid guides, numbered in insertion order: 1001 gets 1 and 1002 gets 2.
            NuevaGuia("1001");
            NuevaGuia("1002");
            // A single company row fixes the issuer name the request must carry.
            Entorno.Sql("DELETE FROM trp_empresa");
            Entorno.Sql("INSERT INTO trp_empresa (nombre) VALUES ('Transportes Andinos S.A.S.')");

            Assert.Equal(0, Entorno.Ejecutar("EnviarFacturaElectronica"));

            // El emisor es la empresa, con la direccion de la sucursal de la guia.
            var emisor = JObject.Parse(File.ReadAllText(Path.Combine(Api, "factura-SETT1.json")))["AccountingSupplierParty"]["Party"];
            Assert.Equal("Transportes Andinos S.A.S.", (string)emisor["PartyTaxScheme"]["RegistrationName"]);
            Assert.Equal("Cra 7 # 71-21", (string)emisor["PhysicalLocation"]["Addresses"][0]["AddressLines"][0]["Line"]);

            // No log rows at all: neither guide hit an inconsistency at any step.
            Assert.Empty(Entorno.Consultar("SELECT id FROM env_logfacturaelectronica").Rows);
            foreach (var (congui, consecutivo) in new[] { ("1001", 1L), ("1002", 2L) })
            {
                var guia = Guia(congui);
                Assert.True((bool)guia["emitida"]);
                // The consecutive is stored both as a number and, as text, in pedido1.
                Assert.Equal(consecutivo, guia["consecutivodian"]);
                Assert.Equal(consecutivo.ToString(), guia["pedido1"]);
                Assert.Equal(18760000001L, guia["resolucion"]);
                Assert.Equal(CufeDeLaApi(consecutivo), guia["cufe"]);
                // The stored QR image is a bitmap, since BMP files begin with the bytes BM.
                Assert.Equal("BM", Encoding.ASCII.GetString((byte[])guia["qrcode"], 0, 2));
                // PDF named office + guide + -FE, so guide 1001 gives 0011001-FE.pdf.
                string pdf = Path.Combine(Entorno.Raiz, "out", "pdf", "001" + congui + "-FE.pdf");
                // pdfbase64 must equal the written file byte for byte, and pdf_pendiente_enviar
                // marks it for sending.
                Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(pdf)), guia["pdfbase64"]);
                Assert.True((bool)guia["pdf_pendiente_enviar"]);
                // The CUFE appears in the PDF as plain text, cufe: followed by the value.
                Assert.Contains("cufe: " + guia["cufe"], File.ReadAllText(pdf));
            }
        }

        [Fact]
        public void GuiaConDatosInvalidosSeRegistraSinLlamarServicios()
        {
            // 2001 is valid; 2002 fails email validation and 2003 has a two-digit identification,
            // below the minimum of 3.
            NuevaGuia("2001");
            NuevaGuia("2002", correo: "correo-invalido");
            NuevaGuia("2003", identificacion: "12");

            Entorno.Ejecutar("EnviarFacturaElectronica");

            // Solo la guia valida pidio token, consecutivo y factura.
            Assert.Single(Registro("serviceaccess.jsonl"));
            // Only one consecutive was requested, so the invalid guides stop before numbering and
            // spend no number.
            Assert.Single(Registro("rangos.jsonl"), l => l.Contains("ObtenerConsecutivoFacturaElectronica"));
            // The valid guide still receives number 1.
            Assert.Equal(new[] { "factura-SETT1.json" }, DocumentosApi());
            foreach (var (congui, motivo) in new[] { ("2002", "email del cliente correo-invalido no es valido"), ("2003", "identificación del cliente 12 es menor a 3") })
            {
                Assert.False((bool)Guia(congui)["emitida"]);
                var log = UltimoLog(congui);
                Assert.Equal("Inconsistencia de datos", log["clasificadorerror"]);
                // Step 1 is validation; noprocesar stays false, unlike rows that hold a spent
                // consecutive.
                Assert.Equal(1, log["paso"]);
                Assert.False((bool)log["noprocesar"]);
                Assert.Contains(motivo, (string)log["mensaje"]);
                // Nada de la guia anterior: ni su peticion a la API ni su prefijo.
                Assert.DoesNotContain("Request:", (string)log["mensaje"]);
                Assert.Equal("", log["prefijopunto"]);
            }
        }

        [Fact]
        public void GuiaRegistradaRetomaDesdeElPasoAlcanzado()
        {
            // Each guide resumes from a different step of a previous attempt.
            NuevaGuia("3001");
            Reproceso("3001", 4, 40, "");                  // consecutivo asignado, factura sin enviar
            NuevaGuia("3002");
            Reproceso("3002", 7, 70, "cufe-registrado");   // la API ya devolvio CUFE y QR
            NuevaGuia("3003");
            Reproceso("3003", 7, 71, new string('c', 3000)); // QR demasiado largo para dibujarlo

            Entorno.Ejecutar("EnviarFacturaElectronica");

            // None of the three requested a new consecutive: their numbers come from the log rows.
            Assert.DoesNotContain(Registro("rangos.jsonl"), l => l.Contains("ObtenerConsecutivoFacturaElectronica"));
            // Only the guide left at step 4 is sent to the API, with its stored number 40 as
            // BillId; the step 7 guides skip the call.
            Assert.Equal(new[] { "factura-SETT40.json" }, DocumentosApi());
            Assert.Equal(40, (int)JObject.Parse(File.ReadAllText(Path.Combine(Api, "factura-SETT40.json")))["BillId"]);
            var primera = Guia("3001");
            Assert.True((bool)primera["emitida"]);
            Assert.Equal(40L, primera["consecutivodian"]);
            // Its CUFE now comes from the API response for SETT40, replacing the empty one.
            Assert.Equal(CufeDeLaApi(40), primera["cufe"]);
            var segunda = Guia("3002");
            Assert.True((bool)segunda["emitida"]);
            Assert.Equal(70L, segunda["consecutivodian"]);
            // The step 7 guide keeps the CUFE from its log row and still gets its PDF.
            Assert.Equal("cufe-registrado", segunda["cufe"]);
            Assert.NotNull(segunda["pdfbase64"] as string);
            Assert.False((bool)Guia("3003")["emitida"]);
            var log = UltimoLog("3003");
            // A 3000-character CUFE makes the QR text too long to draw, so the guide stays
            // unissued and is logged again at step 7 with noprocesar set.
            Assert.Equal("Factura Generada, pero no se genero el bitmap del QR", log["clasificadorerror"]);
            Assert.Equal(7, log["paso"]);
            Assert.True((bool)log["noprocesar"]);
        }

        [Fact]
        public void FechaFueraDeLaResolucionSeRegistraComoFechaVencida()
        {
            // The document date lies before the validity period of the resolution, so the API
            // answers 400.
            NuevaGuia("4001", fecha: new DateTime(2018, 6, 1));

            Entorno.Ejecutar("EnviarFacturaElectronica");

            Assert.False((bool)Guia("4001")["emitida"]);
            var log = UltimoLog("4001");
            // The 400 answer is classified as an expired date and flagged with fechavencida = 1.
            Assert.Equal("Fecha vencida COD.400:", log["clasificadorerror"]);
            Assert.Equal(1, log["fechavencida"]);
            // Step 6 comes after numbering, so consecutive 1 was already taken.
            Assert.Equal(6, log["paso"]);
            // El consecutivo ya se gasto: queda registrado para retomar la guia con el mismo numero.
            Assert.True((bool)log["noprocesar"]);
            Assert.Equal("1", log["consecutivodian"]);
            // The message names the document number and its issue date.
            Assert.Contains("el documento 1 tiene fecha de emisión 2018-06-01", (string)log["mensaje"]);
        }

        [Fact]
        public void NumeracionAgotadaNoEmiteLaGuia()
        {
            // DateParseHandling.None keeps the dates as written text, so the rewritten file keeps
            // their original format.
            var datos = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(Path.Combine(Entorno.Raiz, "stubs", "Servicios", "datos", "resoluciones.json")),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            var resolucion = datos["Resoluciones"][0];
            // Setting the last assigned number to the upper limit leaves no number free in the
            // range.
            resolucion["UltimoNumeroAsignado"] = resolucion["NumeroHasta"];
            // Written to the output folder, this file is read instead of the data file.
            File.WriteAllText(Path.Combine(Entorno.Salida, "resoluciones.json"), datos.ToString());
            NuevaGuia("5001");
            NuevaGuia("5002");
            // A previous attempt holding NumeroHasta + 1, one past the range, resumes straight at
            // the saving step.
            Reproceso("5002", 7, (long)resolucion["NumeroHasta"] + 1, "cufe-fuera-de-rango");

            Entorno.Ejecutar("EnviarFacturaElectronica");

            // Neither guide reached the API.
            Assert.Empty(DocumentosApi());
            // Sin consecutivo del servicio de numeracion.
            var log = UltimoLog("5001");
            Assert.Equal("Inconsistencia en servicio ResolucionDianPrefijoObtenerConsecutivo", log["clasificadorerror"]);
            Assert.Contains("Rango de numeración agotado", (string)log["mensaje"]);
            // 5001 fails at step 3, while requesting its consecutive.
            Assert.Equal(3, log["paso"]);
            // Con un consecutivo fuera del rango, la base de datos no guarda la factura.
            log = UltimoLog("5002");
            Assert.Equal("Factura Generada, pero no guardada en la BD", log["clasificadorerror"]);
            Assert.Contains("Numeracion agotada", (string)log["mensaje"]);
            // 5002 fails at step 8 when the database rejects the out-of-range number, and stays
            // marked noprocesar.
            Assert.Equal(8, log["paso"]);
            Assert.True((bool)log["noprocesar"]);
            Assert.False((bool)Guia("5001")["emitida"]);
            Assert.False((bool)Guia("5002")["emitida"]);
        }
    }
}
