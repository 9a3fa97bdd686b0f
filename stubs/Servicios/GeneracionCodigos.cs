// Stands in for the platform's CUFE/QR service (generacioncodigosfe.IGeneracionCodigosFE.GenerarCodigosDIAN),
// and holds the DIAN-style CUFE/CUDE and QR computation the tax API stand-in (ApiFactura.cs) uses too.
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using SendEmailDelay.generacioncodigosfe;

namespace Servicios
{
    /// <summary>
    /// Builds the hash input with a fixed -05:00 offset, tax codes 01, 04 and 03 (only the first
    /// carries a value) and the tipoAmbiente setting, and returns the QR text Base64-encoded. The
    /// WCF service below answers only GenerarCodigosDIAN and its async twin, logging every call,
    /// and throws NotSupportedException for the lookup and modify operations.
    /// </summary>
    public static class CodigosDian
    {
        static string Valor(decimal v) => v.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>
        /// Hex SHA-384 of NumFac + FecFac + HorFac + ValFac + 01 + ValIva + 04 + 0.00 + 03 + 0.00 + ValTot
        /// + NitOFE + NumAdq + ClTec (technical key; the software PIN for a CUDE) + TipoAmbiente.
        /// </summary>
        public static string Cufe(string numero, DateTime fecha, decimal valor, decimal iva, decimal total, string nitEmisor, string adquiriente, string clave)
        {
            string texto = numero + fecha.ToString("yyyy-MM-dd") + fecha.ToString("HH:mm:ss") + "-05:00" + Valor(valor)
                + "01" + Valor(iva) + "04" + Valor(0) + "03" + Valor(0) + Valor(total)
                + nitEmisor + adquiriente + clave + Program.Config("tipoAmbiente");
            return Program.Sha384(texto);
        }

        /// <summary>Base64 (UTF-8) of the QR text; the program turns "CUFE: " into the DIAN lookup link.</summary>
        public static string Qr(string numero, DateTime fecha, string nitEmisor, string adquiriente, decimal total, string cufe)
        {
            string texto = "NumFac: " + numero + "\nFecFac: " + fecha.ToString("yyyy-MM-dd") + "\nNitFac: " + nitEmisor
                + "\nDocAdq: " + adquiriente + "\nValTolFac: " + Valor(total) + "\nCUFE: " + cufe;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));
        }
    }

    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServicioCodigosFE : IGeneracionCodigosFE
    {
        public CodigosGenerados GenerarCodigosDIAN(RegistroFacturaNota r)
        {
            var respuesta = new CodigosGenerados();
            if (r == null || r.NumeroFacturaNota <= 0 || string.IsNullOrEmpty(r.ResolucionDIAN?.ClaveTecnica))
                respuesta.Mensaje = "Solicitud incompleta: faltan el número del documento o la clave técnica de la resolución";
            else
            {
                string numero = r.Prefijo + r.NumeroFacturaNota;
                respuesta.CUFE = CodigosDian.Cufe(numero, r.FechaFacturaNota, r.TotalImporteBruto, r.ValorIVA, r.ValorTotalFacturaNota,
                    r.IdEmpresaCliente, r.IdentificacionAdquiriente, r.ResolucionDIAN.ClaveTecnica);
                respuesta.QR = CodigosDian.Qr(numero, r.FechaFacturaNota, r.IdEmpresaCliente, r.IdentificacionAdquiriente, r.ValorTotalFacturaNota, respuesta.CUFE);
                respuesta.Mensaje = "Códigos generados";
            }
            Program.Registrar("codigosfe.jsonl", new { fecha = DateTime.Now, numero = r?.Prefijo + r?.NumeroFacturaNota, respuesta.CUFE, respuesta.Mensaje });
            return respuesta;
        }

        public Task<CodigosGenerados> GenerarCodigosDIANAsync(RegistroFacturaNota r) => Task.FromResult(GenerarCodigosDIAN(r));
        public FacturaRegistrada ConsultarFacturaRegistrada(string prefijo, decimal numeroFactura) => throw new NotSupportedException();
        public Task<FacturaRegistrada> ConsultarFacturaRegistradaAsync(string prefijo, decimal numeroFactura) => throw new NotSupportedException();
        public CodigosGenerados FacturaRegistradaModificar(RegistroFacturaNota r) => throw new NotSupportedException();
        public Task<CodigosGenerados> FacturaRegistradaModificarAsync(RegistroFacturaNota r) => throw new NotSupportedException();
    }
}
