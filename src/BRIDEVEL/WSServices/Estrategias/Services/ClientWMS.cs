using System.Configuration;
using System.Net;
using System.Text;

namespace BRIDEVEL.WSServices.Estrategias.Services
{
    /// <summary>
    /// Datos del sistema de bodega (WMS) de un tipo: 1 clientes, 2 productos, 5 proveedores.
    /// </summary>
    public class ClientWMS
    {
        private readonly int tipo;

        public ClientWMS(int tipo)
        {
            this.tipo = tipo;
        }

        /// <summary>
        /// JSON {"datos": [...]} que devuelve el WMS en "urlWMS" para el tipo.
        /// </summary>
        public string ObtenerDatosJSON()
        {
            using (WebClient cliente = new WebClient())
            {
                cliente.Encoding = Encoding.UTF8;
                cliente.Headers[HttpRequestHeader.Accept] = "application/json";
                return cliente.DownloadString(ConfigurationManager.AppSettings["urlWMS"] + tipo);
            }
        }
    }
}
