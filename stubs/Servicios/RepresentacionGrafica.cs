// Stands in for the platform's graphic representation service
// (representaciongrafica.IRepresentacionGrafica.ActualizarFacturaElectronicaRegistradaPdf): keeps the
// invoice PDF in <salida>/representacion/<Prefijo><NumeroFactura>.pdf and the other fields in
// <salida>/representacion.jsonl.
using System;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using SendEmailDelay.representaciongrafica;

namespace Servicios
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServicioRepresentacion : IRepresentacionGrafica
    {
        public bool ActualizarFacturaElectronicaRegistradaPdf(ListaFacturasRegistradasPDF f)
        {
            byte[] pdf = null;
            try { pdf = Convert.FromBase64String(f?.Pdf_Factura ?? ""); }
            catch (FormatException) { }
            bool valido = pdf != null && pdf.Length > 4 && Encoding.ASCII.GetString(pdf, 0, 5) == "%PDF-";
            if (valido)
            {
                string carpeta = Path.Combine(Program.Salida, "representacion");
                Directory.CreateDirectory(carpeta);
                File.WriteAllBytes(Path.Combine(carpeta, f.Prefijo + f.NumeroFactura + ".pdf"), pdf);
            }
            Program.Registrar("representacion.jsonl", new { fecha = DateTime.Now, f?.Prefijo, f?.NumeroFactura, f?.IdPais, f?.IdFIlial,
                f?.CorreoAdquiriente, f?.LoginModificacion, bytesPdf = pdf?.Length ?? 0, guardado = valido });
            return valido;
        }

        public Task<bool> ActualizarFacturaElectronicaRegistradaPdfAsync(ListaFacturasRegistradasPDF f) => Task.FromResult(ActualizarFacturaElectronicaRegistradaPdf(f));
        /// <summary>
        /// This operation and the ones below throw NotSupportedException in this stub, whereas the
        /// real graphic representation service carries them out; only the invoice PDF update works
        /// here.
        /// </summary>
        public MensajeFacturasRegistradas FacturaRegistraMovimientoAcuso(int NumeroConsecutivo) => throw new NotSupportedException();
        public Task<MensajeFacturasRegistradas> FacturaRegistraMovimientoAcusoAsync(int NumeroConsecutivo) => throw new NotSupportedException();
        public MensajeFacturasRegistradas FacturaRegistraMovimientos(int NumeroConsecutivo, int idTipoMovimiento, int? idCausal, DateTime? fechaMovimiento, string descripcion, string loginEmpleado) => throw new NotSupportedException();
        public Task<MensajeFacturasRegistradas> FacturaRegistraMovimientosAsync(int NumeroConsecutivo, int idTipoMovimiento, int? idCausal, DateTime? fechaMovimiento, string descripcion, string loginEmpleado) => throw new NotSupportedException();
        public FacturaMovimientos FacturaConsultaMovimientos(short idPais, int idFlial, string prefijoNumeroFactura) => throw new NotSupportedException();
        public Task<FacturaMovimientos> FacturaConsultaMovimientosAsync(short idPais, int idFlial, string prefijoNumeroFactura) => throw new NotSupportedException();
        public MensajeFacturasRegistradas FacturaActualizarRuta(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, long? NumeroConsecutivo, string loginEmpleado) => throw new NotSupportedException();
        public Task<MensajeFacturasRegistradas> FacturaActualizarRutaAsync(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, long? NumeroConsecutivo, string loginEmpleado) => throw new NotSupportedException();
        public bool ActualizarNotaRegistradasPdf(ListaNotasRegistradas objListaNotasRegistradas) => throw new NotSupportedException();
        public Task<bool> ActualizarNotaRegistradasPdfAsync(ListaNotasRegistradas objListaNotasRegistradas) => throw new NotSupportedException();
        public ListaFacturasRegistradas ConsultarFR_porPrefijoNumeroFactura(int pais, int filial, string PrefijoNumeroFactura) => throw new NotSupportedException();
        public Task<ListaFacturasRegistradas> ConsultarFR_porPrefijoNumeroFacturaAsync(int pais, int filial, string PrefijoNumeroFactura) => throw new NotSupportedException();
    }
}
