/*
 * Runs the credit and debit note processes, named NC and ND, against a numbering file written
 * before each test, and checks the note rows, the API request files and the log. Each note needs
 * an issued invoice: NuevaNota inserts an emitted INVOIC row and a pending note row under the same
 * guide number, and the helpers tell them apart by tipofacturanota. The tests cover the number
 * taken from each type's range, resuming from a log row left at step 8, and an expired date being
 * flagged only on the note that got the 400 answer.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Notas credito (NC, Form1.NotaCredito.cs) y debito (ND, Form1.NotaDebito.cs): cada nota pendiente toma su numero de
    /// Rangos.ObtenerRangoNotasContables (tipo 2 credito, 1 debito), se envia a /api/NotaCredito o
    /// /api/NotaDebito con la factura de su guia como BillId, y guarda numero, CUFE, QR y PDF.
    /// </summary>
    public class NotasTests
    {
        /// <summary>Numeracion de prueba: facturas SETT desde 700, notas credito desde 500, debito desde 800.</summary>
        internal const string Resoluciones = @"{ ""Resoluciones"": [ { ""NumeroResolucion"": 18760000001, ""Prefijo"": ""SETT"", ""NumeroDesde"": 700,
            ""NumeroHasta"": 5000000, ""UltimoNumeroAsignado"": 0, ""FechaResolucion"": ""2019-01-19"", ""FechaVigenciaDesde"": ""2019-01-19"",
            ""FechaVigenciaHasta"": ""2035-01-19"", ""ClaveTecnica"": ""fc8eac422eba16e22ffd8c6f94b3f40a6e38162c"" } ],
          ""Notas"": [ { ""TipoNota"": 2, ""NumeroDesde"": 500, ""NumeroHasta"": 100000, ""UltimoNumeroAsignado"": 0 },
                      { ""TipoNota"": 1, ""NumeroDesde"": 800, ""NumeroHasta"": 100000, ""UltimoNumeroAsignado"": 0 } ] }";

        /// <summary>
        /// Before each test, clears the tables and writes the numbering; every UltimoNumeroAsignado
        /// is 0, so the first NC is 500, the first ND 800 and the first invoice 700.
        /// </summary>
        public NotasTests()
        {
            Entorno.Sql("DELETE FROM env_logfacturaelectronica");
            Entorno.Sql("DELETE FROM guia");
            File.WriteAllText(Path.Combine(Entorno.Salida, "resoluciones.json"), Resoluciones);
        }

        /// <summary>Una guia pendiente (factura 'INVOIC' o nota 'NC'/'ND') del prefijo SETT.</summary>
        internal static void NuevaGuia(string congui, string tipo, string correo = "cliente@correo.test", DateTime? fecha = null)
        {
            // Fills every field the validation and the request use, with office BOG and prefix
            // SETT; only the email and the date vary.
            Entorno.Sql(@"INSERT INTO guia (codofi, congui, tipofacturanota, documentdate, adquireremail, prefix, countryid, filialid, clientid,
                    acquireridentificationtype, acquirerdocumentidentificationtype, acquirerregimen, electronicinvoiceclienttypeid, electronicinvoiceclientid,
                    acquirername, acquirersurname, acquireraddress, acquirerpostalcode, codciu_dane, ciu_dane, coddepto_dane, employmentlogin, descon,
                    grossamount, totalvalue, solutioncenteraddress)
                VALUES ('BOG', @p0, @p1, @p2, @p3, 'SETT', 1, 1, '800111222', 2, 31, 2, 1, '900123456', 'Carga', 'Andina', 'Calle 1 # 2-3', '110111',
                    '11001', 'Bogota', '11', 'robot', 'Ajuste flete', 20000, 23800, 'Cra 7 # 71-21')",
                congui, tipo, fecha ?? DateTime.Today, correo);
        }

        /// <summary>Nota pendiente de la guia, cuya factura ya emitida tiene el numero dado.</summary>
        static void NuevaNota(string congui, string tipo, long factura, string correo = "cliente@correo.test", DateTime? fecha = null)
        {
            // The invoice row shares the guide number with the note and is already emitted with
            // consecutivodian = factura; that number becomes the note's BillId.
            Entorno.Sql("INSERT INTO guia (codofi, congui, tipofacturanota, prefix, consecutivodian, emitida) VALUES ('BOG', @p0, 'INVOIC', 'SETT', @p1, true)", congui, factura);
            NuevaGuia(congui, tipo, correo, fecha);
        }

        /// <summary>
        /// Filtering by type is needed because the invoice and the note share congui.
        /// </summary>
        static DataRow Nota(string congui, string tipo) =>
            Entorno.Consultar("SELECT * FROM guia WHERE congui = @p0 AND tipofacturanota = @p1", congui, tipo).Rows[0];

        static DataRow UltimoLog(string congui) =>
            Entorno.Consultar("SELECT * FROM env_logfacturaelectronica WHERE congui = @p0 ORDER BY id DESC", congui).Rows[0];

        /// <summary>
        /// Request file the API writes per note, so NC with 500 gives notacredito-SETT500.json.
        /// </summary>
        static string Api(string tipo, long numero) =>
            Path.Combine(Entorno.Salida, "api", (tipo == "NC" ? "notacredito" : "notadebito") + "-SETT" + numero + ".json");

        /// <summary>Emite la nota valida con el numero del rango de su tipo y registra la del correo invalido.</summary>
        void EmiteNotaConNumeroDeSuTipo(string tipo, long numero)
        {
            // Note on invoice 55 with valid data; the next one, on invoice 56, fails email
            // validation.
            NuevaNota("2001", tipo, 55);
            NuevaNota("2002", tipo, 56, correo: "correo-malo");
            Entorno.Sql("DELETE FROM trp_empresa");
            Entorno.Sql("INSERT INTO trp_empresa (nombre) VALUES ('Transportes Andinos S.A.S.')");

            // The process name given to the executable is the type code itself.
            Assert.Equal(0, Entorno.Ejecutar(tipo));

            var nota = Nota("2001", tipo);
            Assert.True((bool)nota["emitida"]);
            Assert.Equal(numero, nota["consecutivodian"]);
            string enviada = File.ReadAllText(Api(tipo, numero));
            // BillId is the invoice number as a JSON string.
            Assert.Contains(@"""BillId"":""55""", enviada);
            // El emisor es la empresa, con la direccion de la sucursal de la guia.
            var emisor = Newtonsoft.Json.Linq.JObject.Parse(enviada)["AccountingSupplierParty"]["Party"];
            Assert.Equal("Transportes Andinos S.A.S.", (string)emisor["PartyTaxScheme"]["RegistrationName"]);
            Assert.Equal("Cra 7 # 71-21", (string)emisor["PhysicalLocation"]["Addresses"][0]["AddressLines"][0]["Line"]);
            Assert.Equal(96, ((string)nota["cufe"]).Length);
            Assert.Contains("NumFac: SETT" + numero, Encoding.UTF8.GetString(Convert.FromBase64String((string)nota["qr"])));
            Assert.Equal("BM", Encoding.ASCII.GetString((byte[])nota["qrcode"], 0, 2));
            // PDF named office + guide + type, so guide 2001 as NC gives BOG2001-NC.pdf.
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Entorno.Raiz, "out", "pdf", "BOG2001-" + tipo + ".pdf"))), nota["pdfbase64"]);

            Assert.False((bool)Nota("2002", tipo)["emitida"]);
            var log = UltimoLog("2002");
            Assert.Equal("Inconsistencia de datos", log["clasificadorerror"]);
            Assert.Equal(1, log["paso"]);
            // Validation fails before any API request, so no request text leaks into its log.
            Assert.DoesNotContain("Request:", (string)log["mensaje"]);
        }

        [Fact]
        public void NotaCreditoTomaNumeroDelRangoDeCredito() => EmiteNotaConNumeroDeSuTipo("NC", 500);

        [Fact]
        public void NotaDebitoTomaNumeroDelRangoDeDebito() => EmiteNotaConNumeroDeSuTipo("ND", 800);

        [Fact]
        public void CadaMetodoEmiteLaNotaDeSuTipo()
        {
            NuevaNota("5001", "NC", 85);
            NuevaNota("5002", "ND", 86);

            // Keeps the form's creation from installing a Windows Forms synchronization context on
            // the test thread.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            // Each method gets false and a type code; the pairs cross method names and codes, and
            // the asserts require a credit note numbered 500 and a debit note numbered 800, each
            // from its own range.
            using (var form = new Form1())
                foreach (var (metodo, tipo) in new[] { ("EnviarNotaDebitoElectronica", "NC"), ("EnviarNotaCreditoElectronica", "ND") })
                    typeof(Form1).GetMethod(metodo, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { false, tipo });

            Assert.Contains(@"""CreditNoteId"":500", File.ReadAllText(Api("NC", 500)));
            Assert.Contains(@"""DebitNoteId"":800", File.ReadAllText(Api("ND", 800)));
        }

        [Fact]
        public void NotaQueSuperoElApiSeEmiteConNumeroYCodigosGuardados()
        {
            // Both types go through the same steps in one test, each with its own guide.
            foreach (var (congui, tipo) in new[] { ("3001", "NC"), ("3002", "ND") })
            {
                NuevaNota(congui, tipo, 65);
                // Un intento anterior obtuvo numero 40, CUFE y QR y fallo al crear el PDF (paso 8).
                string qr = Convert.ToBase64String(Encoding.UTF8.GetBytes("NumFac: SETT40\nCUFE: cude-previo"));
                // A step 8 row with noprocesar set makes the run reuse its number, CUFE and QR.
                Entorno.Sql(@"INSERT INTO env_logfacturaelectronica (mensaje, codofi, congui, tipofacturanota, clasificadorerror, noprocesar, paso, consecutivodian, prefijopunto, cufe, qr)
                    VALUES ('intento anterior', 'BOG', @p0, @p1, 'Factura Generada, pero no se transmitio el PDF', true, 8, '40', 'SETT', 'cude-previo', @p2)", congui, tipo, qr);

                Entorno.Ejecutar(tipo);

                var nota = Nota(congui, tipo);
                Assert.True((bool)nota["emitida"]);
                Assert.Equal(40L, nota["consecutivodian"]);
                Assert.Equal("cude-previo", nota["cufe"]);
                Assert.Equal(qr, nota["qr"]);
                // No request file for 40, so the API was not called again.
                Assert.False(File.Exists(Api(tipo, 40)));
            }
        }

        [Fact]
        public void FechaVencidaSoloMarcaLaNotaQueLaRecibio()
        {
            // Each pair holds a note dated before the resolution's validity and a following one
            // with a bad email.
            foreach (var (tipo, vencida, siguiente) in new[] { ("NC", "4001", "4002"), ("ND", "4003", "4004") })
            {
                // Fechada antes de la vigencia de la resolucion SETT: la API responde 400.
                NuevaNota(vencida, tipo, 75, fecha: new DateTime(2018, 6, 1));
                NuevaNota(siguiente, tipo, 76, correo: "correo-malo");

                Entorno.Ejecutar(tipo);

                var log = UltimoLog(vencida);
                Assert.Equal("Fecha vencida COD.400:", log["clasificadorerror"]);
                Assert.Equal(1, log["fechavencida"]);
                Assert.Equal("Inconsistencia de datos", UltimoLog(siguiente)["clasificadorerror"]);
                // fechavencida is 0 on the next note's log, so the flag set by the 400 answer does
                // not carry over to it.
                Assert.Equal(0, UltimoLog(siguiente)["fechavencida"]);
            }
        }
    }
}
