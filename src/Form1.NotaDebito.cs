/*
 * Turns pending guides into electronic debit notes. Each row from
 * GETGUIAPENDIENTEFACTURAELECTRONICA is checked, given a note number by the Rangos service, and
 * serialized as a DebitNote. The note is posted with a token fetched for that row. The CUFE and
 * Base64 QR that come back are turned into a bitmap and a PDF, and
 * UPDATEGUIAPENDIENTEFACTURAELECTRONICA stores them. A row flagged noProcesar resumes from the
 * step saved by GETGUIAREPROCESOFACTURAELECTRONICA, reusing the stored number, CUFE and QR for
 * steps already passed. Before each stage CodigoProceso, mensaje and codError are set, so a
 * failure, by flag or by exception, is logged with the stage it reached. The request objects and
 * service clients are created once and shared by all rows.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Text;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Web.Security;
using System.Security.Cryptography;
using SendEmailDelay.ServiceAccess;
using SendEmailDelay.Rangos;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Net.Http.Headers;
using System.Net.Http;
using MessagingToolkit.QRCode.Codec;
using System.Drawing;
using System.Drawing.Printing;
using System.Net.Mail;
using System.Net.Mime;
using CrystalDecisions.Shared;
using FacturacionElectronica_v2;
using Fenrilor.ExternalService.Extensiones;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Processes every pending debit note in a single pass; a credit note type is handed to
        /// EnviarNotaCreditoElectronica. Each guide gets a note number, is posted to the e-invoicing API, gets a
        /// QR bitmap and PDF, and is saved to the database. Any row that fails is logged through
        /// GrabarInconsistencia and the loop moves on to the next row. When cerrar is true, the
        /// form closes once the pass ends.
        /// </summary>
        private void EnviarNotaDebitoElectronica(bool cerrar, string TipoFacturaNota)
        {
            // A credit note is built and posted as such by EnviarNotaCreditoElectronica.
            if (TipoFacturaNota != EnumNotaFactura.ND.ToString())
            {
                EnviarNotaCreditoElectronica(cerrar, TipoFacturaNota);
                // Returning here keeps every other type out of the debit path, so below this point
                // TipoFacturaNota is always the debit note type.
                return;
            }
            // These request objects are created once for the whole pass and refilled by each row,
            // so any field a row does not set keeps the value an earlier row left in it.
            generacioncodigosfe.CodigosGenerados codigosGenerados = new SendEmailDelay.generacioncodigosfe.CodigosGenerados();
            generacioncodigosfe.RegistroFacturaNota registroFacturaNota = new SendEmailDelay.generacioncodigosfe.RegistroFacturaNota();
            // One Rangos client serves the whole pass and hands out note numbers, one call per row
            // that has not already passed the numbering step; it is closed in the finally block.
            Rangos.RangosClient wsObtenerRangoFacturacionElectronica = new Rangos.RangosClient();
            Rangos.ListaRangoNotaContable[] respRangosFactElectronica;
            // Starts as a fresh entry; a resumed row writes its stored number into whichever entry
            // this variable holds, while any other row replaces it with the first entry the
            // service returns.
            Rangos.ListaRangoNotaContable respObtenerRangosFactElectronica = new ListaRangoNotaContable();
            // Created with the Rangos client and closed beside it in the finally block.
            representaciongrafica.RepresentacionGraficaClient wsObtenerRepresentaciongrafica = new representaciongrafica.RepresentacionGraficaClient();

            // Filled from each row; both values feed the numbering call and the note header.
            short pais, idFilial;
            // Read before the try block, so a missing userService key makes ToString throw
            // straight to the caller, with no log entry, no closing of the two clients above and
            // no closing of the form.
            string UserServicio = System.Configuration.ConfigurationManager.AppSettings["userService"].ToString();
            string psw = System.Configuration.ConfigurationManager.AppSettings["ServiceAccessPassword"];
            byte conceptoNotaDebito;
            // A missing IdModulo key yields null, which Convert.ToInt16 turns into 0 rather than
            // failing; a non-numeric value throws to the caller, as this line is also outside the
            // try block.
            short idModulo = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["IdModulo"]);

            // These flags drive the final logging: InconsistenciaAlConsultar marks a controlled
            // failure, InconsistenciaAlCrear marks the expired-date reply, and consultoConsecutivo
            // records that a note number was already drawn; each is reset at the start of every
            // row.
            bool InconsistenciaAlConsultar = false;
            bool regFreeItem = false;
            string mensaje = string.Empty;
            string codError = string.Empty;
            string statusCode = string.Empty;
            bool InconsistenciaAlCrear = false;
            bool consultoConsecutivo = false;
            bool noProcesar = false;

            // Stage reached by the current row, taken from Pasos; it is set before each stage and
            // handed to GrabarInconsistencia so a log entry shows where the row stopped.
            int CodigoProceso = 0;
            // Step at which an earlier attempt of the same guide stopped, loaded only for
            // noProcesar rows; stages whose code is below it are skipped and their results read
            // from the saved attempt. It goes back to 0 for every row.
            int PasoReprosesar = 0;
            string CodigoOficina = string.Empty;
            string CodigoGuiaElectronica = string.Empty;
            string consecutivoFact = string.Empty;
            string prefix = string.Empty;
            // CUFE and QR are filled only when the API reply reaches the success branch; until
            // then they stay empty in every log entry for the row.
            string CUFE = string.Empty;
            string QR = string.Empty;
            string consecutivoDIAN = string.Empty;
            // Holds the API request and response text of the current row, for its log entry.
            string requestAPI = string.Empty;
            try
            {
                // Time budget in seconds; a missing key gives 0, so the limit is passed as soon as
                // the first table ends. With 300, fechaLimite lies five minutes after the start.
                int segsEjecucion = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["Nota_segundosejecucion"]);
                DateTime fechaLimite = DateTime.Now.AddSeconds(segsEjecucion);
                // Counts tables, not rows: it rises once after all rows of a table have been
                // handled.
                int countRegProc = 0;

                // The concept code goes into every note header; Convert.ToByte maps a missing key
                // to 0 and throws OverflowException above 255, which the outer catch logs as an
                // uncontrolled error.
                if (TipoFacturaNota == EnumNotaFactura.ND.ToString())
                    conceptoNotaDebito = Convert.ToByte(ConfigurationManager.AppSettings["ConceptoNotaDebito"]);
                else
                    conceptoNotaDebito = Convert.ToByte(ConfigurationManager.AppSettings["ConceptoNotaCredito"]);

                // Every table of the returned DataSet is walked in turn, and the rows inside each
                // table one by one.
                DataSet ds = GETGUIAPENDIENTEFACTURAELECTRONICA(TipoFacturaNota);
                foreach (DataTable dt in ds.Tables)
                {
                    // Reset for each table, so the duplicate check compares a row only with the
                    // one right before it in the same table.
                    string guiaAnterior = "";
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Cleared per row so a log entry for this row carries none of the codes,
                        // number or API text of the row before.
                        DataSet dsPasosError = null;
                        CUFE = "";
                        QR = "";
                        consecutivoDIAN = "";
                        consecutivoFact = "";
                        requestAPI = "";
                        try
                        {
                            InconsistenciaAlConsultar = false;
                            mensaje = string.Empty;
                            codError = string.Empty;
                            regFreeItem = false;
                            InconsistenciaAlCrear = false;
                            consultoConsecutivo = false;
                            PasoReprosesar = 0;
                            // CODOFI and CONGUI identify the guide: they key the reprocessing
                            // lookup, the database update and every log entry for the row.
                            CodigoOficina = dr["CODOFI"].ToString();
                            CodigoGuiaElectronica = dr["CONGUI"].ToString();
                            // Only adjacent repeats are skipped: rows for guides A, A, B, A
                            // process A twice, once at the start and again after B. A skipped row
                            // writes no log entry.
                            if (CodigoGuiaElectronica == guiaAnterior) //nota logs repetidos
                            {
                                continue;
                            }
                            guiaAnterior = CodigoGuiaElectronica;
                            // A row flagged noProcesar was tried before; a DBNull in this column
                            // makes Convert.ToBoolean throw, and the row is logged as an
                            // uncontrolled error.
                            noProcesar = Convert.ToBoolean(dr["noProcesar"]);
                            if (noProcesar)
                            {
                                // Loads the saved state of the earlier attempt; its first row
                                // supplies the step reached and, for steps already passed, the
                                // stored ConsecutivoDIAN, CUFE and QR. An empty result makes
                                // Rows[0] throw, which the row's catch logs.
                                dsPasosError = GETGUIAREPROCESOFACTURAELECTRONICA(CodigoOficina, CodigoGuiaElectronica, TipoFacturaNota);
                                PasoReprosesar = Convert.ToInt32(dsPasosError.Tables[0].Rows[0]["paso"]);
                            }

                            // A bad email stops the row before any token or number is requested,
                            // so no note number is used up, and the log shows Pasos.Email as the
                            // stage.
                            if (!ValidarEmail(dr["AdquirerEmail"].ToString()))
                            {
                                InconsistenciaAlConsultar = true;
                                mensaje = string.Format("Revice la guia porque el email del cliente {0} no es valido", dr["AdquirerEmail"].ToString());
                                codError = "Inconsistencia de datos";
                                CodigoProceso = (int)Pasos.Email;
                            }
                            if (!InconsistenciaAlConsultar)
                            {
                                // A token is requested for every row; it is stored in the static
                                // TokenServiceData and also sent as this row's AuthorizedToken
                                // header.
                                CodigoProceso = (int)Pasos.Token;
                                RespuestaValidacionT validacionToken = AsignarToken();
                                Fenrilor.ExternalService.Extensiones.Utility.TokenServiceData = new TokenService() { IsValidated = validacionToken.Valido, Message = validacionToken.Mensaje, Token = validacionToken.Token };
                                generacioncodigosfe.Items itemRegFacturaNota = new generacioncodigosfe.Items();
                                List<generacioncodigosfe.Items> items = new List<generacioncodigosfe.Items>();
                                //quemado solo para este item, no llega la informacion de detalle de guia
                                prefix = dr["Prefix"].ToString();
                                // Convert.ToInt16 throws on DBNull or on a value outside -32768 to
                                // 32767, and the row's catch logs the failure.
                                pais = Convert.ToInt16(dr["CountryId"]);
                                idFilial = Convert.ToInt16(dr["FilialId"]);
                                regFreeItem = Convert.ToBoolean(dr["FreeItem"]);

                                /*Encabezado de la factura*/
                                registroFacturaNota.TipoFacturaNota = TipoFacturaNota;
                                registroFacturaNota.IdentificacionAdquiriente = dr["ClientID"].ToString();
                                // The date goes through ToString and back through
                                // Convert.ToDateTime, so it is parsed with the current culture's
                                // format.
                                registroFacturaNota.FechaFacturaNota = Convert.ToDateTime(dr["DocumentDate"].ToString());
                                registroFacturaNota.DireccionSucursal = dr["SolutionCenterAddress"].ToString();
                                registroFacturaNota.CiudadSucursal = dr["SolutionCenterCity"].ToString();
                                registroFacturaNota.CodigoPostalSucursal = dr["SolutionCenterPostalCode"].ToString();
                                registroFacturaNota.TipoPersonaAdquiriente = Convert.ToByte(dr["AcquirerIdentificationType"].ToString());
                                registroFacturaNota.TipoIdentificacionAdquiriente = Convert.ToByte(dr["AcquirerDocumentIdentificationType"].ToString());
                                registroFacturaNota.RegimenAdquiriente = Convert.ToByte(dr["AcquirerRegimen"].ToString());
                                registroFacturaNota.NombresAdquiriente = dr["AcquirerName"].ToString();
                                registroFacturaNota.ApellidosAdquiriente = dr["AcquirerSurName"].ToString();
                                registroFacturaNota.DireccionAdquiriente = dr["AcquirerAddress"].ToString();
                                registroFacturaNota.CodigoPostalAdquiriente = dr["AcquirerPostalCode"].ToString();
                                registroFacturaNota.CorreoElectronicoAdquiriente = dr["AdquirerEmail"].ToString();
                                // Each amount is the row value times TASA, converted by
                                // Convert.ToInt32, which rounds half to even instead of
                                // truncating: 12.5 × 1 gives 12, 13.5 × 1 gives 14, and 100.25 ×
                                // 4000 gives 401000. A product beyond the int range throws
                                // OverflowException.
                                registroFacturaNota.TotalImporteBruto = Convert.ToInt32(Convert.ToDouble(dr["GrossAmount"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()));
                                // Base and VAT are fixed at 0, in step with the zero tax amounts
                                // and zero percent sent in the API note below.
                                registroFacturaNota.TotalBaseImponible = 0;
                                registroFacturaNota.ValorIVA = 0;
                                registroFacturaNota.ValorTotalFacturaNota = Convert.ToInt32(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()));
                                registroFacturaNota.Prefijo = prefix;
                                registroFacturaNota.IdPais = pais;
                                registroFacturaNota.IdFilial = idFilial;
                                // The note points at the original invoice through the row's
                                // CONSECUTIVODIAN, read here before the column is rewritten for
                                // the PDF further down.
                                registroFacturaNota.FacturaReferencia = dr["CONSECUTIVODIAN"].ToString();
                                registroFacturaNota.ConceptoNota = conceptoNotaDebito;
                                registroFacturaNota.IdModulo = idModulo;

                                //detale de la facturación
                                itemRegFacturaNota.IdItem = 1;
                                itemRegFacturaNota.ItemGratis = regFreeItem;
                                itemRegFacturaNota.Cantidad = 1;
                                itemRegFacturaNota.CostoTotalItem = Convert.ToInt32(Convert.ToDouble(dr["GrossAmount"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()));
                                itemRegFacturaNota.ValorUnitarioItem = Convert.ToInt32(Convert.ToDouble(dr["GrossAmount"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()));
                                itemRegFacturaNota.ValorTotalItem = Convert.ToInt32(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()));
                                // The list is rebuilt for every row, so Items holds exactly one
                                // entry and items.Count later sets DebitedQuantity to 1.
                                items.Add(itemRegFacturaNota);
                                registroFacturaNota.Items = items.ToArray();

                                // ElectronicInvoiceClientTypeId also becomes TypeCompanyID of the
                                // customer's legal entity in the API note.
                                registroFacturaNota.TipoEmpresaCliente = Convert.ToByte(dr["ElectronicInvoiceClientTypeId"].ToString());
                                registroFacturaNota.IdEmpresaCliente = dr["ElectronicInvoiceClientId"].ToString();
                                registroFacturaNota.LoginEmpleado = dr["EmploymentLogin"].ToString();

                                // Before each stage mensaje, codError and CodigoProceso describe
                                // it, so if the call below throws, the row's catch logs this text
                                // and stage; a stage that succeeds just leaves them for the next
                                // to overwrite.
                                mensaje = "Error en ResolucionDianPrefijoObtenerConsecutivo";
                                codError = "Error al consumir ws";
                                CodigoProceso = (int)Pasos.WSConsecutivo;
                                // A resumed row whose saved step lies beyond the numbering step
                                // reuses the number already drawn, so a retry takes no second
                                // number from the range; any other row asks the service for a new
                                // one.
                                if (PasoReprosesar > CodigoProceso)
                                {
                                    respObtenerRangosFactElectronica.NUMERO_NOTA = Convert.ToInt64(dsPasosError.Tables[0].Rows[0]["ConsecutivoDIAN"]);
                                    // Cleared because the number comes from the saved attempt, so
                                    // there is no service message to report.
                                    respObtenerRangosFactElectronica.message = string.Empty;
                                }
                                else
                                {
                                    // Asks for a note number for the row's country and branch; on
                                    // this path the type passed is always the debit note one.
                                    if (TipoFacturaNota == EnumNotaFactura.ND.ToString())
                                        respRangosFactElectronica = wsObtenerRangoFacturacionElectronica.ObtenerRangoNotasContables(pais, idFilial, (int)EnumNotaFactura.ND, 1);
                                    else
                                        respRangosFactElectronica = wsObtenerRangoFacturacionElectronica.ObtenerRangoNotasContables(pais, idFilial, (int)EnumNotaFactura.NC, 1);
                                    // Only the first returned entry is used; an empty array makes
                                    // the index throw, and the row's catch logs it with the
                                    // numbering stage message.
                                    respObtenerRangosFactElectronica = respRangosFactElectronica[0];
                                }

                                // Taken before the check so that a failed lookup still logs the
                                // number that came back, 0 included.
                                consecutivoFact = respObtenerRangosFactElectronica.NUMERO_NOTA.ToString();
                                // A positive number means one was granted; 0 or below goes to the
                                // branch that quotes the service's own message.
                                if (respObtenerRangosFactElectronica.NUMERO_NOTA > 0)
                                {
                                    // From here a number has been drawn, and each log entry for
                                    // the row says so, marking the number as used even when the
                                    // row fails later.
                                    consultoConsecutivo = true;
                                    mensaje = "Error Seteando datos";
                                    codError = "Error al setear valores";
                                    CodigoProceso = (int)Pasos.Crear;
                                    generacioncodigosfe.Resoluciones estructuraResolucion = new generacioncodigosfe.Resoluciones();

                                    /*seteamos datos e info para generar facturalo gracias a la repuesta anterior*/
                                    registroFacturaNota.NumeroFacturaNota = respObtenerRangosFactElectronica.NUMERO_NOTA;

                                    // These describe the API stage for any exception thrown before
                                    // its reply is read.
                                    mensaje = "Error en DownloadRequest";
                                    codError = "Error al consumir ws";
                                    CodigoProceso = (int)Pasos.API;

                                    //consumo del servicio de timbrado
                                    if (PasoReprosesar > CodigoProceso)
                                    {
                                        // On a resumed row past the API step, CUFE and QR come
                                        // from the saved attempt instead of a new request.
                                        codigosGenerados.CUFE = dsPasosError.Tables[0].Rows[0]["CUFE"].ToString();
                                        codigosGenerados.QR = dsPasosError.Tables[0].Rows[0]["QR"].ToString();
                                        // Setting 200 sends the saved codes into the success
                                        // branch below, where the QR and PDF are rebuilt and the
                                        // guide is updated.
                                        statusCode = "200";
                                    }
                                    else
                                    {
                                        // Each marker overwrites the last, so an exception while
                                        // the request is built or sent leaves the latest marker as
                                        // the logged message, showing how far the row got.
                                        mensaje = "Error en DownloadRequest 1.";

                                        // The note for the API comes wholly from this row: BillId
                                        // is the original invoice number, DebitNoteId the number
                                        // just drawn, and every amount TotalValue times TASA.
                                        // DebitNoteId goes through Convert.ToInt32, which throws
                                        // OverflowException for a number above int.MaxValue.
                                        mensaje = "Error en DownloadRequest 2.";
                                        /*Asignamos la data recibida segun la guia para generar el QR, CUFE y documento electronico*/
                                        FacturacionElectronica_v2.Model.Bill.DebitNote debit = new FacturacionElectronica_v2.Model.Bill.DebitNote
                                        {
                                            IssueDate = Convert.ToDateTime(dr["DocumentDate"].ToString()),
                                            BillId = dr["consecutivoDIAN"].ToString(),
                                            DebitNoteId = Convert.ToInt32(respObtenerRangosFactElectronica.NUMERO_NOTA),
                                            IssuerId = "1",
                                            CountryId = pais,
                                            Prefix = prefix,
                                            Note = "Test Credit Note",
                                            DocumentCurrencyCode = "COP",
                                            Login = dr["EmploymentLogin"].ToString(),
                                            TypeIdClient = Convert.ToInt32(dr["AcquirerDocumentIdentificationType"].ToString()),
                                            AccountingCustomerParty = new FacturacionElectronica_v2.Model.Bill.AccountingCustomerParty
                                            {
                                                AdditionalAccountID = (int)EnumTipoOrganizacion.PEJURIDICA,
                                                Party = new FacturacionElectronica_v2.Model.Bill.Party
                                                {
                                                    PartyNames = new List<FacturacionElectronica_v2.Model.Bill.PartyName>()
                                                    {
                                                        new FacturacionElectronica_v2.Model.Bill.PartyName()
                                                        {
                                                            // The customer name joins AcquirerName and
                                                            // AcquirerSurName with a space, so an empty surname
                                                            // leaves a trailing space; the same text fills the
                                                            // tax and legal registration names.
                                                            Name = dr["AcquirerName"].ToString() + " " + dr["AcquirerSurName"].ToString()
                                                        }
                                                    },
                                                    PhysicalLocation = new FacturacionElectronica_v2.Model.Bill.PhysicalLocation
                                                    {
                                                        Addresses = new List<FacturacionElectronica_v2.Model.Bill.Address>()
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.Address()
                                                            {
                                                                // City and department codes come from codciu_dane
                                                                // and codDepto_dane, while the city name fills both
                                                                // CityName and CountrySubentity.
                                                                ID = dr["codciu_dane"].ToString(),
                                                                CityName = dr["ciu_dane"].ToString(),
                                                                PostalZone = dr["AcquirerPostalCode"].ToString(),
                                                                CountrySubentity = dr["ciu_dane"].ToString(),
                                                                CountrySubentityCode = dr["codDepto_dane"].ToString(),
                                                                AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.AddressLine
                                                                    {
                                                                        Line = dr["AcquirerAddress"].ToString()
                                                                    }
                                                                },
                                                                Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.Country
                                                                    {
                                                                        // The customer's country is sent as CO whatever
                                                                        // CountryId the row holds.
                                                                        IdentificationCode = "CO",
                                                                        Name ="Colombia"
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    },
                                                    PartyTaxScheme = new FacturacionElectronica_v2.Model.Bill.PartyTaxScheme
                                                    {
                                                        RegistrationName = dr["AcquirerName"].ToString() + " " + dr["AcquirerSurName"].ToString(),
                                                        CompanyID = dr["ClientID"].ToString(),
                                                        TaxLevelCode = ConfigurationManager.AppSettings["TaxLevelCode"],
                                                        RegistrationAddress = null,
                                                        TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.TaxScheme
                                                            { ID = "01", Name = "IVA" }
                                                        }
                                                    },
                                                    PartyLegalEntity = new FacturacionElectronica_v2.Model.Bill.PartyLegalEntity
                                                    {
                                                        RegistrationName = dr["AcquirerName"].ToString() + " " + dr["AcquirerSurName"].ToString(),
                                                        CompanyID = dr["ClientID"].ToString(),
                                                        TypeCompanyID = Convert.ToByte(dr["ElectronicInvoiceClientTypeId"].ToString()),
                                                        CorporateRegistrationScheme = new FacturacionElectronica_v2.Model.Bill.CorporateRegistrationScheme
                                                        {
                                                            ID = "PREFIX",
                                                            Name = "12345"
                                                        }
                                                    },
                                                    Contact = new FacturacionElectronica_v2.Model.Bill.Contact()
                                                    {
                                                        Telephone = "",
                                                        ElectronicMail = dr["AdquirerEmail"].ToString()
                                                    }
                                                }
                                            },
                                            // The supplier is the issuer: the company's name and the
                                            // address of the branch that issued the guide.
                                            AccountingSupplierParty = new FacturacionElectronica_v2.Model.Bill.AccountingSupplierParty
                                            {
                                                Party = new FacturacionElectronica_v2.Model.Bill.Party
                                                {
                                                    PhysicalLocation = new FacturacionElectronica_v2.Model.Bill.PhysicalLocation
                                                    {
                                                        Addresses = new List<FacturacionElectronica_v2.Model.Bill.Address>()
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.Address()
                                                            {
                                                                // The branch address carries no city or department
                                                                // code; the branch city fills both CityName and
                                                                // CountrySubentity.
                                                                CityName = dr["SolutionCenterCity"].ToString(),
                                                                PostalZone = dr["SolutionCenterPostalCode"].ToString(),
                                                                CountrySubentity = dr["SolutionCenterCity"].ToString(),
                                                                AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.AddressLine
                                                                    {
                                                                        Line = dr["SolutionCenterAddress"].ToString()
                                                                    }
                                                                },
                                                                Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>
                                                                {
                                                                    new FacturacionElectronica_v2.Model.Bill.Country
                                                                    {
                                                                        IdentificationCode = "CO",
                                                                        Name ="Colombia"
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    },
                                                    PartyTaxScheme = new FacturacionElectronica_v2.Model.Bill.PartyTaxScheme
                                                    {
                                                        RegistrationName = Empresa(),
                                                        TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.TaxScheme
                                                            { ID = "01", Name = "IVA" }
                                                        }
                                                    }
                                                }
                                            },
                                            PaymentMeans = new FacturacionElectronica_v2.Model.Bill.PaymentMeans
                                            {
                                                ID = 1,
                                                PaymentMeansCode = 10,
                                                PaymentDueDate = DateTime.Now
                                            },
                                            TaxTotals = new List<FacturacionElectronica_v2.Model.Bill.TaxTotal>()
                                            {
                                                new FacturacionElectronica_v2.Model.Bill.TaxTotal()
                                                {
                                                    // Each tax amount and percent in the note is 0,
                                                    // matching the zero VAT set on the header above.
                                                    TaxAmount = 0,
                                                    TaxSubtotal = new List<FacturacionElectronica_v2.Model.Bill.TaxSubtotal>()
                                                    {
                                                        new FacturacionElectronica_v2.Model.Bill.TaxSubtotal
                                                        {
                                                            // Amounts in the API note become decimals with no
                                                            // rounding, unlike the int fields of the header:
                                                            // with TotalValue 12.5 and TASA 1 the note sends
                                                            // 12.5 while ValorTotalFacturaNota holds 12.
                                                            TaxableAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                            TaxAmount = 0,
                                                            TaxCategory = new FacturacionElectronica_v2.Model.Bill.TaxCategory
                                                            {
                                                                Percent = 0,
                                                                TaxScheme = new FacturacionElectronica_v2.Model.Bill.TaxScheme
                                                                {
                                                                    ID ="01",
                                                                    Name = "IVA"
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            },
                                            LegalMonetaryTotal = new FacturacionElectronica_v2.Model.Bill.LegalMonetaryTotal()
                                            {
                                                LineExtensionAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                TaxExclusiveAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                TaxInclusiveAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                AllowanceTotalAmount = 0,
                                                ChargeTotalAmount = 0,
                                                PayableAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString()))
                                            },
                                            DebitNoteLines = new List<FacturacionElectronica_v2.Model.Bill.DebitNoteLine>()
                                            {
                                                new FacturacionElectronica_v2.Model.Bill.DebitNoteLine
                                                {
                                                    // items.Count is 1, since the list built above holds
                                                    // a single item.
                                                    DebitedQuantity = items.Count,
                                                    LineExtensionAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                    PricingReference = null,
                                                    TaxTotal = new FacturacionElectronica_v2.Model.Bill.TaxTotal
                                                    {
                                                        TaxAmount = 0,
                                                        TaxSubtotal = new List<FacturacionElectronica_v2.Model.Bill.TaxSubtotal>()
                                                        {
                                                            new FacturacionElectronica_v2.Model.Bill.TaxSubtotal
                                                            {
                                                                TaxableAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                                TaxAmount = 0,
                                                                TaxCategory = new FacturacionElectronica_v2.Model.Bill.TaxCategory
                                                                {
                                                                    Percent = 0,
                                                                    TaxScheme = new FacturacionElectronica_v2.Model.Bill.TaxScheme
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
                                                        Description = dr["DESCON"].ToString(),
                                                        SellersItemIdentification = new FacturacionElectronica_v2.Model.Bill.SellersItemIdentification
                                                        {
                                                            ID = "1"
                                                        },
                                                        StandardItemIdentification = new FacturacionElectronica_v2.Model.Bill.StandardItemIdentification
                                                        {
                                                            ID = "1"
                                                        }
                                                    },
                                                    Price = new FacturacionElectronica_v2.Model.Bill.Price
                                                    {
                                                        PriceAmount = Convert.ToDecimal(Convert.ToDouble(dr["TotalValue"].ToString()) * Convert.ToDouble(dr["TASA"].ToString())),
                                                        BaseQuantity = 1
                                                    }
                                                }
                                            }
                                        };

                                        mensaje = "Error en DownloadRequest 3.";
                                        // Base URL and method are joined as plain strings, so one
                                        // of the two settings must carry the separating slash; a
                                        // missing urlAPI key leaves only the method name, and new
                                        // Uri then throws for a relative address.
                                        string URL = System.Configuration.ConfigurationManager.AppSettings["urlAPI"];
                                        string opeMethod = System.Configuration.ConfigurationManager.AppSettings["metodoAPIDebit"];
                                        URL = URL + opeMethod;
                                        // A new HttpClient is made for each row and disposed in
                                        // the finally below; the full URL is both the BaseAddress
                                        // and the absolute address given to PostAsync, so the post
                                        // goes to that URL.
                                        HttpClient _httpClient = new HttpClient { BaseAddress = new Uri(URL) };
                                        _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                        // The User header repeats the userService setting; a
                                        // missing key makes ToString throw inside the row's try,
                                        // which logs it.
                                        _httpClient.DefaultRequestHeaders.Add("User", System.Configuration.ConfigurationManager.AppSettings["userService"].ToString());
                                        _httpClient.DefaultRequestHeaders.Add("AuthorizedToken", validacionToken.Token);
                                        // The JSON text is kept so it can be written into
                                        // requestAPI for the row's log entry.
                                        string jsonCrear = JsonConvert.SerializeObject(debit);

                                        try
                                        {
                                            mensaje = "Error en DownloadRequest 4.";
                                            // The post is waited on synchronously; a failed
                                            // request surfaces from Wait as an AggregateException,
                                            // while an HTTP error status does not throw and its
                                            // body is still read and parsed below.
                                            var response = _httpClient.PostAsync(URL, new StringContent(jsonCrear, Encoding.UTF8, "application/json"));
                                            response.Wait();
                                            // Result blocks until the whole body has been read as
                                            // text.
                                            var jsonRespuesta = response.Result.Content.ReadAsStringAsync();
                                            // The log text holds the URL, the request JSON and the
                                            // raw response; the token is written as asterisks and
                                            // the user as a fixed label, not the configured value.
                                            requestAPI = URL + "--User: fe -- AuthorizedToken:***-- Request: " + jsonCrear + "-- Response:" + jsonRespuesta.Result.ToString();
                                            // A body that is not JSON for ServiceResponse makes
                                            // deserialization throw; a body that is the literal
                                            // null gives a null objectResult, and the next line
                                            // then throws NullReferenceException. Either way the
                                            // catch below sets the last marker and passes the
                                            // exception on.
                                            var objectResult = JsonConvert.DeserializeObject<FacturacionElectronica_v2.Model.Bill.ServiceResponse>(jsonRespuesta.Result.ToString());
                                            codigosGenerados.CUFE = objectResult.CUFE;
                                            codigosGenerados.QR = objectResult.QR;
                                            // CodeMessage becomes the text that is parsed as a
                                            // short below to choose the outcome.
                                            statusCode = Convert.ToString(objectResult.CodeMessage);
                                            // The API's message replaces the marker and later
                                            // serves as a format string: "Rejected {0}" with note
                                            // number 57 becomes "Rejected 57", while a stray brace
                                            // makes string.Format throw and sends the row to the
                                            // uncontrolled-error log.
                                            mensaje = objectResult.Message;
                                        }
                                        catch (Exception ex)
                                        {
                                            // The marker is set before rethrowing so the row's
                                            // catch logs it beside the exception message.
                                            mensaje = "Error en DownloadRequest 5. Exception";
                                            throw ex;
                                        }
                                        finally
                                        {
                                            // Disposed whether or not the post succeeded, so no
                                            // client outlives its row.
                                            _httpClient.Dispose();
                                        }
                                    }

                                    #region Obtener resultado consumo de servicio
                                    // The expired-date code is tested before the general check
                                    // below, so it is logged with its own label and with
                                    // InconsistenciaAlCrear set; Convert.ToInt16 throws
                                    // FormatException if statusCode is not numeric.
                                    if (Convert.ToInt16(statusCode) == (int)StatusCodeResponses.FacturaEnviadaConFechaVencida)// si es igual a 400 se devuelve la factura generada, pero con fecha actual es igual a fecha vencida
                                    {
                                        //guia pendiente por ersolver fecha
                                        InconsistenciaAlConsultar = true;
                                        mensaje = string.Format(mensaje, respObtenerRangosFactElectronica.NUMERO_NOTA, codigosGenerados.Mensaje);
                                        codError = "Fecha vencida COD.400:";
                                        // This flag is the last argument of GrabarInconsistencia,
                                        // setting the expired-date reply apart from other failures
                                        // in the log.
                                        InconsistenciaAlCrear = true;
                                    }
                                    else if (Convert.ToInt16(statusCode) >= 300)// si es mayor a 300 se muestra error
                                    {
                                        // Any other code of 300 or more is a rejection; the drawn
                                        // note number is reported with the message.
                                        InconsistenciaAlConsultar = true;
                                        mensaje = string.Format(mensaje, respObtenerRangosFactElectronica.NUMERO_NOTA, codigosGenerados.Mensaje);
                                        codError = "Inconsistencia respuesta ws API";
                                    }
                                    else//si no hubo ningun error o de fecha se obtiene el cufe y QR para actualizar
                                    {
                                        // Codes below 300 count as success, yet the returned codes
                                        // are still checked for blanks below.
                                        CUFE = codigosGenerados.CUFE;
                                        QR = codigosGenerados.QR;
                                        // Blank codes are logged even though the number was drawn,
                                        // and the guide is left without a stored CUFE or QR.
                                        if (string.IsNullOrWhiteSpace(QR) || string.IsNullOrWhiteSpace(CUFE))
                                        {
                                            InconsistenciaAlConsultar = true;
                                            mensaje = string.Format("Inconsistencia en servicio DownloadRequest, el servicio genero el QR y CUFE vacios, pero se generó el consecutivo de factura No. {0}, mensaje devuelto: {1}", respObtenerRangosFactElectronica.NUMERO_NOTA, codigosGenerados.Mensaje);
                                            codError = "Inconsistencia respuesta ws";
                                        }
                                        else
                                        {
                                            /*----------------------------------------- Grabar documento y pdf ------------------------------*/
                                            DataSet dsFactura = new DataSet();
                                            Tuple<bool, string> respUpdate;
                                            // Allows up to four update attempts: each failure
                                            // lowers intento, while a success sets it to 0 so the
                                            // decrement ends the loop at once; four failures in a
                                            // row take it 4, 3, 2, 1, 0 and stop.
                                            int intento = 4;
                                            CodigoProceso = (int)Pasos.QR;

                                            // The QR arrives as Base64 text, is decoded as UTF-8,
                                            // and that text is drawn as the image. Invalid Base64
                                            // throws FormatException, logged by the row's catch
                                            // with whichever mensaje was set last.
                                            byte[] data = Convert.FromBase64String(codigosGenerados.QR);
                                            string decodedString = Encoding.UTF8.GetString(data);
                                            // GenerarQR returns a success flag, an error text and
                                            // the bitmap; the image is used only on success.
                                            Tuple<bool, string, Bitmap> respObtenerQrBitmap = GenerarQR(decodedString);
                                            if (respObtenerQrBitmap.Item1)
                                            {
                                                // The bitmap bytes and the CUFE are written into the
                                                // row itself, so the PDF built from this row shows
                                                // them.
                                                byte[] qrCode = ImageToByteArray(respObtenerQrBitmap.Item3);
                                                dr["QRCODE"] = qrCode;
                                                dr["CUFE"] = CUFE;
                                                dr["QRCODE"] = qrCode;
                                                // The number is extended for the PDF: an original
                                                // FE100 with note 57 becomes "FE100 ND No.:57". This
                                                // rewrites dr inside ds itself.
                                                dr["CONSECUTIVODIAN"] = dr["CONSECUTIVODIAN"] + " " + TipoFacturaNota + " No.:" + respObtenerRangosFactElectronica.NUMERO_NOTA;

                                                mensaje = "Error en CrearPDF, se genero QR y CUFE pero o se pudo genera rel PDF";
                                                codError = "Error al crear PDF";
                                                CodigoProceso = (int)Pasos.Pdf;

                                                // Clone copies the schema of every table without
                                                // rows, so the PDF set holds only this row;
                                                // ImportRow places it in the first table, matching
                                                // columns by name, whichever table it came from.
                                                dsFactura = ds.Clone();
                                                dsFactura.Clear();
                                                dsFactura.Tables[0].ImportRow(dr);
                                                // CrearPDF gets the single-row table; on success its
                                                // second item is handed to the database update.
                                                Tuple<bool, string> respPDF = CrearPDF(dsFactura.Tables[0], TipoFacturaNota);
                                                if (respPDF.Item1)
                                                {
                                                    CodigoProceso = (int)Pasos.ActualizarPdf;

                                                    mensaje = "Error al setear datos para ActualizarFacturaElectronicaRegistradaPdf";
                                                    codError = "Error al consumir ws";
                                                    // Only a false result is retried; an exception from
                                                    // the update leaves the loop and goes to the row's
                                                    // catch.
                                                    do
                                                    {
                                                        mensaje = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD";
                                                        codError = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                                        CodigoProceso = (int)Pasos.Update;
                                                        // Saves the note number, prefix, codes, QR bytes and
                                                        // PDF result against the guide's office and guide
                                                        // codes; both dates are the current time.
                                                        respUpdate = UPDATEGUIAPENDIENTEFACTURAELECTRONICA("0", 0, respObtenerRangosFactElectronica.NUMERO_NOTA, 0, prefix, DateTime.Now, DateTime.Now, codigosGenerados.CUFE, codigosGenerados.QR, qrCode, CodigoOficina, CodigoGuiaElectronica, TipoFacturaNota, respPDF.Item2);
                                                        if (respUpdate.Item1) { intento = 0; }
                                                        intento--;
                                                    } while (intento > 0);

                                                    // respUpdate holds the last attempt's result, so
                                                    // this runs only after all four tries failed.
                                                    if (!respUpdate.Item1)
                                                    {
                                                        InconsistenciaAlConsultar = true;
                                                        mensaje = string.Format("Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {0}", respUpdate.Item2);
                                                        codError = "Factura Generada, pero no guardada en la BD";
                                                    }
                                                }
                                                else
                                                {
                                                    // The note exists at the API with its codes, but no
                                                    // PDF was made and the guide was not updated.
                                                    InconsistenciaAlConsultar = true;
                                                    mensaje = string.Format("Revice la guia se presentó un error al crear el PDF -- {0}", respPDF.Item2);
                                                    codError = "Factura Generada, pero no se transmitio el PDF";
                                                }
                                            }
                                            else
                                            {
                                                // A bitmap failure stops before the PDF and the
                                                // update, so the guide keeps no stored codes.
                                                InconsistenciaAlConsultar = true;
                                                mensaje = string.Format("Revice la guia se presentó un error al crear el bitmap del QR -- {0}", respObtenerQrBitmap.Item2);
                                                codError = "Factura Generada, pero no se genero el bitmap del QR";
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // Reached when the number is 0 or below; the service's
                                    // message, empty on a resumed row, is quoted in the log.
                                    InconsistenciaAlConsultar = true;
                                    mensaje = string.Format("Se presentó una inconsistencia al obtener el consecutivo, el servicio retorno el mensaje ''{0}'' ", respObtenerRangosFactElectronica.message);
                                    codError = "Inconsistencia en servicio ResolucionDianPrefijoObtenerConsecutivo";
                                }
                            }

                            // Controlled failures are logged here once per row with the stage, the
                            // message and the API request and response text; a row that ends with
                            // no flag set writes nothing.
                            if (InconsistenciaAlConsultar)
                            {
                                GrabarInconsistencia(version, mensaje + "--" + requestAPI,
                                    codError, consultoConsecutivo, CodigoOficina, CodigoGuiaElectronica, CodigoProceso, "", consecutivoFact, prefix, CUFE, QR, TipoFacturaNota, InconsistenciaAlCrear);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from any stage land here; mensaje still holds the marker
                            // set just before the failing stage, showing where the row broke off,
                            // and the loop goes on to the next row.
                            GrabarInconsistencia(version, mensaje + " --- Error no controlado 1.: " + ex.Message + "--" + requestAPI,
                                    "Error", consultoConsecutivo, CodigoOficina, CodigoGuiaElectronica, CodigoProceso, "", consecutivoFact, prefix, CUFE, QR, TipoFacturaNota, InconsistenciaAlCrear);
                        }
                    }
                    // The time limit is checked only once a whole table is done, so a single table
                    // runs to its end however long it takes.
                    countRegProc++;
                    if (DateTime.Compare(DateTime.Now, fechaLimite) > 0)
                    {
                        // The info entry sets the count of finished tables against the row count
                        // of the first table and names the last guide read.
                        GrabarInconsistencia(version, "Tiempo robot superado: se procesaron " + countRegProc + " de un total de " + ds.Tables[0].Rows.Count.ToString() + ", última guia procesada " + CodigoGuiaElectronica, "Info", false, "", "", 0, "", "", "", "", "", TipoFacturaNota, InconsistenciaAlCrear);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside a row, such as the time or concept settings or the
                // pending-guide query, and adds the inner exception's message; any tables not yet
                // reached are left unprocessed.
                GrabarInconsistencia(version, mensaje + " --- Error no controlado 2.: " + ex.Message + " -- " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty),
                                    "Error", consultoConsecutivo, CodigoOficina, CodigoGuiaElectronica, CodigoProceso, "", consecutivoFact, prefix, CUFE, QR, TipoFacturaNota, InconsistenciaAlCrear);
            }
            finally
            {
                /*nuevas conexiones web*/
                CerrarCliente(wsObtenerRangoFacturacionElectronica);
                // The finally block runs after success, a time-limit break or an outer failure, so
                // both clients are closed whenever the try block was entered.
                CerrarCliente(wsObtenerRepresentaciongrafica);

                /*destruimos las conexiones*/
                codigosGenerados = null;
                registroFacturaNota = null;
                wsObtenerRangoFacturacionElectronica = null;
                wsObtenerRepresentaciongrafica = null;
                // With cerrar set, the form closes at the end of every pass that entered the try
                // block, even after a failure.
                if (cerrar)
                    this.Close();
            }
        }
    }
}
