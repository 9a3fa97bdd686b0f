// Stands in for the DIAN numbering service (Rangos.IRangos): invoice resolutions and the credit /
// debit note ranges, with their counters, live in <salida>/resoluciones.json, which is created from
// datos/resoluciones.json when missing and read again on every call (tests may overwrite it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SendEmailDelay.Rangos;

namespace Servicios
{
    public class RangoNumeracion
    {
        public long NumeroDesde { get; set; }
        public long NumeroHasta { get; set; }
        public long UltimoNumeroAsignado { get; set; }
        public long Siguiente() => Math.Max(UltimoNumeroAsignado + 1, NumeroDesde);
    }

    public class Resolucion : RangoNumeracion
    {
        public long NumeroResolucion { get; set; }
        public string Prefijo { get; set; }
        public DateTime FechaResolucion { get; set; }
        public DateTime FechaVigenciaDesde { get; set; }
        public DateTime FechaVigenciaHasta { get; set; }
        public string ClaveTecnica { get; set; }
    }

    public class RangoNotas : RangoNumeracion
    {
        /// <summary>1 = debit note, 2 = credit note (the tipoNota the program sends).</summary>
        public short TipoNota { get; set; }
    }

    public class DatosRangos
    {
        public List<Resolucion> Resoluciones { get; set; } = new List<Resolucion>();
        public List<RangoNotas> Notas { get; set; } = new List<RangoNotas>();
    }

    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServicioRangos : IRangos
    {
        static readonly object bloqueo = new object();
        static readonly JsonSerializerSettings formato = new JsonSerializerSettings { Formatting = Formatting.Indented, DateFormatString = "yyyy-MM-dd" };

        /// <summary>Runs <paramref name="accion"/> on the data file under a lock, saving it afterwards when asked.</summary>
        static T Usar<T>(string operacion, bool guardar, Func<DatosRangos, T> accion)
        {
            lock (bloqueo)
            {
                string archivo = Path.Combine(Program.Salida, "resoluciones.json");
                if (!File.Exists(archivo))
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "datos", "resoluciones.json"), archivo);
                var datos = JsonConvert.DeserializeObject<DatosRangos>(File.ReadAllText(archivo), formato);
                T resultado = accion(datos);
                if (guardar) File.WriteAllText(archivo, JsonConvert.SerializeObject(datos, formato));
                Program.Registrar("rangos.jsonl", new { fecha = DateTime.Now, operacion, resultado });
                return resultado;
            }
        }

        /// <summary>
        /// The prefix's resolution in force on <paramref name="fecha"/>, else its last one (null without
        /// one): the tax API stand-in checks a note's issue date against its validity.
        /// </summary>
        public static Resolucion ResolucionDelPrefijo(string prefijo, DateTime fecha)
        {
            lock (bloqueo)
            {
                string archivo = Path.Combine(Program.Salida, "resoluciones.json");
                if (!File.Exists(archivo)) return null;
                var delPrefijo = JsonConvert.DeserializeObject<DatosRangos>(File.ReadAllText(archivo), formato).Resoluciones
                    .Where(r => string.Equals(r.Prefijo, prefijo, StringComparison.OrdinalIgnoreCase)).ToList();
                return delPrefijo.FirstOrDefault(r => fecha.Date >= r.FechaVigenciaDesde.Date && fecha.Date <= r.FechaVigenciaHasta.Date) ?? delPrefijo.LastOrDefault();
            }
        }

        public ObtenerConsecutivoFE ObtenerConsecutivoFacturaElectronica(string prefijoPunto, short idPais, short idFilial) => Usar("ObtenerConsecutivoFacturaElectronica " + prefijoPunto, true, datos =>
        {
            var delPrefijo = datos.Resoluciones.Where(r => string.Equals(r.Prefijo, prefijoPunto, StringComparison.OrdinalIgnoreCase)).ToList();
            if (delPrefijo.Count == 0)
                return new ObtenerConsecutivoFE { success = false, message = "No hay resolución de facturación para el prefijo " + prefijoPunto };
            var resolucion = delPrefijo.FirstOrDefault(r => r.Siguiente() <= r.NumeroHasta);
            if (resolucion == null)
                return new ObtenerConsecutivoFE { success = false, NumeroResolucion = delPrefijo.Last().NumeroResolucion, message = "Rango de numeración agotado para el prefijo " + prefijoPunto };
            resolucion.UltimoNumeroAsignado = resolucion.Siguiente();
            return new ObtenerConsecutivoFE { success = true, NumeroConsecutivo = resolucion.UltimoNumeroAsignado, NumeroResolucion = resolucion.NumeroResolucion, message = "Consecutivo asignado" };
        });

        public ListaResoluciones[] ConsultaResolucionDIAN(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) => Usar("ConsultaResolucionDIAN " + numeroResolucion + " " + prefijoPunto, false, datos =>
        {
            var r = datos.Resoluciones.FirstOrDefault(x => x.NumeroResolucion == numeroResolucion && string.Equals(x.Prefijo, prefijoPunto, StringComparison.OrdinalIgnoreCase));
            if (r == null)
                return new[] { new ListaResoluciones { Activa = false, NumeroResolucion = numeroResolucion, Prefijo = prefijoPunto, IdPais = idPais, IdFilial = idFilial,
                    Message = "No existe la resolución " + numeroResolucion + " para el prefijo " + prefijoPunto } };
            bool activa = DateTime.Today >= r.FechaVigenciaDesde.Date && DateTime.Today <= r.FechaVigenciaHasta.Date;
            return new[] { new ListaResoluciones
            {
                Activa = activa, ClaveTecnica = r.ClaveTecnica, FechaResolucion = r.FechaResolucion,
                FechaVigenciaDesde = r.FechaVigenciaDesde, FechaVigenciaHasta = r.FechaVigenciaHasta,
                IdPais = idPais, IdFilial = idFilial, NumeroResolucion = r.NumeroResolucion, Prefijo = r.Prefijo,
                NumeroDesde = r.NumeroDesde, NumeroHasta = r.NumeroHasta, NumeroHastaOriginal = r.NumeroHasta, UltimoNumeroAsignado = r.UltimoNumeroAsignado,
                Message = activa ? "Resolución vigente"
                    : string.Format("La resolución {0} no está vigente: vigencia del {1:yyyy-MM-dd} al {2:yyyy-MM-dd}", r.NumeroResolucion, r.FechaVigenciaDesde, r.FechaVigenciaHasta)
            } };
        });

        public ListaRangoNotaContable[] ObtenerRangoNotasContables(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas) => Usar("ObtenerRangoNotasContables " + tipoNota + " x" + cantidadNotasSolictadas, true, datos =>
        {
            var rango = datos.Notas.FirstOrDefault(n => n.TipoNota == tipoNota);
            long desde = rango?.Siguiente() ?? 0;
            string error = rango == null ? "No hay rango de notas para el tipo " + tipoNota
                : cantidadNotasSolictadas < 1 ? "Cantidad de notas no válida: " + cantidadNotasSolictadas
                : desde + cantidadNotasSolictadas - 1 > rango.NumeroHasta ? "Rango de notas agotado para el tipo " + tipoNota
                : null;
            if (error != null)
                return new[] { new ListaRangoNotaContable { NUMERO_NOTA = 0, message = error } };
            rango.UltimoNumeroAsignado = desde + cantidadNotasSolictadas - 1;
            return Enumerable.Range(0, cantidadNotasSolictadas).Select(i => new ListaRangoNotaContable { NUMERO_NOTA = desde + i, message = "Número de nota asignado" }).ToArray();
        });

        public Task<ObtenerConsecutivoFE> ObtenerConsecutivoFacturaElectronicaAsync(string prefijoPunto, short idPais, short idFilial) => Task.FromResult(ObtenerConsecutivoFacturaElectronica(prefijoPunto, idPais, idFilial));
        public Task<ListaRangoNotaContable[]> ObtenerRangoNotasContablesAsync(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas) => Task.FromResult(ObtenerRangoNotasContables(idPais, idFilial, tipoNota, cantidadNotasSolictadas));
        public Task<ListaResoluciones[]> ConsultaResolucionDIANAsync(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) => Task.FromResult(ConsultaResolucionDIAN(numeroResolucion, prefijoPunto, idPais, idFilial));
    }
}
