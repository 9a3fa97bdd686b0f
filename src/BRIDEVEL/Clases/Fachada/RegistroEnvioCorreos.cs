using System.Data;
using System.Data.SqlClient;
using BRIDEVEL.Componentes.BD;

namespace BRIDEVEL.Clases.Fachada
{
    /// <summary>
    /// Registro de los correos de alerta enviados a un tercero, por tipo de envio.
    /// </summary>
    public class RegistroEnvioCorreos
    {
        public int Id { get; set; }
        public int IdTercero { get; set; }
        public bool DiaAntes { get; set; }
        public int NumEnvios { get; set; }
        public int IdTipoEnvioCorreo { get; set; }

        /// <summary>
        /// Con Id 0 crea el registro; con otro Id suma un envio a ese registro.
        /// </summary>
        public void Adicionar()
        {
            using (SqlConnection cnn = new BDAcceso().GetConnectionPVentas())
            using (SqlCommand cmd = new SqlCommand("set_TRP_REGISTROENVIOCORREOS", cnn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ID", SqlDbType.Int).Value = Id;
                cmd.Parameters.Add("@IDTERCERO", SqlDbType.Int).Value = IdTercero;
                cmd.Parameters.Add("@DIAANTES", SqlDbType.Bit).Value = DiaAntes;
                cmd.Parameters.Add("@NUMENVIOS", SqlDbType.Int).Value = NumEnvios;
                cmd.Parameters.Add("@IDTIPOENVIOCORREO", SqlDbType.Int).Value = IdTipoEnvioCorreo;
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
