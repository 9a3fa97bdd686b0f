/*
 * Runs the database's stored procedures for fetching, updating and logging "guia" records on the
 * connection from BDAcceso.GetConnectionPVentas. Every method builds its own BDAcceso and
 * connection and runs one stored procedure, so calls share no state and need no order. The three
 * readers fill a DataSet table named "guia" and rethrow errors. The two updaters return a
 * Tuple<bool, string> holding a result or the exception message. GrabarInconsistencia drops any
 * error raised while running its command.
 */
using BRIDEVEL.Componentes.BD;
using System;
using System.Data;
using System.Data.SqlClient;

namespace SendEmailDelay.Models
{
    public class Guia
    {
        /// <summary>
        /// Opens the connection explicitly and closes it when the using block ends; any exception
        /// from connecting, executing or filling reaches the caller unchanged.
        /// </summary>
        public static DataSet GetGuiasPendientesFE(string TipoFacturaNota)
        {
            try
            {

                BDAcceso bd = new BDAcceso();
                using (SqlConnection conn = bd.GetConnectionPVentas())
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand("ENV_GETGUIAPENDIENTEFACTURAELECTRONICA", conn);

                    SqlParameter param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                    param.Value = TipoFacturaNota;
                    cmd.Parameters.Add(param);

                    cmd.CommandType = CommandType.StoredProcedure;
                    // 300 seconds replaces the 30-second ADO.NET default, so a slow procedure can
                    // run up to five minutes before Fill throws.
                    cmd.CommandTimeout = 300;

                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    // The first result table is named "guia", so callers find it under that name;
                    // any further result sets become "guia1", "guia2" and so on.
                    da.Fill(ds, "guia");

                    bd = null;
                    cmd.Dispose();

                    return ds;
                }

            }
            catch (Exception)
            {

                throw;
            }
        }
       

        /// <summary>
        /// Returns the rows for one CODOFI and CONGUI pair of a document type. The connection is
        /// never opened here, because SqlDataAdapter.Fill opens a closed connection itself and
        /// closes it again after reading.
        /// </summary>
        public static DataSet GetGuiasPendienteProcesoFE(string CODOFI,string CONGUI, string TipoFacturaNota)
        {
            try
            {

                BDAcceso bd = new BDAcceso();
                SqlConnection conn = bd.GetConnectionPVentas();
                
                    

                SqlCommand cmd = new SqlCommand("ENV_GETGUIAREPROCESOFACTURAELECTRONICA", conn);
                

                cmd.CommandType = CommandType.StoredProcedure;

                // These VarChar parameters have no Size, so each is sized from its value when the
                // command runs.
                SqlParameter param = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                param.Value = CODOFI;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                param.Value = CONGUI;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                param.Value = TipoFacturaNota;
                cmd.Parameters.Add(param);

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds, "guia");

                return ds;
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Writes one log row and returns nothing. Exceptions from building or running the command
        /// are caught and dropped, so the caller cannot tell whether the row was written. Creating
        /// the connection and the command lies outside the try, so failures there propagate.
        /// </summary>
        public static void GrabarInconsistencia(string version, string mensaje, string clasificadorError,
          bool noProcesar, string CODOFI, string CONGUI, Int32 paso, string RESOLUCION,string CONSECUTIVODIAN,string PREFIJOPUNTO,
          string CUFE,string QR,string TIPOFACTURANOTA, bool FechaVencida)
        {
            BDAcceso bd = new BDAcceso();
            // For example, version "2.1" and message "timeout" give "2.1 -- timeout"; a null part
            // is concatenated as empty text.
            mensaje = version + " -- " + mensaje;
            using (SqlConnection conn = bd.GetConnectionPVentas())
            {
                using (SqlCommand cmd = new SqlCommand("ENV_INSERTLOGFACTURAELECTRONICA", conn))
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        SqlParameter param = new SqlParameter("@mensaje", SqlDbType.VarChar);
                        param.Value = mensaje;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                        param.Value = CODOFI;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@clasificadorError", SqlDbType.VarChar);
                        param.Value = clasificadorError;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@noProcesar", SqlDbType.Bit);
                        param.Value = noProcesar;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                        param.Value = CONGUI;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@PASO", SqlDbType.Int);
                        param.Value = paso;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@RESOLUCION", SqlDbType.VarChar);
                        param.Value = RESOLUCION;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CONSECUTIVODIAN", SqlDbType.VarChar);
                        param.Value = CONSECUTIVODIAN;
                        cmd.Parameters.Add(param);


                        param = new SqlParameter("@PREFIJOPUNTO", SqlDbType.VarChar);
                        param.Value = PREFIJOPUNTO;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@CUFE", SqlDbType.VarChar);
                        param.Value = CUFE;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@QR", SqlDbType.VarChar);
                        param.Value = QR;
                        cmd.Parameters.Add(param);

                        param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                        param.Value = TIPOFACTURANOTA;
                        cmd.Parameters.Add(param);

                        // @FECHAVENCIDA is declared Int rather than Bit, so the bool is mapped to
                        // 1 or 0 by hand.
                        param = new SqlParameter("@FECHAVENCIDA", SqlDbType.Int);
                        param.Value = FechaVencida ? 1 : 0;
                        cmd.Parameters.Add(param);

                        // Open waits until all parameters are set; if ExecuteNonQuery throws,
                        // Close is skipped, but the using blocks still dispose the connection and
                        // the command.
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
        

        public static Tuple<bool,string> UPDATEGUIAPENDIENTEFACTURAELECTRONICA(string RESOLUCION ,
            long NR_DESDE ,
            long? CONSECUTIVODIAN,
            long NR_HASTAORI ,
            string PREFIJOPUNTO ,
            DateTime? FECINICIALRESOL ,
            DateTime? FECFINALRESOL ,
            string CUFE ,
            string QR,
            byte[] QRCODE,
            string CODOFI ,
            string CONGUI,
            string  TipoFacturaNota,
            string PDFBASE64,
            string NumeroFactura)
        {
            try
            {

                BDAcceso bd = new BDAcceso();
                using SqlConnection conn = bd.GetConnectionPVentas();



                SqlCommand cmd = new SqlCommand("ENV_UPDATEGUIAPENDIENTEFACTURAELECTRONICA", conn);


                cmd.CommandType = CommandType.StoredProcedure;

                // RESOLUCION is a string sent as BigInt, so it must hold numeric text such as
                // "12345"; other text throws at ExecuteNonQuery and the method returns (false,
                // message).
                SqlParameter param = new SqlParameter("@RESOLUCION", SqlDbType.BigInt);
                param.Value = RESOLUCION;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@NR_DESDE", SqlDbType.BigInt);
                param.Value = NR_DESDE;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CONSECUTIVODIAN", SqlDbType.BigInt);
                // A null CONSECUTIVODIAN is sent as DBNull.Value; a CLR null would not be sent.
                param.Value = (object)CONSECUTIVODIAN ?? DBNull.Value;
                cmd.Parameters.Add(param);

                

                param = new SqlParameter("@NR_HASTAORI", SqlDbType.BigInt);
                param.Value = NR_HASTAORI;
                cmd.Parameters.Add(param);

                // A Size of 20 cuts a longer PREFIJOPUNTO to its first 20 characters when sent;
                // the 4000, 10 and 50 sizes below cap their values the same way.
                param = new SqlParameter("@PREFIJOPUNTO", SqlDbType.VarChar, 20);
                param.Value = PREFIJOPUNTO;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@FECINICIALRESOL", SqlDbType.Date);
                param.Value = (object)FECINICIALRESOL ?? DBNull.Value;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@FECFINALRESOL", SqlDbType.Date);
                param.Value = (object)FECFINALRESOL ?? DBNull.Value;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CUFE", SqlDbType.VarChar, 4000);
                param.Value = CUFE;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@QR", SqlDbType.VarChar, 4000);
                param.Value = QR;
                cmd.Parameters.Add(param);


                param = new SqlParameter("@QRCODE", SqlDbType.Image);
                param.Value = QRCODE;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CODOFI", SqlDbType.VarChar, 10);
                param.Value =  CODOFI ;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CONGUI", SqlDbType.VarChar, 50);
                param.Value = CONGUI;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar, 50);
                param.Value = TipoFacturaNota;
                cmd.Parameters.Add(param);

                // The output parameter needs a Size to carry its text back, and its Value is
                // filled only once ExecuteNonQuery completes.
                SqlParameter paramConPedAct = new SqlParameter("@CONPEDACT", SqlDbType.VarChar, 10);
                paramConPedAct.Direction = ParameterDirection.Output;
                cmd.Parameters.Add(paramConPedAct);

                // Size -1 declares varchar(max), so the whole base64 PDF is sent.
                param = new SqlParameter("@PDFBASE64", SqlDbType.VarChar, -1);
                param.Value = PDFBASE64;
                cmd.Parameters.Add(param);
                param = new SqlParameter("@NUMFAC", SqlDbType.VarChar, 50);
                param.Value = NumeroFactura;
                cmd.Parameters.Add(param);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                // A DBNull output becomes an empty string here, which differs from "-1", so it is
                // reported as success with an empty Item2.
                if (Convert.ToString(paramConPedAct.Value) != "-1")
                    return new Tuple<bool, string>(true, paramConPedAct.Value.ToString());
                else
                    return new Tuple<bool, string>(false, "Numeracion agotada");
            }
            catch (Exception ex)
            {

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Saves the base64 PDF for one record. The result is (true, "") as soon as the procedure
        /// runs without error, with no row count checked; any exception becomes (false, message).
        /// The connection is disposed by the same kind of using declaration as above.
        /// </summary>
        public static Tuple<bool, string> UPDATEENVIOPDFFACTURAELECTRONICA(string CODOFI, string CONGUI, string TipoFacturaNota, string PDFbase64)
        {
            try
            {

                BDAcceso bd = new BDAcceso();
                using SqlConnection conn = bd.GetConnectionPVentas();



                SqlCommand cmd = new SqlCommand("ENV_UPDATEENVIOPDFFACTURAELECTRONICA", conn);


                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter param = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                param.Value = CODOFI;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                param.Value = CONGUI;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                param.Value = TipoFacturaNota;
                cmd.Parameters.Add(param);

                param = new SqlParameter("@PDFbase64", SqlDbType.VarChar);
                param.Value = PDFbase64;
                cmd.Parameters.Add(param);


                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                return new Tuple<bool, string>(true, "");

            }
            catch (Exception ex)
            {

                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Returns the rows for one payment-method id. The connection, timeout and fill work the
        /// same way as in GetGuiasPendientesFE, including the "guia" table name.
        /// </summary>
        public static DataSet GetSiigoItemsPago(string MedioPago)
        {
            try
            {

                BDAcceso bd = new BDAcceso();
                using (SqlConnection conn = bd.GetConnectionPVentas())
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand("ENV_GETSIIGOPAGO", conn);

                    SqlParameter param = new SqlParameter("@id_forma_pago", SqlDbType.VarChar);
                    param.Value = MedioPago;
                    cmd.Parameters.Add(param);

                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 300;

                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    da.Fill(ds, "guia");

                    bd = null;
                    cmd.Dispose();

                    return ds;
                }

            }
            catch (Exception)
            {

                throw;
            }
        }


    }   
}
