/*
 * Gives the shapes that the WMS JSON replies from ClientWMS are read into. RespuestaC holds a list
 * of clients or suppliers and RespuestaP holds a list of products, each under the datos key.
 * Property names follow the reply's keys, mixed case included.
 */
using System.Collections.Generic;

namespace SREP.Models
{
    /// <summary>
    /// Respuesta del WMS con clientes o proveedores.
    /// </summary>
    public class RespuestaC
    {
        /// <summary>
        /// Clients and suppliers share this list key, so one class serves both types.
        /// </summary>
        public List<ClienteWMS> datos { get; set; }
    }

    public class ClienteWMS
    {
        /// <summary>
        /// nit is numeric, so the reply must carry it as a number that fits in a long.
        /// </summary>
        public long nit { get; set; }
        public string nombre_cliente { get; set; }
        public string nombre_vendedor { get; set; }
        public string telefono { get; set; }
        public string direccion { get; set; }
    }

    /// <summary>
    /// Respuesta del WMS con productos.
    /// </summary>
    public class RespuestaP
    {
        public List<ProductoWMS> datos { get; set; }
    }

    public class ProductoWMS
    {
        public long nit { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public string cod_en_prov { get; set; }
        public decimal Costo_x_unidad { get; set; }
        public decimal costo_und_venta { get; set; }
        public int und_venta { get; set; }
        public int empaque { get; set; }
    }
}
