/*
 * Logs an Inconsistencia through ENV_INSERTLOGFACTURAELECTRONICA, the procedure that
 * Guia.GrabarInconsistencia also calls. Set Version before logging, since GrabarInconsistencia
 * prefixes it to the message.
 */
using BRIDEVEL.Componentes.BD;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;

namespace SendEmailDelay.Models
{
    public class Log
    {
        public string Mensaje { get; set; }
        public string Tipo { get; set; }
        private string _Version = string.Empty;
        /// <summary>
        /// Version starts as an empty string, so logging without setting it gives a message that
        /// begins with " -- ".
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
            }
        }

        private Int32 ReintentosCorreo = 0;
        
        /// <summary>
        /// Writes one row for the given Inconsistencia. Errors while building or running the
        /// command are swallowed, while a failure creating the connection propagates. A null
        /// argument throws at the first line that touches it.
        /// </summary>
        public void GrabarInconsistencia(Inconsistencia inconsistencia)
        {
            BDAcceso bd = new BDAcceso();
            // The prefix is written back into the caller's object, so logging the same instance
            // twice with Version "3" and message "x" first gives "3 -- x" and then "3 -- 3 -- x".
            inconsistencia.Mensaje = this.Version  + " -- " + inconsistencia.Mensaje;
            using (SqlConnection conn = bd.GetConnectionPVentas())
            {
                using (SqlCommand cmd = new SqlCommand("ENV_INSERTLOGFACTURAELECTRONICA", conn))
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter param = new SqlParameter("@mensaje", SqlDbType.VarChar);
                        param.Value = inconsistencia.Mensaje;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                        param.Value = inconsistencia.Oficina;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@clasificadorError", SqlDbType.VarChar);
                        param.Value = inconsistencia.TipoError;
                        cmd.Parameters.Add(param);

                        // The Procesar property fills @noProcesar unchanged.
                        param = new SqlParameter("@noProcesar", SqlDbType.Bit);
                        param.Value = inconsistencia.Procesar;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                        param.Value = inconsistencia.Guia;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@PASO", SqlDbType.Int);
                        param.Value = inconsistencia.Paso;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@RESOLUCION", SqlDbType.VarChar);
                        param.Value = inconsistencia.Resolucion;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CONSECUTIVODIAN", SqlDbType.VarChar);
                        param.Value = inconsistencia.ConsecutivoDIAN;
                        cmd.Parameters.Add(param);


                        param = new SqlParameter("@PREFIJOPUNTO", SqlDbType.VarChar);
                        param.Value = inconsistencia.PrefijoPunto;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CUFE", SqlDbType.VarChar);
                        param.Value = inconsistencia.CUFE;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@QR", SqlDbType.VarChar);
                        param.Value = inconsistencia.QR;
                        cmd.Parameters.Add(param);

                        // Tipodocumento supplies @TIPOFACTURANOTA.
                        param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                        param.Value = inconsistencia.Tipodocumento;
                        cmd.Parameters.Add(param);

                        // @FECHAVENCIDA is an Int, so the bool becomes 1 or 0.
                        param = new SqlParameter("@FECHAVENCIDA", SqlDbType.Int);
                        param.Value = inconsistencia.Fechavencida ? 1 : 0;
                        cmd.Parameters.Add(param);

                        // Open waits until every parameter is added; the using blocks dispose the
                        // connection and the command even when the catch swallows an error.
                        conn.Open();
                        cmd.ExecuteNonQuery();
                        conn.Close();

                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
       
    }
}
