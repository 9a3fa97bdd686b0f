/*
 * Runs the SOAP variant of the invoice run as a process and checks one valid and one invalid
 * guide. Numbering comes from the NotasTests file, so invoices start at 700; the CUFE must appear
 * in the code-generation record, the QR text must name SETT700, and the locally written PDF must
 * equal the copy the representation service stored as SETT700.pdf. The guide with a bad email is
 * logged at step 1 and left unissued.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// EnviarFacturaElectronica_SOAP (Form1.FacturaElectronicaSoap.cs): cada guia INVOIC pendiente toma consecutivo y
    /// resolucion de Rangos, CUFE y QR de GeneracionCodigosFE.GenerarCodigosDIAN, y registra su PDF
    /// con RepresentacionGrafica.ActualizarFacturaElectronicaRegistradaPdf.
    /// </summary>
    public class FacturaSoapTests
    {
        [Fact]
        public void EmiteLaFacturaConCodigosDelServicioYRegistraElPdf()
        {
            Entorno.Sql("DELETE FROM env_logfacturaelectronica");
            Entorno.Sql("DELETE FROM guia");
            // Invoice numbering starts at NumeroDesde 700 because nothing is assigned yet.
            File.WriteAllText(Path.Combine(Entorno.Salida, "resoluciones.json"), NotasTests.Resoluciones);
            NotasTests.NuevaGuia("1001", "INVOIC");
            NotasTests.NuevaGuia("1002", "INVOIC", correo: "correo-malo");

            Assert.Equal(0, Entorno.Ejecutar("EnviarFacturaElectronica_SOAP"));

            var guia = Entorno.Consultar("SELECT * FROM guia WHERE congui = '1001'").Rows[0];
            Assert.True((bool)guia["emitida"]);
            Assert.Equal(700L, guia["consecutivodian"]);
            Assert.Equal(18760000001L, guia["resolucion"]);
            Assert.Contains((string)guia["cufe"], File.ReadAllText(Path.Combine(Entorno.Salida, "codigosfe.jsonl")));
            Assert.Contains("NumFac: SETT700", Encoding.UTF8.GetString(Convert.FromBase64String((string)guia["qr"])));
            Assert.Equal("BM", Encoding.ASCII.GetString((byte[])guia["qrcode"], 0, 2));
            Assert.True((bool)guia["pdf_pendiente_enviar"]);
            // The local PDF is named office + guide (BOG1001-FE.pdf), while the registered copy is
            // named prefix + number.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Entorno.Raiz, "out", "pdf", "BOG1001-FE.pdf")), File.ReadAllBytes(Path.Combine(Entorno.Salida, "representacion", "SETT700.pdf")));

            Assert.False((bool)Entorno.Consultar("SELECT emitida FROM guia WHERE congui = '1002'").Rows[0]["emitida"]);
            var log = Entorno.Consultar("SELECT * FROM env_logfacturaelectronica WHERE congui = '1002'").Rows[0];
            Assert.Equal("Inconsistencia de datos", log["clasificadorerror"]);
            Assert.Equal(1, log["paso"]);
        }
    }
}
