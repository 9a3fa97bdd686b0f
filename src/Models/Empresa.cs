/*
 * Runs the stored procedure get_TRP_EMPRESA on the connection from GetConnectionPVentas and
 * returns its first result set as a DataTable.
 */
using System.Data;
using System.Data.SqlClient;
using BRIDEVEL.Componentes.BD;

namespace SendEmailDelay.Models
{
    public class Empresa
    {
        public static DataTable GetEmpresa()
        {
            BDAcceso bd = new BDAcceso();
            SqlConnection cnBD;
            cnBD = bd.GetConnectionPVentas();
            SqlCommand cmd = new SqlCommand("get_TRP_EMPRESA", cnBD);
            cmd.CommandType = CommandType.StoredProcedure;

            // Create DataAdapter
            SqlDataAdapter da = new SqlDataAdapter(cmd);

            // Create Dataset
            DataSet ds = new DataSet();

            // Fill dataset
            da.Fill(ds, "DocumentoEmpresa");
            // Only the first result set comes back; Fill names it DocumentoEmpresa, and any later
            // sets the procedure returns are not passed on.
            return ds.Tables[0];
        }
    }
}
