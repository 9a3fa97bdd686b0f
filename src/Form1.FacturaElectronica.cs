/*
 * Issues electronic invoices for pending shipping guides in one batch run, and records failures as
 * inconsistencies instead of stopping. Pending rows come from GETGUIAPENDIENTEFACTURAELECTRONICA.
 * Each row is validated, given a consecutive number and an active resolution by the Rangos
 * service, and turned into an ElectronicBill that is posted as JSON to a configured API. When a
 * CUFE and QR come back, the row gets a QR bitmap, is written back to the guide, is printed to PDF
 * and is flagged. The variable paso tracks how far a row got, and for reprocessed rows a stored
 * step lets finished stages reuse stored results. The loop stops early once a configured time
 * budget is spent, and the finally block closes the service clients and may close the form.
 */
using CrystalDecisions.CrystalReports.Engine;
using FacturacionElectronica_v2;
using FacturacionElectronica_v2.Model;
using FacturacionElectronica_v2.Model.Bill;
using Newtonsoft.Json;
using SendEmailDelay.Rangos;
using SendEmailDelay.ServiceAccess;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Configuration;
using System.Windows.Forms;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs one batch and returns nothing. Outcomes show up only through the guide updates, the
        /// PDF flag update and the records written by GrabarInconsistencia. The cerrar argument
        /// only decides whether the form closes itself at the very end of the finally block, after
        /// the service clients are closed.
        /// </summary>
        private void EnviarFacturaElectronica(bool cerrar)
        {
            #region "variables"
            // The service clients are created once per run and shared by every row. Each is closed
            // in the finally block, so closing one inside the loop would leave the following rows
            // with a closed client.
            generacioncodigosfe.GeneracionCodigosFEClient servicioGeneracionCodigos = new generacioncodigosfe.GeneracionCodigosFEClient();
            // codigosGenerados and requestCrearInteroperable are also created once and reused for
            // every row. Each row overwrites the fields it sets, so a field that a row does not
            // set keeps the value left by the previous row.
            generacioncodigosfe.CodigosGenerados codigosGenerados = new generacioncodigosfe.CodigosGenerados();
            generacioncodigosfe.RegistroFacturaNota requestCrearInteroperable = new generacioncodigosfe.RegistroFacturaNota();

            Rangos.RangosClient servicioRangos = new Rangos.RangosClient();
            // Reused across rows. On the reprocess path only NumeroConsecutivo, NumeroResolucion
            // and success are assigned on this object, so its other fields, such as message, still
            // hold whatever the last real service call returned.
            Rangos.ObtenerConsecutivoFE respuestaRangos = new Rangos.ObtenerConsecutivoFE();
            // rangosNumeracion holds every resolution entry the service returns for the resolution
            // number just obtained. rangoNumeracion is the first active one among them, and its
            // dates and number range feed the request, the bill, the guide update and the PDF row.
            Rangos.ListaResoluciones rangoNumeracion;
            Rangos.ListaResoluciones[] rangosNumeracion;
            representaciongrafica.RepresentacionGraficaClient servicioRepresentacion = new representaciongrafica.RepresentacionGraficaClient();

            string prefijo = string.Empty;
            short subsidiaryId, countryId;

            // These settings are read before the try block opens. A missing userService key throws
            // NullReferenceException straight to the caller, without an inconsistency record and
            // without the finally block running.
            string userService = ConfigurationManager.AppSettings["userService"].ToString();
            string passwordService = ConfigurationManager.AppSettings["ServiceAccessPassword"];

            #region "variables Inconsistencias"
            // The inconsistency state is declared outside the loop so the catch blocks can read
            // it. enviarInconsistencia says a row must be logged, and DescripcionInconsistencia
            // and TipoImconsistencia carry the message and category. ERRORDIAN becomes "1" once a
            // consecutive number has been obtained and is passed to GrabarInconsistencia as a
            // bool.
            bool enviarInconsistencia = false;
            bool FormatoCorreoValido = false;

            string DescripcionInconsistencia = string.Empty;
            string TipoImconsistencia = string.Empty;
            string statusCode = string.Empty;

            string ERRORDIAN = string.Empty;
            bool manejoTiempoExceso = false;
            // paso is the stage a row has reached. It is set just before each risky call so that
            // an exception caught below reports the stage where it happened. pasoReproceso is the
            // stage stored by an earlier run for the same guide, and it stays 0 for ordinary rows.
            int paso = 0;
            int pasoReproceso = 0;

            // codofi, congui and tipoconsulta together identify the guide in every database call
            // and every inconsistency record made for the row.
            string codofi = string.Empty;
            string congui = string.Empty;
            string tipoconsulta = string.Empty;

            // These values hold what the current row has obtained so far: resolution, consecutive,
            // CUFE, QR and the API trace. They are reset at the top of each row, so an
            // inconsistency logged for one row does not carry values from the previous one.
            string pnumeroresolucion = string.Empty;
            string pnumeroconsecutivo = string.Empty;
            string pCUFE = string.Empty;
            string pQR = string.Empty;
            string dataJson = string.Empty;

            bool noProcesar = false;

            // A missing IdModulo key yields 0, because Convert.ToInt16 returns 0 for a null
            // string. Like the settings above, this read sits outside the try block.
            short tipoOperacion = Convert.ToInt16(ConfigurationManager.AppSettings["IdModulo"]);

            #endregion

            #endregion "variables

            try
            {
                // The run gets a wall-clock budget: fechacalculada is the start time plus
                // FE_segundosejecucion seconds. For example, 600 seconds from 10:00:00 gives a
                // deadline of 10:10:00. The check happens only after a row finishes, so a row that
                // starts before the deadline still runs to its end.
                int segundosEjeccion = Convert.ToInt32(ConfigurationManager.AppSettings["FE_segundosejecucion"]);
                DateTime fechacalculada = DateTime.Now.AddSeconds(segundosEjeccion);
                int registros = 0;
                //Consultar guias de facturacion Electronica FE
                DataSet registrosGuiasFE = GETGUIAPENDIENTEFACTURAELECTRONICA("INVOIC");
                // Only the first table of the result is read. An empty table produces one "no
                // records" inconsistency and nothing else is processed.
                if (registrosGuiasFE.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow DataFE in registrosGuiasFE.Tables[0].Rows)
                    {
                        // datosReproceso stays null unless the row is a reprocess. It is only read
                        // under pasoReproceso > paso checks, and because pasoReproceso is 0 for
                        // ordinary rows while paso is at least 3 there, those branches are not
                        // taken for them.
                        DataSet datosReproceso = null;
                        pnumeroresolucion = "";
                        pnumeroconsecutivo = "";
                        pCUFE = "";
                        pQR = "";
                        dataJson = "";
                        prefijo = "";
                        // Each row has its own try block. An exception in one guide is logged with
                        // the stage and partial values it reached, and the loop then moves on to
                        // the next guide.
                        try
                        {
                            #region "variables"

                            // Per-row state is reset here. ERRORDIAN goes back to "0", so a row
                            // that fails before getting a consecutive is not logged as having one.
                            enviarInconsistencia = false;

                            DescripcionInconsistencia = string.Empty;
                            TipoImconsistencia = string.Empty;

                            FormatoCorreoValido = false;
                            ERRORDIAN = "0";
                            statusCode = string.Empty;

                            codofi = DataFE["CODOFI"].ToString();
                            congui = DataFE["CONGUI"].ToString();
                            tipoconsulta = DataFE["TipoFacturaNota"].ToString();

                            // Convert.ToBoolean throws on a DBNull value. That sends the row to
                            // the per-row catch while paso still holds the previous row's value,
                            // or 0 for the first row.
                            noProcesar = Convert.ToBoolean(DataFE["noProcesar"]);
                            pasoReproceso = 0;
                            manejoTiempoExceso = false;

                            if (noProcesar)
                            {
                                // A true noProcesar flag makes the row a reprocess: the stored
                                // progress for the guide is loaded, and its first row's paso
                                // becomes pasoReproceso. For example, a stored paso of 7 skips the
                                // consecutive request (7 > 3) and the API call (7 > 6), but
                                // repeats the guide update (7 is not > 8). If the lookup returns
                                // no rows, Rows[0] throws and the catch logs the row.
                                datosReproceso = GETGUIAREPROCESOFACTURAELECTRONICA(codofi, congui, tipoconsulta);
                                pasoReproceso = Convert.ToInt32(datosReproceso.Tables[0].Rows[0]["paso"]);
                            }
                            paso = 1;
                            #endregion "variables

                            #region "Validar guias iniciales"

                            // Both checks run. When both fail, the second message overwrites the
                            // first, so only the identification problem is logged. A failing row
                            // skips every web service call and goes straight to
                            // GrabarInconsistencia with paso 1.
                            if (!ValidarEmail(DataFE["AdquirerEmail"].ToString()))
                            {
                                enviarInconsistencia = true;
                                DescripcionInconsistencia = string.Format("Revice la guia porque el email del cliente {0} no es valido", DataFE["AdquirerEmail"].ToString());
                                TipoImconsistencia = "Inconsistencia de datos";
                                paso = 1;
                            }
                            if (DataFE["ClientID"].ToString().Length < 3)
                            {
                                enviarInconsistencia = true;
                                DescripcionInconsistencia = string.Format("Revice la guia porque el numero de identificación del cliente {0} es menor a 3 caracteres", DataFE["ClientID"].ToString());
                                TipoImconsistencia = "Inconsistencia de datos";
                                paso = 1;
                            }

                            #endregion "Validar guias iniciales"


                            #region "ConsumirWS"
                            if (!enviarInconsistencia)
                            {
                                // A new token is requested for every row and stored in the static
                                // TokenServiceData of the external service utility, replacing the
                                // previous row's token. The same token also goes into the
                                // AuthorizedToken header of the API call below.
                                paso = 2;
                                //Consumo del WS para generar los QR CUFE
                                RespuestaValidacionT tokenData = AsignarToken();
                                Fenrilor.ExternalService.Extensiones.Utility.TokenServiceData = new Fenrilor.ExternalService.Extensiones.TokenService()
                                {
                                    IsValidated = tokenData.Valido,
                                    Message = tokenData.Mensaje,
                                    Token = tokenData.Token
                                };

                                #region "consultar rangos"
                                generacioncodigosfe.Items item = new generacioncodigosfe.Items();
                                List<generacioncodigosfe.Items> itemslista = new List<generacioncodigosfe.Items>();

                                // Prefix, CountryId and FilialId select the numbering range in
                                // both Rangos calls and are copied into the request and the bill.
                                // Convert.ToInt16 throws on DBNull or on values outside
                                // -32768..32767, which lands the row in the per-row catch with
                                // paso 2.
                                prefijo = DataFE["Prefix"].ToString();
                                countryId = Convert.ToInt16(DataFE["CountryId"]);
                                subsidiaryId = Convert.ToInt16(DataFE["FilialId"]);

                                bool itemGratis = Convert.ToBoolean(DataFE["FreeItem"]);

                                requestCrearInteroperable.TipoFacturaNota = tipoconsulta;
                                // The identification in this request is cut to its first 13
                                // characters, so a 15-character ID keeps only characters 1 to 13.
                                // The bill's CompanyID fields below use the full value.
                                if (DataFE["ClientID"].ToString().Length > 13)
                                {
                                    requestCrearInteroperable.IdentificacionAdquiriente = DataFE["ClientID"].ToString().Substring(0, 13);
                                }
                                else
                                {
                                    requestCrearInteroperable.IdentificacionAdquiriente = DataFE["ClientID"].ToString();
                                }
                                // DocumentDate goes through ToString and back through
                                // Convert.ToDateTime, so it is parsed with the current culture's
                                // date format. The bill's IssueDate below is built the same way.
                                requestCrearInteroperable.FechaFacturaNota = Convert.ToDateTime(DataFE["DocumentDate"].ToString());
                                requestCrearInteroperable.DireccionSucursal = DataFE["SolutionCenterAddress"].ToString();
                                requestCrearInteroperable.CiudadSucursal = DataFE["SolutionCenterCity"].ToString();
                                requestCrearInteroperable.CodigoPostalSucursal = DataFE["SolutionCenterPostalCode"].ToString();

                                requestCrearInteroperable.TipoPersonaAdquiriente = Convert.ToByte(DataFE["AcquirerIdentificationType"].ToString());
                                requestCrearInteroperable.TipoIdentificacionAdquiriente = Convert.ToByte(DataFE["AcquirerDocumentIdentificationType"].ToString());

                                requestCrearInteroperable.RegimenAdquiriente = Convert.ToByte(DataFE["AcquirerRegimen"].ToString());
                                requestCrearInteroperable.NombresAdquiriente = DataFE["AcquirerName"].ToString();
                                requestCrearInteroperable.ApellidosAdquiriente = DataFE["AcquirerSurName"].ToString();
                                requestCrearInteroperable.DireccionAdquiriente = DataFE["AcquirerAddress"].ToString();
                                requestCrearInteroperable.CodigoPostalAdquiriente = DataFE["AcquirerPostalCode"].ToString();
                                requestCrearInteroperable.CorreoElectronicoAdquiriente = DataFE["AdquirerEmail"].ToString();

                                // Amounts are scaled by TASA and rounded with Convert.ToInt32,
                                // which rounds halves to the even neighbour. With TASA 1, a
                                // GrossAmount of 10.5 gives 10 and 11.5 gives 12; 25.125 with TASA
                                // 4000 gives 100500. The taxable base and VAT are fixed at 0, so
                                // the request total is just TotalValue times TASA.
                                requestCrearInteroperable.TotalImporteBruto = Convert.ToInt32(Convert.ToDouble(DataFE["GrossAmount"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));
                                requestCrearInteroperable.TotalBaseImponible = 0;
                                requestCrearInteroperable.ValorIVA = 0;
                                requestCrearInteroperable.ValorTotalFacturaNota = Convert.ToInt32(Convert.ToDouble(DataFE["TotalValue"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));

                                requestCrearInteroperable.IdModulo = tipoOperacion;

                                requestCrearInteroperable.Prefijo = prefijo;
                                requestCrearInteroperable.IdPais = countryId;
                                requestCrearInteroperable.IdFilial = subsidiaryId;
                                requestCrearInteroperable.FacturaReferencia = "";

                                // The request carries one item, numbered 1 with quantity 1. Its
                                // unit value and total cost repeat the rounded gross amount, and
                                // its total value repeats the rounded document total, so the item
                                // figures match the header figures.
                                item.IdItem = 1;
                                item.ItemGratis = itemGratis;
                                item.Cantidad = 1;
                                item.CostoTotalItem = Convert.ToInt32(Convert.ToDouble(DataFE["GrossAmount"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));
                                item.ValorUnitarioItem = Convert.ToInt32(Convert.ToDouble(DataFE["GrossAmount"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));
                                item.ValorTotalItem = Convert.ToInt32(Convert.ToDouble(DataFE["TotalValue"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));

                                itemslista.Add(item);
                                requestCrearInteroperable.Items = itemslista.ToArray();

                                requestCrearInteroperable.TipoEmpresaCliente = Convert.ToByte(DataFE["ElectronicInvoiceClientTypeId"].ToString());
                                requestCrearInteroperable.IdEmpresaCliente = DataFE["ElectronicInvoiceClientId"].ToString();
                                requestCrearInteroperable.LoginEmpleado = DataFE["EmploymentLogin"].ToString();

                                #region "Capturar error ObtenerConsecutivoFacturaElectronica"
                                // The description, category and paso are preset before each
                                // service call. If the call throws, the per-row catch logs this
                                // message with paso 3; once the call's result is known, they are
                                // overwritten.
                                DescripcionInconsistencia = string.Format("2021/09/08 Error en ObtenerConsecutivoFacturaElectronica ({0}, {1}, {2})",
                                    prefijo, countryId, subsidiaryId);
                                TipoImconsistencia = "Error al consumir ws";
                                paso = 3;
                                #endregion

                                // With a stored stage past 3, the consecutive and resolution saved
                                // for the guide are reused and success is forced, so a reprocess
                                // does not take a second number from the range. Otherwise the
                                // Rangos service hands out the next consecutive for this prefix,
                                // country and subsidiary.
                                if (pasoReproceso > paso)
                                {
                                    respuestaRangos.NumeroConsecutivo = Convert.ToInt64(datosReproceso.Tables[0].Rows[0]["ConsecutivoDIAN"]);
                                    respuestaRangos.NumeroResolucion = Convert.ToInt64(datosReproceso.Tables[0].Rows[0]["Resolucion"]);
                                    respuestaRangos.success = true;
                                }
                                else
                                {
                                    respuestaRangos = servicioRangos.ObtenerConsecutivoFacturaElectronica(prefijo, countryId, subsidiaryId);
                                }

                                // From here on, these strings are what the guide update, the PDF
                                // row and any inconsistency record carry, including when the
                                // number request failed.
                                pnumeroresolucion = respuestaRangos.NumeroResolucion.ToString();
                                pnumeroconsecutivo = respuestaRangos.NumeroConsecutivo.ToString();

                                //Determinar que obtuvo el consecutivo
                                if (respuestaRangos.success && !string.IsNullOrWhiteSpace(respuestaRangos.NumeroResolucion.ToString()))
                                {
                                    // From this point ERRORDIAN is "1", so every inconsistency
                                    // logged for this row records that a consecutive was already
                                    // assigned.
                                    ERRORDIAN = "1";
                                    #region "Capturar error ConsultarResolucionDian"
                                    DescripcionInconsistencia = string.Format("Error en ConsultarResolucionDian");
                                    TipoImconsistencia = "Error al consumir ws";
                                    paso = 4;
                                    #endregion

                                    // The resolution is looked up by the number just obtained, and
                                    // only the first entry flagged Activa is used. With no active
                                    // entry, the message of the first returned entry is logged. If
                                    // the array is empty, indexing it throws and the per-row catch
                                    // logs the row with paso 4.
                                    rangosNumeracion = servicioRangos.ConsultaResolucionDIAN(Convert.ToInt64(pnumeroresolucion), prefijo, countryId, subsidiaryId);
                                    rangoNumeracion = rangosNumeracion.FirstOrDefault(x => x.Activa == true);

                                    if (rangoNumeracion == null)
                                    {
                                        enviarInconsistencia = true;
                                        DescripcionInconsistencia = string.Format("Inconsistencia en ConsultaResolucionDIAN, el ws devolvio el mensaje: {0}", rangosNumeracion[0].Message);
                                        TipoImconsistencia = "Resolucion no activa";
                                    }
                                    else if (rangoNumeracion.Activa)
                                    {
                                        #region "Capturar error Seteando datos"
                                        DescripcionInconsistencia = string.Format("Error Seteando datos");
                                        TipoImconsistencia = "Error al setear valores";
                                        paso = 5;
                                        #endregion

                                        //setear datos a enviar

                                        generacioncodigosfe.Resoluciones resolucionGeneracion = new generacioncodigosfe.Resoluciones();

                                        // A null consecutive becomes 0. The resolution block takes
                                        // its start from FechaResolucion and its end from
                                        // FechaVigenciaHasta, each falling back to a fixed date
                                        // when null. Its upper bound comes from
                                        // NumeroHastaOriginal.
                                        requestCrearInteroperable.NumeroFacturaNota = respuestaRangos.NumeroConsecutivo ?? 0;
                                        resolucionGeneracion.NumeroResolucion = respuestaRangos.NumeroResolucion.ToString();
                                        resolucionGeneracion.FechaInicioResolucion = rangoNumeracion.FechaResolucion ?? Convert.ToDateTime("2019-01-01");
                                        resolucionGeneracion.FechaFinResolucion = rangoNumeracion.FechaVigenciaHasta ?? Convert.ToDateTime("2019-01-01");
                                        resolucionGeneracion.Prefijo = prefijo;
                                        resolucionGeneracion.NumeroDesde = rangoNumeracion.NumeroDesde;
                                        resolucionGeneracion.NumeroHasta = rangoNumeracion.NumeroHastaOriginal;
                                        resolucionGeneracion.ClaveTecnica = rangoNumeracion.ClaveTecnica;

                                        // The resolution block travels inside the request. Its
                                        // number and bounds are also what the bill and the guide
                                        // update below read.
                                        requestCrearInteroperable.ResolucionDIAN = resolucionGeneracion;

                                        #region "Capturar error GenerarCodigosDIAN"
                                        DescripcionInconsistencia = string.Format("Error en GenerarCodigosDIAN");
                                        TipoImconsistencia = "Error al consumir ws";
                                        paso = 6;
                                        #endregion
                                        // A reprocess past stage 6 reuses the stored CUFE and QR
                                        // and sets statusCode to "0". That falls into the success
                                        // branch below without calling the API again.
                                        if (pasoReproceso > paso)
                                        {
                                            codigosGenerados.CUFE = Convert.ToString(datosReproceso.Tables[0].Rows[0]["CUFE"]);
                                            codigosGenerados.QR = Convert.ToString(datosReproceso.Tables[0].Rows[0]["QR"]);
                                            statusCode = "0";
                                        }
                                        else
                                        {
                                            #region "codigo FE API"
                                            /////////////////////////////////////////////////////////////////////////////////////
                                            //CODIGO FE API
                                            FacturacionElectronica_v2.Model.Bill.ElectronicBill model = new FacturacionElectronica_v2.Model.Bill.ElectronicBill()
                                            {
                                                Login = DataFE["EmploymentLogin"].ToString(),
                                                InvoiceAuthorization = resolucionGeneracion.NumeroResolucion,
                                                StartDate = Convert.ToDateTime(rangoNumeracion.FechaVigenciaDesde),
                                                EndDate = resolucionGeneracion.FechaFinResolucion,
                                                From = Convert.ToInt32(resolucionGeneracion.NumeroDesde),
                                                To = Convert.ToInt32(resolucionGeneracion.NumeroHasta),
                                                TechnicalKey = resolucionGeneracion.ClaveTecnica,
                                                IssueDate = Convert.ToDateTime(DataFE["DocumentDate"].ToString()),
                                                BillId = Convert.ToInt32(respuestaRangos.NumeroConsecutivo),
                                                IssuerId = ConfigurationManager.AppSettings["IssUerID"],
                                                CountryId = countryId,
                                                SubsidiaryId = subsidiaryId,
                                                ModuleId = tipoOperacion,

                                                TypeIdClient = Convert.ToInt32(DataFE["AcquirerDocumentIdentificationType"].ToString()),
                                                Prefix = prefijo
                                                ,
                                                DueDate = DateTime.UtcNow
                                                ,
                                                Note = "Prueba",
                                                DocumentCurrencyCode = "COP"


                                            };

                                            // The bill header above takes its validity start from
                                            // FechaVigenciaDesde, while the resolution block used
                                            // FechaResolucion. From and To are the range bounds
                                            // narrowed to int, so a bound above Int32.MaxValue
                                            // throws OverflowException. The customer party uses
                                            // the PEJURIDICA organisation type for every row, and
                                            // its names join AcquirerName and AcquirerSurName with
                                            // one space.
                                            model.AccountingCustomerParty = new AccountingCustomerParty
                                            {
                                                AdditionalAccountID = (int)EnumTipoOrganizacion.PEJURIDICA,
                                                Party = new Party
                                                {
                                                    PartyNames = new List<PartyName> {
                                                        new PartyName{ Name= DataFE["AcquirerName"].ToString() + " " + DataFE["AcquirerSurName"].ToString() }
                                                    },
                                                    PhysicalLocation = new PhysicalLocation
                                                    {
                                                        Addresses = new List<FacturacionElectronica_v2.Model.Bill.Address>
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.Address {
                                                                // The customer address uses the codciu_dane,
                                                                // ciu_dane and codDepto_dane columns, with ciu_dane
                                                                // filling both CityName and CountrySubentity. The
                                                                // address line is the acquirer's address.
                                                                ID = DataFE["codciu_dane"].ToString(),
                                                                CityName = DataFE["ciu_dane"].ToString(),
                                                                PostalZone = DataFE["AcquirerPostalCode"].ToString(),
                                                                CountrySubentity = DataFE["ciu_dane"].ToString(),
                                                                CountrySubentityCode = DataFE["codDepto_dane"].ToString(),
                                                                AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.AddressLine{
                                                                        Line = DataFE["AcquirerAddress"].ToString()
                                                                    }
                                                                },
                                                                Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>{
                                                                    new FacturacionElectronica_v2.Model.Bill.Country
                                                                    {
                                                                        // The country is fixed to the ISO 3166 code CO for
                                                                        // both parties, independent of the row's CountryId
                                                                        // value.
                                                                        IdentificationCode = "CO",
                                                                        Name = "Colombia"
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    },
                                                    PartyTaxScheme = new PartyTaxScheme
                                                    {
                                                        RegistrationName = DataFE["AcquirerName"].ToString() + " " + DataFE["AcquirerSurName"].ToString(),
                                                        CompanyID = DataFE["ClientID"].ToString(),
                                                        TaxLevelCode = ConfigurationManager.AppSettings["TaxLevelCode"],
                                                        RegistrationAddress = null,
                                                        TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                                    },
                                                    PartyLegalEntity = new PartyLegalEntity
                                                    {
                                                        RegistrationName = DataFE["AcquirerName"].ToString() + " " + DataFE["AcquirerSurName"].ToString(),
                                                        CompanyID = DataFE["ClientID"].ToString(),
                                                        TypeCompanyID = Convert.ToByte(DataFE["ElectronicInvoiceClientTypeId"].ToString()),
                                                        CorporateRegistrationScheme = new CorporateRegistrationScheme
                                                        {
                                                            ID = "PREFIX",
                                                            Name = "12345"
                                                        }
                                                    },
                                                    Contact = new Contact
                                                    {
                                                        Telephone = "",
                                                        ElectronicMail = DataFE["AdquirerEmail"].ToString()
                                                    }
                                                }
                                            };

                                            // TaxSchemes is created empty in the initializer and
                                            // filled here with the single scheme 01/IVA. The
                                            // supplier party and every tax subtotal below use the
                                            // same scheme.
                                            model.AccountingCustomerParty.Party.PartyTaxScheme.TaxSchemes.Add(new TaxScheme
                                            {
                                                ID = "01",
                                                Name = "IVA"
                                            });

                                            // The supplier is the issuer: the company's name and the
                                            // address of the branch that issued the guide.
                                            model.AccountingSupplierParty = new AccountingSupplierParty
                                            {
                                                Party = new Party
                                                {
                                                    PhysicalLocation = new PhysicalLocation
                                                    {
                                                        Addresses = new List<FacturacionElectronica_v2.Model.Bill.Address>
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.Address {
                                                                // The supplier address comes from the branch
                                                                // columns, with SolutionCenterCity repeated as
                                                                // CountrySubentity. Unlike the customer address, it
                                                                // sets no ID and no subentity code.
                                                                CityName = DataFE["SolutionCenterCity"].ToString(),
                                                                PostalZone = DataFE["SolutionCenterPostalCode"].ToString(),
                                                                CountrySubentity = DataFE["SolutionCenterCity"].ToString(),
                                                                AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.AddressLine{
                                                                        Line = DataFE["SolutionCenterAddress"].ToString()
                                                                    }
                                                                },
                                                                Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>{
                                                                    new FacturacionElectronica_v2.Model.Bill.Country
                                                                    {
                                                                        IdentificationCode = "CO",
                                                                        Name = "Colombia"
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    },
                                                    PartyTaxScheme = new PartyTaxScheme
                                                    {
                                                        RegistrationName = Empresa(),
                                                        TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                                    }
                                                }
                                            };

                                            model.AccountingSupplierParty.Party.PartyTaxScheme.TaxSchemes.Add(new TaxScheme
                                            {
                                                ID = "01",
                                                Name = "IVA"
                                            });

                                            //Agregar MEDIO DE PAGO en caso de venta
                                            model.PaymentMeans = new PaymentMeans
                                            {
                                                ID = 1,
                                                PaymentMeansCode = 10,
                                                PaymentDueDate = DateTime.Now
                                            };

                                            // valorTotalImpuestos holds TotalValue times TASA,
                                            // kept as a decimal without the Int32 rounding used
                                            // for the request: 12.5 with TASA 4000 gives 50000.
                                            // Every amount in the tax totals, the monetary totals
                                            // and the invoice line is this one value.
                                            decimal valorTotalImpuestos = Convert.ToDecimal(Convert.ToDouble(DataFE["TotalValue"].ToString()) * Convert.ToDouble(DataFE["TASA"].ToString()));

                                            model.TaxTotals = new List<TaxTotal>
                                            {
                                                new TaxTotal
                                                {
                                                    // Tax is zero everywhere. The whole amount is
                                                    // reported as taxable under IVA at 0 percent, so
                                                    // TaxAmount stays 0 in the header total and in its
                                                    // single subtotal.
                                                    TaxAmount = 0,
                                                    TaxSubtotal = new List<TaxSubtotal>
                                                    {
                                                        new TaxSubtotal
                                                        {
                                                            TaxableAmount = valorTotalImpuestos,
                                                            TaxAmount = 0,
                                                            TaxCategory = new TaxCategory
                                                            {
                                                                Percent = 0,
                                                                TaxScheme = new TaxScheme
                                                                {
                                                                    ID = "01",
                                                                    Name = "IVA"
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            };

                                            // With no tax, allowances or charges, the line,
                                            // tax-exclusive, tax-inclusive and payable amounts are
                                            // all the same value.
                                            model.LegalMonetaryTotal = new LegalMonetaryTotal
                                            {
                                                LineExtensionAmount = valorTotalImpuestos,
                                                TaxExclusiveAmount = valorTotalImpuestos,
                                                TaxInclusiveAmount = valorTotalImpuestos,
                                                AllowanceTotalAmount = 0,
                                                ChargeTotalAmount = 0,
                                                PayableAmount = valorTotalImpuestos
                                            };

                                            model.InvoiceLines = new List<InvoiceLine>
                                            {
                                                new InvoiceLine
                                                {
                                                    // InvoicedQuantity is the count of request items,
                                                    // which is 1 here, and the price's BaseQuantity is
                                                    // also 1. So PriceAmount equals the line amount, and
                                                    // the line repeats the header's tax breakdown.
                                                    InvoicedQuantity = itemslista.Count,
                                                    LineExtensionAmount = valorTotalImpuestos,
                                                    PricingReference = null,
                                                    TaxTotal = new TaxTotal
                                                    {
                                                        TaxAmount = 0,
                                                        TaxSubtotal = new List<TaxSubtotal>
                                                        {
                                                            new TaxSubtotal
                                                            {
                                                                TaxableAmount = valorTotalImpuestos,
                                                                TaxAmount = 0,
                                                                TaxCategory = new TaxCategory
                                                                {
                                                                    Percent = 0,
                                                                    TaxScheme = new TaxScheme
                                                                    {
                                                                        ID = "01",
                                                                        Name = "IVA"
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    },
                                                    Item = new FacturacionElectronica_v2.Model.Bill.Item
                                                    {
                                                        Description = DataFE["DESCON"].ToString(),
                                                        SellersItemIdentification = new SellersItemIdentification
                                                        {
                                                            ID = "1"
                                                        },
                                                        StandardItemIdentification = new StandardItemIdentification
                                                        {
                                                            ID = "1"
                                                        }
                                                    },
                                                    Price = new Price
                                                    {
                                                        PriceAmount = valorTotalImpuestos,
                                                        BaseQuantity = 1
                                                    }
                                                }
                                            };

                                            // The endpoint is urlAPI with metodoAPIFactura
                                            // appended by plain concatenation. A base ending in
                                            // "/api/" and a method of "Factura" give
                                            // ".../api/Factura".
                                            string url = ConfigurationManager.AppSettings["urlAPI"];
                                            string metodoFactura = ConfigurationManager.AppSettings["metodoAPIFactura"];
                                            url = url + metodoFactura;
                                            // A new HttpClient is built and disposed for each row.
                                            // The full URL serves as both the BaseAddress and the
                                            // absolute target of PostAsync. The request carries
                                            // the userService name in a User header and the row's
                                            // token in AuthorizedToken.
                                            using (var client = new HttpClient())
                                            {
                                                client.BaseAddress = new Uri(url);
                                                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                                client.DefaultRequestHeaders.Add("User", ConfigurationManager.AppSettings["userService"].ToString());
                                                client.DefaultRequestHeaders.Add("AuthorizedToken", tokenData.Token);

                                                string json = JsonConvert.SerializeObject(model);

                                                try
                                                {
                                                    // The post is made synchronously by waiting on the
                                                    // task, which blocks the calling thread until the
                                                    // API answers. The HTTP status code is not examined:
                                                    // the body is read and parsed whatever the status,
                                                    // and the outcome comes from CodeMessage inside it.
                                                    var response = client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
                                                    response.Wait();
                                                    var content = response.Result.Content.ReadAsStringAsync();
                                                    // dataJson records the URL, the request body and the
                                                    // raw response, with the token replaced by
                                                    // asterisks. It is appended to every inconsistency
                                                    // this row logs, including those from the catch
                                                    // blocks.
                                                    dataJson = url + "--User: fe -- AuthorizedToken:" + "****" + "-- Request: " + json + "-- Response:" + content.Result.ToString();
                                                    // A body that does not deserialize into
                                                    // ServiceResponse throws, and a body that
                                                    // deserializes to null makes data.CUFE throw
                                                    // NullReferenceException. Either way the inner catch
                                                    // rethrows, and the per-row catch logs the row with
                                                    // paso 6 and the trace already gathered. The API's
                                                    // Message becomes the description used below.
                                                    ServiceResponse data = JsonConvert.DeserializeObject<ServiceResponse>(content.Result.ToString());
                                                    codigosGenerados.CUFE = data.CUFE;
                                                    codigosGenerados.QR = data.QR;
                                                    statusCode = Convert.ToString(data.CodeMessage);
                                                    DescripcionInconsistencia = data.Message;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Rethrowing hands the exception to the per-row
                                                    // catch, which prefixes its message with the
                                                    // GenerarCodigosDIAN description preset before this
                                                    // stage.
                                                    throw ex;
                                                }
                                            }

                                            //Fin codigo FE API
                                            //////////////////////////////////////////////////////////////////////////////////
                                            #endregion
                                        }
                                        // statusCode is parsed as Int16, so a blank or non-numeric
                                        // value throws FormatException and the catch logs the row.
                                        // The expired-date code is checked first. It also sets
                                        // manejoTiempoExceso, which is passed to
                                        // GrabarInconsistencia as its last argument.
                                        if (Convert.ToInt16(statusCode) == (int)StatusCodeResponses.FacturaEnviadaConFechaVencida)
                                        {
                                            enviarInconsistencia = true;
                                            // The message returned by the API is used as the
                                            // format string. Any {0} and {1} in it receive the
                                            // consecutive number and
                                            // codigosGenerados.Mensaje.
                                            DescripcionInconsistencia = string.Format(DescripcionInconsistencia, pnumeroconsecutivo, codigosGenerados.Mensaje);
                                            TipoImconsistencia = "Fecha vencida COD.400:";
                                            manejoTiempoExceso = true;
                                        }
                                        else if (Convert.ToInt16(statusCode) >= 300)
                                        {
                                            // Any other code of 300 or more is treated as a
                                            // rejection, and its API message is formatted the same
                                            // way, with the consecutive as {0}. A message with a
                                            // brace that is not a valid placeholder makes
                                            // string.Format throw FormatException, which sends the
                                            // row to the catch.
                                            enviarInconsistencia = true;
                                            DescripcionInconsistencia = string.Format(DescripcionInconsistencia, pnumeroconsecutivo, codigosGenerados.Mensaje);
                                            TipoImconsistencia = "Inconsistencia respuesta ws API";
                                        }
                                        else
                                        {
                                            // Codes below 300 count as success, but a CUFE and a
                                            // QR are still required. If either is blank, the row
                                            // is logged with the consecutive it already consumed.
                                            pCUFE = codigosGenerados.CUFE;
                                            pQR = codigosGenerados.QR;
                                            //Determinar que GenerarCodigosDIAN sea correcto
                                            if (string.IsNullOrWhiteSpace(pQR) || string.IsNullOrWhiteSpace(pCUFE))
                                            {
                                                enviarInconsistencia = true;
                                                DescripcionInconsistencia = string.Format("Inconsistencia en servicio GenerarCodigosDIAN, el servicio genero el QR y CUFE vacios, pero se generó el consecutivo de factura No. {0}, Mensaje ws: {1}", pnumeroconsecutivo, codigosGenerados.Mensaje);
                                                TipoImconsistencia = "Inconsistencia respuesta ws";
                                            }
                                            else
                                            {
                                                DataSet generarPDF = new DataSet();
                                                // From this stage on, the invoice codes exist, so
                                                // every failure below is logged as a generated
                                                // invoice that was not fully stored or printed.
                                                paso = 7;
                                                #region "Generar bitmap desde QR"
                                                string textoQR = string.Empty;

                                                // The QR field is Base64 of UTF-8 text. The text is
                                                // decoded, each "CUFE: " label is rewritten to put a
                                                // document lookup address before the key, and the
                                                // result is drawn as a QR image; without that label
                                                // the text is drawn unchanged. Invalid Base64 throws
                                                // FormatException, and the catch logs it with paso
                                                // 7.
                                                byte[] data = Convert.FromBase64String(codigosGenerados.QR);
                                                textoQR = System.Text.Encoding.UTF8.GetString(data);
                                                textoQR = textoQR.Replace("CUFE: ", "CUFE: https://catalogo-vpfe.dian.gov.co/document/FindDocument?documentKey=");
                                                // GenerarQR returns a success flag, a message and
                                                // the bitmap. When the flag is false, the else
                                                // branch near the end logs the message.
                                                Tuple<bool, string, System.Drawing.Bitmap> bitmap = GenerarQR(textoQR);

                                                if (bitmap.Item1)
                                                {

                                                    byte[] imageByteData = ImageToByteArray(bitmap.Item3);


                                                    // The generated values are written into the pending
                                                    // row itself, which belongs to the fetched DataSet.
                                                    // The PDF step copies this row, so these columns are
                                                    // what the report receives. ConsecutivoDIAN and
                                                    // RESOLUCION take the string forms, while the range
                                                    // and date columns take the resolution entry's
                                                    // values.
                                                    DataFE["QRCODE"] = imageByteData;
                                                    DataFE["CUFE"] = pCUFE;
                                                    DataFE["ConsecutivoDIAN"] = pnumeroconsecutivo;
                                                    DataFE["prefijopunto"] = prefijo;

                                                    DataFE["QRCODE"] = imageByteData;
                                                    DataFE["RESOLUCION"] = pnumeroresolucion;
                                                    DataFE["NR_DESDE"] = rangoNumeracion.NumeroDesde;
                                                    DataFE["NR_HASTAORI"] = rangoNumeracion.NumeroHastaOriginal;
                                                    DataFE["FECINICIALRESOL"] = rangoNumeracion.FechaVigenciaDesde;
                                                    DataFE["FECFINALRESOL"] = rangoNumeracion.FechaVigenciaHasta;
                                                    paso = 8;

                                                    #endregion

                                                    #region "Actualizar guia en la base de datos"
                                                    Tuple<bool, string> respActualizarGuia;
                                                    // Up to four update attempts are made. A success
                                                    // sets the counter to 0, and the decrement takes it
                                                    // to -1, ending the loop at once. Each failure only
                                                    // decrements, so 4, 3, 2 and 1 give four calls
                                                    // before the counter reaches 0. Only the last
                                                    // attempt's result is checked afterwards.
                                                    int intentoActualizarGuia = 4;
                                                    // A reprocess past stage 8 skips the update and
                                                    // treats it as done, reusing the PEDIDO1 value
                                                    // already on the row.
                                                    if (pasoReproceso > paso)
                                                    {
                                                        respActualizarGuia = new Tuple<bool, string>(true, DataFE["PEDIDO1"].ToString());
                                                    }
                                                    else
                                                    {
                                                        do
                                                        {
                                                            // The description is preset on each attempt, so an
                                                            // exception thrown by the update is logged as an
                                                            // update failure with paso 8.
                                                            DescripcionInconsistencia = string.Format("Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD");
                                                            TipoImconsistencia = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                                            // The call receives the resolution number and lower
                                                            // bound as sent to the API, the consecutive, the
                                                            // original upper bound, the prefix, the validity
                                                            // dates, the CUFE, the Base64 QR text and the QR
                                                            // image bytes, plus the guide keys. Its second
                                                            // result is stored in PEDIDO1.
                                                            respActualizarGuia = UPDATEGUIAPENDIENTEFACTURAELECTRONICA(resolucionGeneracion.NumeroResolucion, resolucionGeneracion.NumeroDesde, respuestaRangos.NumeroConsecutivo,
                                                                rangoNumeracion.NumeroHastaOriginal, prefijo, rangoNumeracion.FechaVigenciaDesde, rangoNumeracion.FechaVigenciaHasta,
                                                                codigosGenerados.CUFE, codigosGenerados.QR, imageByteData, codofi, congui, tipoconsulta, "");
                                                            if (respActualizarGuia.Item1)
                                                            {
                                                                intentoActualizarGuia = 0;
                                                            }
                                                            intentoActualizarGuia--;
                                                        } while (intentoActualizarGuia > 0);
                                                    }
                                                    //Actualizar CUFE Y QR en la BD
                                                    if (!respActualizarGuia.Item1)
                                                    {
                                                        // When every attempt fails, the CUFE and QR exist
                                                        // but are not stored for the guide. The logged
                                                        // record still carries them through pCUFE and pQR,
                                                        // along with the database error from the last
                                                        // attempt.
                                                        enviarInconsistencia = true;
                                                        DescripcionInconsistencia = string.Format("Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {0}",
                                                            respActualizarGuia.Item2);
                                                        TipoImconsistencia = "Factura Generada, pero no guardada en la BD";
                                                    }
                                                    else
                                                    {
                                                        // PEDIDO1 is written before the row is copied, so
                                                        // the PDF sees the value returned by the update.
                                                        DataFE["PEDIDO1"] = respActualizarGuia.Item2;

                                                        #region "Capturar error CrearPDF"
                                                        DescripcionInconsistencia = string.Format("Error en CrearPDF, se genero QR y CUFE pero o se pudo generar el PDF");
                                                        TipoImconsistencia = "Error al crear PDF";
                                                        paso = 9;
                                                        #endregion

                                                        // Clone copies only the schema of the fetched
                                                        // DataSet, Clear makes sure it holds no rows, and
                                                        // ImportRow copies this single row with its current
                                                        // values. CrearPDF therefore receives a one-row
                                                        // table with the same columns as the batch.
                                                        generarPDF = registrosGuiasFE.Clone();
                                                        generarPDF.Clear();
                                                        generarPDF.Tables[0].ImportRow(DataFE);

                                                        paso = 10;

                                                        // CrearPDF receives the one-row table and the
                                                        // document kind "FE". On success its text result is
                                                        // handed to UPDATEENVIOPDFFACTURAELECTRONICA, and on
                                                        // failure it is logged.
                                                        Tuple<bool, string> resp = CrearPDF(generarPDF.Tables[0], "FE");

                                                        paso = 11;
                                                        if (resp.Item1)
                                                        {
                                                            // paso goes through 12 to 14 with no call in
                                                            // between, so an exception in the PDF flag update
                                                            // below is logged with paso 14.
                                                            paso = 12;
                                                            #region "Capturar error al consumir ws del metodo setear campos ActualizarFacturaElectronicaRegistradaPdf"
                                                            DescripcionInconsistencia = string.Format("Error al setear datos para ActualizarFacturaElectronicaRegistradaPdf");
                                                            TipoImconsistencia = "Error al consumir ws";
                                                            paso = 14;
                                                            #endregion

                                                            #region "Actualizar PDF_PENDIENTE_ENVIAR Y BASE64 a falso"
                                                            DescripcionInconsistencia = string.Format("Error al actualizar el campo PDF_PENDIENTE_ENVIAR Y BASE64");
                                                            // This last update stores the PDF result for the
                                                            // guide. If it reports failure, the row is logged as
                                                            // a database error even though the invoice and PDF
                                                            // were produced.
                                                            Tuple<bool, string> respPDF = UPDATEENVIOPDFFACTURAELECTRONICA(codofi, congui, tipoconsulta, resp.Item2);
                                                            if (!respPDF.Item1)
                                                            {
                                                                enviarInconsistencia = true;
                                                                DescripcionInconsistencia = string.Format("Revice la guia se generó el QR y CUFE pero no se actualizo el campo PDF_PENDIENTE_ENVIAR");
                                                                TipoImconsistencia = "Error al actualizar BD";
                                                            }
                                                            #endregion "Actualizar PDF_PENDIENTE_ENVIAR a falso"
                                                        }
                                                        else
                                                        {
                                                            enviarInconsistencia = true;
                                                            DescripcionInconsistencia = string.Format("Revice la guia se presentó un error al crear el PDF -- {0}", resp.Item2);
                                                            TipoImconsistencia = "Factura Generada, pero no se transmitio el PDF";
                                                        }
                                                    }

                                                    #endregion "Actualizar Registro"
                                                }
                                                else
                                                {
                                                    // A bitmap failure is logged after the consecutive,
                                                    // CUFE and QR were produced, but before anything was
                                                    // stored for the guide.
                                                    enviarInconsistencia = true;
                                                    DescripcionInconsistencia = string.Format("Revice la guia se presentó un error al crear el bitmap del QR -- {0}", bitmap.Item2);
                                                    TipoImconsistencia = "Factura Generada, pero no se genero el bitmap del QR";
                                                }
                                            }
                                        }
                                    }//end respuesta resolucion activa
                                    else
                                    {
                                        enviarInconsistencia = true;
                                        DescripcionInconsistencia = string.Format("NO existe ninguna resolución activa, guia CODOFI={0} - CONGUI={1} ", codofi, congui);
                                        TipoImconsistencia = "Resolucion no hactiva";
                                    }//end respuesta resolucion activa
                                }
                                else
                                {
                                    // When no consecutive was obtained, the logged text shows the
                                    // service's message and the resolution number, or the word
                                    // Vacío. ERRORDIAN is still "0" here.
                                    enviarInconsistencia = true;
                                    DescripcionInconsistencia = string.Format("Se presentó una inconsistencia al obtener el consecutivo, el servicio retorno el mensaje ''{0}'' y el numero ed resolución {1} ",
                                        respuestaRangos.message,
                                        !string.IsNullOrWhiteSpace(respuestaRangos.NumeroResolucion.ToString()) ? respuestaRangos.NumeroResolucion.ToString() : "Vacío");
                                    TipoImconsistencia = string.Format("Inconsistencia en servicio ResolucionDianPrefijoObtenerConsecutivo");
                                }
                                #endregion "consultar rangos"
                            }
                            #endregion "ConsumirWS"
                            #region "Enviar inconsistencia"
                            // A row is logged once here, at the end, with whichever description
                            // and category the last failing check set. The first argument joins
                            // version and the API trace, and paso records the stage reached.
                            if (enviarInconsistencia)
                            {

                                GrabarInconsistencia(version + "--" + dataJson,
                                                                DescripcionInconsistencia,
                                                                TipoImconsistencia,
                                                                ERRORDIAN == "1",
                                                                codofi, congui, paso, pnumeroresolucion, pnumeroconsecutivo, prefijo, pCUFE, pQR, tipoconsulta, manejoTiempoExceso);

                            }
                            #endregion
                        }
                        catch (Exception exProcesar)
                        {
                            // Unhandled errors are logged with the description preset before the
                            // failing stage, the exception message and the trace. The first
                            // argument here is only version, so the trace is placed in the
                            // description.
                            GrabarInconsistencia(version,
                                                                DescripcionInconsistencia + " --- Error no controlado en exProcesar.: " + exProcesar.Message + "--" + dataJson,
                                                                "Error",
                                                                ERRORDIAN == "1",
                                                                codofi, congui, paso, pnumeroresolucion, pnumeroconsecutivo, prefijo, pCUFE, pQR,
                                                                tipoconsulta, manejoTiempoExceso);
                        }
                        // Every row visited counts, whether it succeeded, was logged or threw. The
                        // stop message reports this count against the fetched total and gives the
                        // last guide's congui.
                        registros++;
                        if (DateTime.Compare(DateTime.Now, fechacalculada) > 0)
                        {
                            GrabarInconsistencia(version, "Tiempo robot superado: se procesaron " + registros + " de un total de " + registrosGuiasFE.Tables[0].Rows.Count.ToString() + ", última guia procesada " + congui,
                                "Info", false, "", "", 0, "", "", "", "", "", tipoconsulta, false);
                            // Breaking here leaves the remaining fetched rows unprocessed in this
                            // run.
                            break;
                        }
                    }
                }
                else
                {
                    // With nothing pending, the record is written with the initial empty values
                    // and paso 0.
                    DescripcionInconsistencia = string.Format("NO existen ninguna registros para procesar, metodo GETGUIAPENDIENTEFACTURAELECTRONICA ");
                    GrabarInconsistencia(version,
                                                                DescripcionInconsistencia, TipoImconsistencia,
                                                                ERRORDIAN == "1",
                                                                codofi, congui, paso, pnumeroresolucion, pnumeroconsecutivo, prefijo, pCUFE, pQR,
                                                                tipoconsulta, manejoTiempoExceso);

                } //end if registrosGuiasFE

            }
            catch (Exception ex)
            {
                // Errors outside a row, such as a failed fetch of pending guides, an unreadable
                // FE_segundosejecucion or an exception thrown while logging, end the whole run.
                // The message adds the inner exception's text when there is one.
                GrabarInconsistencia(version, DescripcionInconsistencia + " --- Error no controlado en Try Principal:. " + ex.Message + " -- " + (ex.InnerException != null ? ex.InnerException.Message : "") + "--" + dataJson,
                                                                "Error",
                                                                ERRORDIAN == "1",
                                                                codofi, congui, paso, pnumeroresolucion, pnumeroconsecutivo, prefijo, pCUFE, pQR,
                                                                tipoconsulta, manejoTiempoExceso);
            }
            finally
            {
                //cerrar conexiones de los servicios
                // The service clients are closed whether the run ended normally or through an
                // exception; a faulted one is aborted, since Close would throw.
                CerrarCliente(servicioGeneracionCodigos);
                CerrarCliente(servicioRangos);
                CerrarCliente(servicioRepresentacion);
                //limpiar memoria las variables
                servicioGeneracionCodigos = null;
                codigosGenerados = null;
                requestCrearInteroperable = null;
                servicioRangos = null;
                respuestaRangos = null;
                rangosNumeracion = null;
                rangoNumeracion = null;
                servicioRepresentacion = null;
                // The form closes last, after the clients are shut, and only when the caller
                // passes true for cerrar.
                if (cerrar)
                {
                    Close();
                }
            }
        }//end Enviar
    }
}
