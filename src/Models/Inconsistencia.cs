/*
 * Mutable holder for one log entry, read property by property by Log.GrabarInconsistencia and sent
 * to ENV_INSERTLOGFACTURAELECTRONICA. It has no logic, and every property only reads or writes its
 * private field.
 */
using BRIDEVEL.Componentes.BD;
using System;
using System.Data.SqlClient;

namespace SendEmailDelay.Models
{
    public class Inconsistencia
    {
        private string version;
        public string Version { get { return version; } set { version = value; } }
        private string mensaje;
        /// <summary>
        /// Log.GrabarInconsistencia overwrites Mensaje with the version prefixed, so the object
        /// changes after logging.
        /// </summary>
        public string Mensaje { get { return mensaje; } set { mensaje = value; } }
        private string tipoerror;
        public string TipoError { get { return tipoerror; } set { tipoerror = value; } }
        private bool procesar;
        public bool Procesar { get { return procesar; } set { procesar = value; } }
        private string oficina;
        public string Oficina { get { return oficina; } set { oficina = value; } }
        private string guia;
        public string Guia { get { return guia; } set { guia = value; } }
        private Int32 paso;
        public Int32 Paso { get { return paso; } set { paso = value; } }

        private string resolucion;
        public string Resolucion { get { return resolucion; } set { resolucion = value; } }

        private string consecutivoDIAN;
        public string ConsecutivoDIAN { get { return consecutivoDIAN; } set { consecutivoDIAN = value; } }

        private string prefijopunto;
        public string PrefijoPunto { get { return prefijopunto; } set { prefijopunto = value; } }

        private string cufe;
        public string CUFE { get { return cufe; } set { cufe = value; } }

        private string qr;
        public string QR { get { return qr; } set { qr = value; } }

        private string tipodocumento;
        public string Tipodocumento { get { return tipodocumento; } set { tipodocumento = value; } }

        private bool fechavencida;
        public bool Fechavencida { get { return fechavencida; } set { fechavencida = value; } }
        

    }
}
