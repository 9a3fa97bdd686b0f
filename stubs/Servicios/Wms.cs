// Stand-in for the warehouse system (urlWMS in src/App.config) at /wms?tipo=N, called by
// BRIDEVEL.WSServices.Estrategias.Services.ClientWMS. It answers {"datos":[...]} with the records
// of that type from <salida>/wms.json ({"1":[clientes], "2":[productos], "5":[proveedores]},
// written by the tests), passed through the program's own SREP.Models classes so the fields are
// the ones it reads. A missing file or type gives {"datos":[]}.
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SREP.Models;

namespace Servicios
{
    static class Wms
    {
        public static void Iniciar() => Program.Mapear("/wms", Atender);

        static void Atender(HttpListenerContext ctx)
        {
            string tipo = ctx.Request.QueryString["tipo"];
            string archivo = Path.Combine(Program.Salida, "wms.json");
            object datos = new object[0];
            if (File.Exists(archivo) && JObject.Parse(File.ReadAllText(archivo))[tipo ?? ""] is JArray registros)
            {
                if (tipo == "2") datos = registros.ToObject<List<ProductoWMS>>();
                else if (tipo == "1" || tipo == "5") datos = registros.ToObject<List<ClienteWMS>>();
            }
            Program.Responder(ctx, 200, JsonConvert.SerializeObject(new { datos }));
        }
    }
}
