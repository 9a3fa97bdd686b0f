/*
 * Issues electronic invoices for pending guides. Each row of a queried batch goes through a
 * numbered chain of remote service and database steps, and any row that cannot finish is logged as
 * an inconsistency. For each row the code validates the buyer's email, fetches a token and builds
 * an invoice request from the row. It then obtains a consecutive number and an active resolution
 * from the ranges service, asks for CUFE and QR codes, renders the QR image, writes the results to
 * the database, builds a PDF, registers that PDF with the graphic-representation service and flags
 * it as pending to send. A step counter records how far each row got, and on a reprocess run the
 * stored step lets earlier steps reuse saved results instead of calling the services again.
 * Service clients and request objects are created once, shared by all rows, and closed or released
 * when the batch ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using SendEmailDelay.representaciongrafica;
using SendEmailDelay.ServiceAccess;
using System.Configuration;
using Fenrilor.ExternalService.Extensiones;
using SendEmailDelay.Rangos;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Processes every pending invoice guide in one pass and, when cerrar is true, closes the
        /// form after all rows have been handled. Each row runs inside its own try block, so a
        /// failure on one guide is logged and the loop moves on to the next row. Only an error
        /// outside the loop, such as in the pending query, reaches the outer handler, and in that
        /// case the form is not closed.
        /// </summary>
        private void EnviarFacturaElectronica_SOAP(bool cerrar)
        {
            // The three service clients are built once before the loop and reused for every row,
            // and the finally block closes them.
            SendEmailDelay.generacioncodigosfe.GeneracionCodigosFEClient clienteGeneracionCodigos = new SendEmailDelay.generacioncodigosfe.GeneracionCodigosFEClient();
            SendEmailDelay.generacioncodigosfe.CodigosGenerados codigosGenerados = new generacioncodigosfe.CodigosGenerados();
            // One request object is refilled for each row rather than created per row. The header,
            // item, resolution and number fields set below are assigned again on every row before
            // GenerarCodigosDIAN runs.
            SendEmailDelay.generacioncodigosfe.RegistroFacturaNota registroFacturaNota = new generacioncodigosfe.RegistroFacturaNota();
            SendEmailDelay.Rangos.RangosClient serviceRangosClient = new SendEmailDelay.Rangos.RangosClient();
            // Holds the outcome of the consecutive step. It is either returned by the ranges
            // service or filled from the stored reprocess data.
            SendEmailDelay.Rangos.ObtenerConsecutivoFE resolucion = new Rangos.ObtenerConsecutivoFE();
            SendEmailDelay.Rangos.ListaResoluciones[] ListaResoluciones;
            SendEmailDelay.Rangos.ListaResoluciones ListaResolucionesActiva;

            SendEmailDelay.representaciongrafica.RepresentacionGraficaClient clienteRepresentacion = new SendEmailDelay.representaciongrafica.RepresentacionGraficaClient();
            string prefijo = string.Empty;
            // Read from each row and passed to every ranges and representation call, together with
            // the prefix.
            Int16 idPais, idFilial;

            //servicio 
            string usuario = ConfigurationManager.AppSettings["userService"].ToString();
            string contrasenia = ConfigurationManager.AppSettings["ServiceAccessPassword"];

            //para controlar inconsistencias
            bool grabarInconsistencia = false;
            // These flags and messages are reset at the start of each row, so a row's log entry
            // does not carry the state of the previous row.
            Boolean itemGratis = false;
            string informacion = string.Empty;
            string inconsistencia = string.Empty;
            // Becomes true once the ranges service has returned a number successfully. It is
            // passed to every log call, so an inconsistency shows whether a consecutive had
            // already been obtained for the guide.
            Boolean obtenerConsecutivo = false;
            Boolean noProcesar = false;
            // paso is the step currently running for the row, from 1 to 14. pasoC is the step
            // stored for the guide on a reprocess run and zero otherwise. A step numbered below
            // pasoC is skipped, and its result is read from dsPaso.
            int paso = 0, pasoC = 0;

            //para saber la guia actual
            string CODOFI = string.Empty;
            string CONGUI = string.Empty;
            string TipoFacturaNota = string.Empty;

            //para grabar log
            string resolucion_log = string.Empty;
            // Service results are copied into these values as soon as each service returns. They
            // go to every GrabarInconsistencia call, so the log shows what had been produced
            // before a failure, and they are cleared for every row.
            string consecutivo_log = string.Empty;
            string CUFE_log = string.Empty;
            string QR_log = string.Empty;

            uint count = 0;

            // Convert.ToInt16 turns a null string into zero, so a missing IdModulo key yields
            // module 0 instead of an error.
            short IdModulo = Convert.ToInt16(ConfigurationManager.AppSettings["IdModulo"]);

            try
            {
                // Each row of the first table is one pending guide. The same row also receives the
                // generated values (QRCODE, CUFE, resolution data, PEDIDO1) and is later copied
                // into the table used for the PDF.
                DataSet ds = GETGUIAPENDIENTEFACTURAELECTRONICA("INVOIC");

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    count++;

                    // dsPaso is loaded only for rows flagged noProcesar. Otherwise it stays null
                    // and pasoC stays 0, so every pasoC > paso test is false and dsPaso is never
                    // read.
                    DataSet dsPaso = null;

                    consecutivo_log = "";
                    CUFE_log = "";
                    QR_log = "";
                    resolucion_log = "";
                    prefijo = "";

                    try
                    {
                        grabarInconsistencia = false;
                        informacion = string.Empty;
                        inconsistencia = string.Empty;
                        itemGratis = false;
                        obtenerConsecutivo = false;

                        //guia actual
                        CODOFI = row["CODOFI"].ToString();
                        CONGUI = row["CONGUI"].ToString();
                        TipoFacturaNota = row["TipoFacturaNota"].ToString();

                        // Convert.ToBoolean throws on a DBNull value. The per-row catch logs that
                        // exception, and the batch continues.
                        noProcesar = Convert.ToBoolean(row["noProcesar"]);

                        pasoC = 0;

                        if (noProcesar)
                        {
                            // The reprocess data must have at least one row, whose paso column
                            // becomes pasoC. For example, with pasoC 7, steps 3 and 6 reuse the
                            // stored consecutive, resolution, CUFE and QR (7 > 3 and 7 > 6). Step
                            // 8 and later run again because 7 > 8 is false. Step 4, the resolution
                            // lookup, has no such check and always runs.
                            dsPaso = GETGUIAREPROCESOFACTURAELECTRONICA(CODOFI, CONGUI, TipoFacturaNota);
                            pasoC = Convert.ToInt32(dsPaso.Tables[0].Rows[0]["paso"]);
                        }

                        paso = 1;

                        //validar email del adquiriente
                        if (!ValidarEmail(row["AdquirerEmail"].ToString()))
                        {
                            // An invalid buyer email stops the row before any service is called.
                            // The guide is only logged, with paso left at 1.
                            grabarInconsistencia = true;
                            informacion = string.Format("Revice la guia porque el email del cliente {0} no es valido", row["AdquirerEmail"].ToString());
                            inconsistencia = "Inconsistencia de datos";
                            paso = 1;
                        }

                        if (!grabarInconsistencia)
                        {

                            // Consumir servicio para saber el consecutivo del archivo
                            paso = 2;
                            // A token is requested for every row and stored through
                            // Utility.TokenServiceData before the ranges and code generation calls
                            // for that row.
                            ServiceAccess.RespuestaValidacionT resultToken = AsignarToken();
                            Fenrilor.ExternalService.Extensiones.Utility.TokenServiceData = new TokenService()
                            {
                                IsValidated = resultToken.Valido,
                                Message = resultToken.Mensaje,
                                Token = resultToken.Token
                            };

                            SendEmailDelay.generacioncodigosfe.Items item = new SendEmailDelay.generacioncodigosfe.Items();
                            List<SendEmailDelay.generacioncodigosfe.Items> lstItems = new List<SendEmailDelay.generacioncodigosfe.Items>();

                            // Prefix, country and filial select the numbering range at the ranges
                            // service and are reused in every later call for the row.
                            prefijo = row["Prefix"].ToString();
                            idPais = Convert.ToInt16(row["CountryId"]);
                            idFilial = Convert.ToInt16(row["FilialId"]);
                            itemGratis = Convert.ToBoolean(row["FreeItem"]);

                            //se encabezado de nota o factura
                            registroFacturaNota.TipoFacturaNota = TipoFacturaNota;
                            // The header is filled straight from the row columns. Convert.ToByte
                            // and Convert.ToDateTime throw on empty or out-of-range values, and
                            // the per-row catch then logs the failure with paso 2.
                            registroFacturaNota.IdentificacionAdquiriente = row["ClientID"].ToString();
                            registroFacturaNota.FechaFacturaNota = Convert.ToDateTime(row["DocumentDate"].ToString());
                            registroFacturaNota.DireccionSucursal = row["SolutionCenterAddress"].ToString();
                            registroFacturaNota.CiudadSucursal = row["SolutionCenterCity"].ToString();
                            registroFacturaNota.CodigoPostalSucursal = row["SolutionCenterPostalCode"].ToString();
                            registroFacturaNota.TipoPersonaAdquiriente = Convert.ToByte(row["AcquirerIdentificationType"].ToString());
                            registroFacturaNota.TipoIdentificacionAdquiriente = Convert.ToByte(row["AcquirerDocumentIdentificationType"].ToString());
                            registroFacturaNota.RegimenAdquiriente = Convert.ToByte(row["AcquirerRegimen"].ToString());
                            registroFacturaNota.NombresAdquiriente = row["AcquirerName"].ToString();
                            registroFacturaNota.ApellidosAdquiriente = row["AcquirerSurName"].ToString();
                            registroFacturaNota.DireccionAdquiriente = row["AcquirerAddress"].ToString();
                            registroFacturaNota.CodigoPostalAdquiriente = row["AcquirerPostalCode"].ToString();
                            registroFacturaNota.CorreoElectronicoAdquiriente = row["AdquirerEmail"].ToString();
                            // Amounts are multiplied by TASA and Convert.ToInt32 rounds the
                            // product to the nearest integer, with halves going to the even
                            // neighbour. For example, GrossAmount 10.25 with TASA 2 gives 20.5 and
                            // becomes 20. A product beyond the Int32 range throws
                            // OverflowException, which the per-row catch logs.
                            registroFacturaNota.TotalImporteBruto = Convert.ToInt32(Convert.ToDouble(row["GrossAmount"].ToString()) * Convert.ToDouble(row["TASA"].ToString()));  
                            // Taxable base and VAT are sent as zero, so the gross amount and the
                            // total come only from the two scaled columns.
                            registroFacturaNota.TotalBaseImponible = 0;
                            registroFacturaNota.ValorIVA = 0;
                            registroFacturaNota.ValorTotalFacturaNota = Convert.ToInt32(Convert.ToDouble(row["TotalValue"].ToString()) * Convert.ToDouble(row["TASA"].ToString()));
                            registroFacturaNota.IdModulo = IdModulo;
                            registroFacturaNota.Prefijo = prefijo;
                            registroFacturaNota.IdPais = idPais;
                            registroFacturaNota.IdFilial = idFilial;
                            // An empty reference means the request refers to no earlier invoice.
                            registroFacturaNota.FacturaReferencia = "";

                            //se setea item de nota o factura 
                            item.IdItem = 1;
                            // The invoice carries a single line with quantity 1. Its unit value
                            // and cost equal the scaled gross amount and its total equals the
                            // scaled TotalValue, so the line matches the header totals.
                            item.ItemGratis = itemGratis;
                            item.Cantidad = 1;
                            item.CostoTotalItem = Convert.ToInt32(Convert.ToDouble(row["GrossAmount"].ToString()) * Convert.ToDouble(row["TASA"].ToString())); 
                            item.ValorUnitarioItem = Convert.ToInt32(Convert.ToDouble(row["GrossAmount"].ToString()) * Convert.ToDouble(row["TASA"].ToString())); 
                            item.ValorTotalItem = Convert.ToInt32(Convert.ToDouble(row["TotalValue"].ToString()) * Convert.ToDouble(row["TASA"].ToString())); 

                            lstItems.Add(item);
                            // The Items array is rebuilt from a new list on every row, so only
                            // this row's item is sent.
                            registroFacturaNota.Items = lstItems.ToArray();

                            //se setea empresa cliente
                            registroFacturaNota.TipoEmpresaCliente = Convert.ToByte(row["ElectronicInvoiceClientTypeId"].ToString());
                            registroFacturaNota.IdEmpresaCliente = row["ElectronicInvoiceClientId"].ToString();
                            registroFacturaNota.LoginEmpleado = row["EmploymentLogin"].ToString();

                            //guardar log para revision
                            informacion = "2019/11/10-1 Error en ObtenerConsecutivoFacturaElectronica";
                            // The messages are set before each service call or risky block. If
                            // that code throws, the catch logs this text with the current paso,
                            // which tells which step failed.
                            inconsistencia = "Error al consumir ws";
                            paso = 3;

                            // On a reprocess past step 3, the stored consecutive and resolution
                            // number are used and success is forced to true, so the ranges service
                            // is not asked for a new number.
                            if (pasoC > paso)
                            {
                                resolucion.NumeroConsecutivo = Convert.ToInt64(dsPaso.Tables[0].Rows[0]["ConsecutivoDIAN"]);
                                resolucion.NumeroResolucion = Convert.ToInt64(dsPaso.Tables[0].Rows[0]["Resolucion"]);
                                resolucion.success = true;
                            }
                            else
                            {
                                // A live call hands out the next consecutive for this prefix,
                                // country and filial.
                                resolucion = serviceRangosClient.ObtenerConsecutivoFacturaElectronica(prefijo, idPais, idFilial);
                            }

                            //controlar error-----------------------------------------------------------------
                            resolucion_log = resolucion.NumeroResolucion.ToString();
                            // The values are captured right away, so any later failure still logs
                            // the resolution and consecutive that were obtained.
                            consecutivo_log = resolucion.NumeroConsecutivo.ToString();
                            //controlar error-----------------------------------------------------------------

                            if (resolucion.success)
                            {
                                // From here on, the log records that a consecutive was obtained
                                // for this guide.
                                obtenerConsecutivo = true;

                                informacion = "Error en ConsultarResolucionDian";
                                inconsistencia = "Error al consumir ws";
                                paso = 4;

                                //consultar si la resolucion que devolvio el servicio existe en la DIAN y si la resulota esta vigente y activa 
                                ListaResoluciones = serviceRangosClient.ConsultaResolucionDIAN(Convert.ToInt64(resolucion_log), prefijo, idPais, idFilial);
                                // The service is queried with the resolution number returned
                                // above. FirstOrDefault picks the first entry flagged active and
                                // yields null when no entry is active.
                                ListaResolucionesActiva = ListaResoluciones.FirstOrDefault(x => x.Activa == true);

                                if (ListaResolucionesActiva == null)
                                {
                                    grabarInconsistencia = true;
                                    // The log message quotes the Message of the first returned
                                    // entry.
                                    informacion = string.Format("Inconsistencia en ConsultaResolucionDIAN, el ws devolvio el mensaje: {0}", ListaResoluciones[0].Message);
                                    inconsistencia = "Resolucion no hactiva";
                                }
                                else if (ListaResolucionesActiva.Activa)
                                {
                                    informacion = "Error Seteando datos";
                                    inconsistencia = "Error al setear valores";
                                    paso = 5;

                                    SendEmailDelay.generacioncodigosfe.Resoluciones objResoluciones = new SendEmailDelay.generacioncodigosfe.Resoluciones();
                                    // A null consecutive is sent as 0.
                                    registroFacturaNota.NumeroFacturaNota = resolucion.NumeroConsecutivo ?? 0;
                                    objResoluciones.NumeroResolucion = resolucion.NumeroResolucion.ToString();
                                    // When the service gives no start or end date, a fixed
                                    // fallback date is sent in its place.
                                    objResoluciones.FechaInicioResolucion = ListaResolucionesActiva.FechaResolucion ?? Convert.ToDateTime("2019-01-01");
                                    objResoluciones.FechaFinResolucion = ListaResolucionesActiva.FechaVigenciaHasta ?? Convert.ToDateTime("2019-01-01");
                                    objResoluciones.Prefijo = prefijo;
                                    objResoluciones.NumeroDesde = ListaResolucionesActiva.NumeroDesde;
                                    // The range upper bound comes from NumeroHastaOriginal, and
                                    // the same value is later written to the row and the database.
                                    objResoluciones.NumeroHasta = ListaResolucionesActiva.NumeroHastaOriginal;
                                    objResoluciones.ClaveTecnica = ListaResolucionesActiva.ClaveTecnica;

                                    //pegar la resolucion al concumo
                                    registroFacturaNota.ResolucionDIAN = objResoluciones;

                                    //llamar servicio
                                    informacion = "Error en GenerarCodigosDIAN";
                                    // Step 6 asks for the CUFE and QR codes for the full request,
                                    // including the attached resolution.
                                    inconsistencia = "Error al consumir ws";
                                    paso = 6;

                                    // On a reprocess past step 6, the stored CUFE and QR are
                                    // reused and the code generation service is not called again.
                                    if (pasoC > paso)
                                    {
                                        codigosGenerados.CUFE = dsPaso.Tables[0].Rows[0]["CUFE"].ToString();
                                        codigosGenerados.QR = dsPaso.Tables[0].Rows[0]["QR"].ToString();
                                    }
                                    else
                                    {
                                        codigosGenerados = clienteGeneracionCodigos.GenerarCodigosDIAN(registroFacturaNota);
                                    }                                    

                                    //controlar error-----------------------------------------------------------------
                                    CUFE_log = codigosGenerados.CUFE;
                                    // The codes are captured before they are checked, so even
                                    // empty values reach the log.
                                    QR_log = codigosGenerados.QR;
                                    //controlar error-----------------------------------------------------------------

                                    if (string.IsNullOrWhiteSpace(QR_log) || string.IsNullOrWhiteSpace(CUFE_log))
                                    {
                                        // Empty codes mean a consecutive was taken but no CUFE or
                                        // QR came back. The message includes the consecutive so
                                        // the guide can be traced.
                                        grabarInconsistencia = true;
                                        informacion = string.Format("Inconsistencia en servicio GenerarCodigosDIAN, el servicio genero el QR y CUFE vacios, pero se generó el consecutivo de factura No. {0}, Mensaje ws: {1}", consecutivo_log, codigosGenerados.Mensaje);
                                        inconsistencia = "Inconsistencia respuesta ws";
                                    }
                                    else //si el ws encontro QR y CUFE
                                    {
                                        DataSet dsParaPDF = new DataSet();

                                        paso = 7;

                                        //codificar y obtener la imagen del QR
                                        byte[] data = Convert.FromBase64String(codigosGenerados.QR);
                                        string decodedString = Encoding.UTF8.GetString(data);
                                        Tuple<bool, string, System.Drawing.Bitmap> resultadoQR = GenerarQR(decodedString);

                                        if (resultadoQR.Item1)
                                        {
                                            // The bitmap is turned into a byte array, which is
                                            // stored in the row and sent to the database update.
                                            byte[] imagenQR = ImageToByteArray(resultadoQR.Item3);

                                            //asignar datos para actualizar
                                            row["QRCODE"] = imagenQR;
                                            // The values are written into the in-memory row so
                                            // that the PDF built from it at step 9 shows the CUFE,
                                            // QR, consecutive and resolution data.
                                            row["CUFE"] = CUFE_log;
                                            row["ConsecutivoDIAN"] = consecutivo_log;
                                            row["prefijopunto"] = prefijo;
                                            row["QRCODE"] = imagenQR;
                                            row["RESOLUCION"] = resolucion_log;
                                            row["NR_DESDE"] = ListaResolucionesActiva.NumeroDesde;
                                            row["NR_HASTAORI"] = ListaResolucionesActiva.NumeroHastaOriginal;
                                            row["FECINICIALRESOL"] = ListaResolucionesActiva.FechaVigenciaDesde;
                                            row["FECFINALRESOL"] = ListaResolucionesActiva.FechaVigenciaHasta;

                                            //aqui actualizar consecutivo y pedido en bd
                                            paso = 8;
                                            Tuple<bool, string> resultDB;
                                            // The update is called at most four times. Success
                                            // sets intentos to 0, and the decrement then gives -1,
                                            // so the loop stops after that call. Failures count 4
                                            // to 3, 2, 1, 0. resultDB keeps the result of the last
                                            // attempt.
                                            int intentos = 4;

                                            if (pasoC > paso)
                                            {
                                                // On a reprocess past step 8 the guide is already
                                                // updated, so the PEDIDO1 value already in the row
                                                // stands in as the update result.
                                                resultDB = new Tuple<bool, string>(true, row["PEDIDO1"].ToString());
                                            }
                                            else //reintenta tres veres pero no mas
                                            {
                                                do
                                                {
                                                    informacion = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD";
                                                    inconsistencia = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";

                                                    // The call receives the resolution number, the range
                                                    // bounds, the consecutive, the prefix and validity
                                                    // dates, the CUFE, the Base64 QR text and its image
                                                    // bytes, the guide keys, and an empty final
                                                    // argument.
                                                    resultDB = UPDATEGUIAPENDIENTEFACTURAELECTRONICA(objResoluciones.NumeroResolucion,
                                                                                                                    objResoluciones.NumeroDesde,
                                                                                                                    resolucion.NumeroConsecutivo,
                                                                                                                    ListaResolucionesActiva.NumeroHastaOriginal,
                                                                                                                    prefijo,
                                                                                                                    ListaResolucionesActiva.FechaVigenciaDesde,
                                                                                                                    ListaResolucionesActiva.FechaVigenciaHasta,
                                                                                                                    codigosGenerados.CUFE,
                                                                                                                    codigosGenerados.QR,
                                                                                                                    imagenQR,
                                                                                                                    CODOFI,
                                                                                                                    CONGUI,
                                                                                                                    TipoFacturaNota,
                                                                                                                    "");


                                                    if (resultDB.Item1)
                                                    {
                                                        intentos = 0;
                                                    }

                                                    intentos--;


                                                } while (intentos > 0);
                                            }

                                            if (!resultDB.Item1)
                                            {
                                                grabarInconsistencia = true;
                                                // This branch is reached only after every attempt
                                                // has failed, and it logs the last error text
                                                // returned.
                                                informacion = string.Format("Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {0}", resultDB.Item2);
                                                inconsistencia = "Factura Generada, pero no guardada en la BD";
                                            }
                                            else //si se actualizo bien
                                            {
                                                // On success, Item2 is written to PEDIDO1, so the
                                                // PDF built next carries it.
                                                row["PEDIDO1"] = resultDB.Item2;


                                                informacion = "Error en CrearPDF, se genero QR y CUFE pero o se pudo generar el PDF";
                                                inconsistencia = "Error al crear PDF";
                                                paso = 9;

                                                //crear pdf y dejarlo quemado para que no toque actualizar cada rato
                                                dsParaPDF = ds.Clone();
                                                dsParaPDF.Clear();
                                                dsParaPDF.Tables[0].ImportRow(row);

                                                paso = 10;

                                                // Item1 reports success. On success Item2 holds the
                                                // PDF content, which is sent as Pdf_Factura and
                                                // stored by step 14. On failure Item2 holds the
                                                // error text for the log.
                                                Tuple<bool, string> resultPDF = CrearPDF(dsParaPDF.Tables[0], "FE");

                                                paso = 11;

                                                if (resultPDF.Item1)
                                                {
                                                    paso = 12;

                                                    //obtener y setear datos para mandar ws y guardar log
                                                    informacion = "Error al setear datos para ActualizarFacturaElectronicaRegistradaPdf";
                                                    // The request reuses the consecutive (0 when null),
                                                    // prefix, country and filial from earlier steps,
                                                    // plus the buyer email, the employee login and the
                                                    // PDF content.
                                                    inconsistencia = "Error al consumir ws";

                                                    //setear datos supuestamente transmitiada
                                                    ListaFacturasRegistradasPDF facturaRegistradaPDF = new ListaFacturasRegistradasPDF()
                                                    {
                                                        NumeroFactura = resolucion.NumeroConsecutivo ?? 0,
                                                        Prefijo = prefijo,
                                                        CorreoAdquiriente = row["AdquirerEmail"].ToString(),
                                                        IdFIlial = idFilial,
                                                        IdPais = idPais,
                                                        LoginModificacion = row["EmploymentLogin"].ToString(),
                                                        Pdf_Factura = resultPDF.Item2

                                                    };

                                                    paso = 13;

                                                    informacion = string.Format("Error en ActualizarFacturaElectronicaRegistradaPdf, la guia CODOFI={0} - CONGUI={1} ", CODOFI, CONGUI);
                                                    inconsistencia = "Error al consumir ws";

                                                    bool resultFacRegis;

                                                    string xmlRequest = "xmlRequest";
                                                    XmlSerializer serializer = new XmlSerializer(facturaRegistradaPDF.GetType());
                                                    using (TextWriter writer = new StringWriter())
                                                    {
                                                        serializer.Serialize(writer, facturaRegistradaPDF);
                                                        xmlRequest = writer.ToString();
                                                    }

                                                    //mandar transmitiada
                                                    if (pasoC > paso)
                                                    {
                                                        // On a reprocess past step 13, the PDF is treated as
                                                        // already registered and the service is not called.
                                                        resultFacRegis = true;
                                                    }
                                                    else
                                                    {
                                                        // This call registers the PDF content for the
                                                        // invoice number and prefix. A false result is
                                                        // logged as a service inconsistency.
                                                        resultFacRegis = clienteRepresentacion.ActualizarFacturaElectronicaRegistradaPdf(facturaRegistradaPDF);
                                                    }

                                                    if (resultFacRegis)
                                                    {
                                                        paso = 14;
                                                        //si todo bieeeeen ******************************************************
                                                        //actualizar pendiente por enviar email

                                                        informacion = "Error al actualizar el campo PDF_PENDIENTE_ENVIAR";

                                                        // Marks the guide's PDF as pending to be emailed and
                                                        // passes the PDF content. A failure here is only
                                                        // logged, because the invoice and its PDF are
                                                        // already registered.
                                                        Tuple<bool, string> resultPdfFTBD = UPDATEENVIOPDFFACTURAELECTRONICA(CODOFI, CONGUI, TipoFacturaNota, resultPDF.Item2);

                                                        if (!resultPdfFTBD.Item1)
                                                        {
                                                            grabarInconsistencia = true;
                                                            informacion = "Revice la guia se generó el QR y CUFE pero no se actualizo el campo PDF_PENDIENTE_ENVIAR";
                                                            inconsistencia = "Error al actualizar BD";
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // The invoice codes exist at this point, but the
                                                        // service refused the PDF registration, and the log
                                                        // says so.
                                                        grabarInconsistencia = true;
                                                        informacion = "Revice la guia se generó el QR y CUFE pero el servicio ActualizarFacturaElectronicaRegistradaPdf retorno FALSE";
                                                        inconsistencia = "Error al consumir ws";
                                                    }
                                                }
                                                else
                                                {
                                                    grabarInconsistencia = true;
                                                    // The failure of CrearPDF is logged with the text it
                                                    // returned in Item2.
                                                    informacion = string.Format("Revice la guia se presentó un error al crear el PDF -- {0}", resultPDF.Item2);
                                                    inconsistencia = "Factura Generada, pero no se transmitio el PDF";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            grabarInconsistencia = true;
                                            // The GenerarQR message is logged, and the row is left
                                            // without QR image, database update or PDF.
                                            informacion = string.Format("Revice la guia se presentó un error al crear el bitmap del QR -- {0}", resultadoQR.Item2);
                                            inconsistencia = "Factura Generada, pero no se genero el bitmap del QR";
                                        }
                                    }
                                }
                                else
                                {
                                    grabarInconsistencia = true;
                                    informacion = string.Format("NO existe ninguna resolución activa, guia CODOFI={0} - CONGUI={1} ", CODOFI, CONGUI);
                                    inconsistencia = "Resolucion no hactiva";
                                }
                            }
                            else
                            {
                                grabarInconsistencia = true;
                                // The log quotes the message returned by the ranges service when
                                // it reports no success.
                                informacion = string.Format("Se presentó una inconsistencia al obtener el consecutivo, el servicio retorno el mensaje ''{0}'' ", resolucion.message);
                                inconsistencia = "Inconsistencia en servicio ResolucionDianPrefijoObtenerConsecutivo";
                            }
                        }

                        //galrar log
                        if (grabarInconsistencia)
                        {
                            // Each row that hit an inconsistency is logged once, with the last
                            // paso reached, the guide keys and every value captured so far. The
                            // log uses the message of the branch that set the flag.
                            GrabarInconsistencia(version, informacion, inconsistencia, obtenerConsecutivo, CODOFI, CONGUI, paso, resolucion_log, consecutivo_log, prefijo, CUFE_log, QR_log, TipoFacturaNota, false);
                        }
                    }
                    catch (Exception error_S)
                    {
                        // An exception inside a row is logged with the message set for the step
                        // that was running plus the exception text, and the loop then continues
                        // with the next row.
                        GrabarInconsistencia(version, informacion + " --- .Error no controlado: " + error_S.Message, "Error", obtenerConsecutivo, CODOFI, CONGUI, paso, resolucion_log, consecutivo_log, prefijo, CUFE_log, QR_log, TipoFacturaNota, false);
                    }
                }

                if (cerrar)
                {
                    // This is reached only after the whole batch was processed without an
                    // exception escaping the loop.
                    this.Close();
                }
            }
            catch (Exception error)
            {
                // This logs errors outside the per-row handler, such as a failing pending query,
                // and adds the inner exception message when there is one.
                GrabarInconsistencia(version, informacion + " --- ..Error no controlado: " + error.Message + " -- " + (error.InnerException != null ? error.InnerException.Message : string.Empty), "Error", obtenerConsecutivo, CODOFI, CONGUI, paso, resolucion_log, consecutivo_log, prefijo, CUFE_log, QR_log, TipoFacturaNota, false);
            }
            finally
            {
                // The clients are closed in finally, so their channels are released even when the
                // batch query fails. A faulted channel is aborted, since Close would throw.
                CerrarCliente(clienteGeneracionCodigos);
                CerrarCliente(serviceRangosClient);
                CerrarCliente(clienteRepresentacion);

                // The references are cleared after the clients are closed, so nothing from this
                // run is held past the method.
                clienteGeneracionCodigos = null;
                codigosGenerados = null;
                registroFacturaNota = null;
                serviceRangosClient = null;
                resolucion = null;
                ListaResoluciones = null;
                ListaResolucionesActiva = null;
                clienteRepresentacion = null;
            }
        }
    }
}
