using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace BRIDEVEL.Componentes.BD
{
    /// <summary>
    /// Acceso a la base de datos de la aplicacion, con la cadena de conexion "connectionStringBD".
    /// </summary>
    public class BDAcceso
    {
        /// <summary>
        /// Conexion sin abrir; quien la usa la abre o deja que el adaptador lo haga.
        /// </summary>
        public SqlConnection GetConnectionPVentas()
        {
            return new SqlConnection(ConfigurationManager.AppSettings["connectionStringBD"]);
        }

        /// <summary>
        /// Parametro con el valor convertido al tipo indicado; un valor vacio va como NULL.
        /// </summary>
        public static SqlParameter getSqlParameter(string nombre, SqlDbType tipo, int tamano, string valor, bool salida)
        {
            SqlParameter parametro = new SqlParameter(nombre, tipo);
            if (tamano > 0)
                parametro.Size = tamano;
            parametro.Direction = salida ? ParameterDirection.Output : ParameterDirection.Input;
            if (string.IsNullOrEmpty(valor))
                parametro.Value = DBNull.Value;
            else if (tipo == SqlDbType.Int || tipo == SqlDbType.SmallInt || tipo == SqlDbType.BigInt || tipo == SqlDbType.TinyInt)
                parametro.Value = Convert.ToInt64(valor);
            else if (tipo == SqlDbType.Decimal || tipo == SqlDbType.Money || tipo == SqlDbType.Float)
                parametro.Value = Convert.ToDecimal(valor);
            else if (tipo == SqlDbType.Bit)
                parametro.Value = valor == "1" || valor.Equals("true", StringComparison.OrdinalIgnoreCase);
            else if (tipo == SqlDbType.DateTime || tipo == SqlDbType.Date || tipo == SqlDbType.SmallDateTime)
                parametro.Value = Convert.ToDateTime(valor, CultureInfo.CurrentCulture);
            else
                parametro.Value = valor;
            return parametro;
        }
    }
}
