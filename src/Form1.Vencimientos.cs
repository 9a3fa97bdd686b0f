/*
 * Builds and sends an HTML email telling a driver or vehicle owner how many days remain before a
 * document expires: operation card (TOP), SOAT, TECNOMECANICA, PREVENTIVA, RCC, FUEC child
 * contract, or driving licence. PlantillaVencimientoLicencia first gets the company name from
 * Empresa. It then picks one branch by the strTipoTercero code, loads the person's data through
 * GetListaTerceroPropietarioVencimiento or getListaConductor, and reads email, name, plate,
 * document number and expiry date from the first row. It assembles the HTML body using image
 * paths, a site link and an optional CC list from app settings, and passes it to SendMail.
 * SendMail returns success as a bool and leaves any failure text in the form's mensaje field,
 * which the caller shows in lblMensaje. Every database call runs a stored procedure on the
 * connection from BDAcceso.GetConnectionPVentas.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using BRIDEVEL.Componentes.BD;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.Configuration;


namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// PlantillaVencimientoLicencia
        /// </summary>
        /// <param name="pstrEmail"></param>
        public void PlantillaVencimientoLicencia(String pstrEmail, String strAsunto, Int32 intIdTercero, String strTipoTercero, String strIdVehiculo)
        {

            // With an id of zero or less, nothing is queried, built or sent, and lblMensaje and
            // cont stay as they were.
            if (intIdTercero > 0)
            {
                // Empresa rethrows database errors, so a failed company lookup ends this method
                // before any branch runs or any email goes out.
                String strEmpresa = Empresa();

                // These stay empty when no branch matches or the lookup returns no row; the email
                // is still built and sent, with a blank greeting name and no expiry sentence.
                String strTercero = string.Empty;
                String strMsgCorreo = string.Empty;
                String strLicencia = string.Empty;
                String strTarjetaOperacion = string.Empty;
                String strContrato = string.Empty;

                String strMensaje = string.Empty;
                String strPlacaTercero = string.Empty;
                Int32 intDias = 0;
                // Stays null unless a branch reads an expiry date; in that case
                // Convert.ToDateTime(null) further down yields DateTime.MinValue, and that date is
                // printed as the expiry.
                DateTime? DateFecha = null;

                // At most one branch runs, because each one compares strTipoTercero to a different
                // literal. All branches except the licence one need strIdVehiculo. A non-numeric
                // id makes Convert.ToInt32 throw a FormatException, and nothing in this method
                // catches it.
                if (strTipoTercero == "VENCIMIENTOPROPIETARIOTOP" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    // Looks up the owner by both the tercero id and the vehicle id; that method
                    // wraps any database error in a new Exception, which propagates from here.
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            // A database null arrives as DBNull, whose ToString is empty, so the
                            // emptiness test is what skips missing values. When the row has no
                            // email, the address passed in by the caller is kept.
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                // The stored email replaces the pstrEmail argument, so the row's
                                // address takes precedence over the caller's.
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }
                            // For the operation card, the expiry date is read only when a card
                            // number is present. Without one, strMsgCorreo stays empty, DateFecha
                            // stays null, and the plate and card rows are left out of the body.
                            if (dtslstTercero.Tables[0].Rows[0]["TARJETAOPERACION"] != null && dtslstTercero.Tables[0].Rows[0]["TARJETAOPERACION"].ToString() != string.Empty)
                            {
                                strTarjetaOperacion = dtslstTercero.Tables[0].Rows[0]["TARJETAOPERACION"].ToString();
                                if (dtslstTercero.Tables[0].Rows[0]["FECHAVENCTARJETAOPERACION"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAVENCTARJETAOPERACION"].ToString() != string.Empty)
                                {
                                    DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAVENCTARJETAOPERACION"].ToString());
                                    // Re-parsing today's short date string strips the time of day,
                                    // so the difference is measured from midnight. For example, a
                                    // stored expiry at midnight five days ahead gives TotalDays
                                    // 5.0 and the text "vence en 5 dias. ".
                                    TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                    // Convert.ToInt32 rounds to the nearest integer, with halves
                                    // going to the even neighbour. A stored expiry at noon two
                                    // days ahead gives 2.5, which becomes 2; at noon three days
                                    // ahead it gives 3.5, which becomes 4.
                                    intDias = Convert.ToInt32(ts.TotalDays);

                                    // 0 gives "hoy" and 1 gives "mañana". Every other value,
                                    // including negative counts for dates already past, goes to
                                    // default; three days overdue reads "vence en -3 dias. ".
                                    switch (intDias)
                                    {
                                        case 0:
                                            // Accented letters are written as HTML entities
                                            // because the text is inserted into the HTML body sent
                                            // with IsBodyHtml true.
                                            strMsgCorreo = "La tarjeta de operaci&oacute;n vence hoy";
                                            break;
                                        case 1:
                                            strMsgCorreo = "La tarjeta de operaci&oacute;n vence mañana";
                                            break;
                                        default:
                                            strMsgCorreo = "La tarjeta de operaci&oacute;n vence en " + intDias.ToString() + " dias. ";
                                            break;
                                    }
                                }
                            }  
                        }

                    }
                }

                // The SOAT branch reads the same owner lookup as the operation card branch, but it
                // reads the expiry date whether or not any document number is present.
                if (strTipoTercero == "VENCIMIENTOPROPIETARIOSOAT" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }

                            // If NOMBRE is missing or only whitespace, COMPANIA is used as the
                            // greeting name. This fallback exists in the SOAT, TECNICOMECANICA,
                            // PREVENTIVA and RCC branches only.
                            if (strTercero.Trim() == string.Empty)
                            {
                                if (dtslstTercero.Tables[0].Rows[0]["COMPANIA"] != null && dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString() != string.Empty)
                                {
                                    strTercero = dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString();
                                }
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }
                            // FECHAVENCIMIENTOSOAT is the only date checked here; if it is empty,
                            // the email still goes out with no expiry sentence and
                            // DateTime.MinValue as its date.
                            if (dtslstTercero.Tables[0].Rows[0]["FECHAVENCIMIENTOSOAT"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAVENCIMIENTOSOAT"].ToString() != string.Empty)
                            {
                                DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAVENCIMIENTOSOAT"].ToString());
                                TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                intDias = Convert.ToInt32(ts.TotalDays);

                                switch (intDias)
                                {
                                    case 0:
                                        strMsgCorreo = "El SOAT vence hoy";
                                        break;
                                    case 1:
                                        strMsgCorreo = "El SOAT vence mañana";
                                        break;
                                    default:
                                        strMsgCorreo = "El SOAT vence en " + intDias.ToString() + " dias. ";
                                        break;
                                }
                            }

                        }

                    }

                }

                // The licence branch needs no vehicle. It passes intIdTercero as the driver id to
                // getListaConductor, with 0 for the document so that filter is left off.
                if (strTipoTercero == "VENCIMIENTOLICENCIACONDUCTOR")
                {
                    // The null name argument does not equal String.Empty, so getListaConductor
                    // also adds a NOMBRE parameter carrying null.
                    DataSet dtslstTercero = getListaConductor(intIdTercero, 0, null);
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["LICENCIA"] != null && dtslstTercero.Tables[0].Rows[0]["LICENCIA"].ToString() != string.Empty)
                            {
                                strLicencia = dtslstTercero.Tables[0].Rows[0]["LICENCIA"].ToString();
                            }
                            // VIGENCIALICENCIA holds the licence expiry; the licence number itself
                            // appears in the body only when LICENCIA is non-empty.
                            if (dtslstTercero.Tables[0].Rows[0]["VIGENCIALICENCIA"] != null && dtslstTercero.Tables[0].Rows[0]["VIGENCIALICENCIA"].ToString() != string.Empty)
                            {
                                DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["VIGENCIALICENCIA"].ToString());
                                TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                intDias = Convert.ToInt32(ts.TotalDays);

                                switch (intDias)
                                {
                                    case 0:
                                        strMsgCorreo = "Su licencia de conducci&oacute;n vence hoy";
                                        break;
                                    case 1:
                                        strMsgCorreo = "Su licencia de conducci&oacute;n vence mañana";
                                        break;
                                    default:
                                        strMsgCorreo = "Su licencia de conducci&oacute;n vence en " + intDias.ToString() + " dias. ";
                                        break;
                                }
                            }

                        }

                    }

                }
                // Here the type code and the date column share the name FECHAVENCTECNICOMECANICA,
                // while the message text spells it TECNOMECANICA.
                if (strTipoTercero == "FECHAVENCTECNICOMECANICA" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }

                            if (strTercero.Trim() == string.Empty)
                            {
                                if (dtslstTercero.Tables[0].Rows[0]["COMPANIA"] != null && dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString() != string.Empty)
                                {
                                    strTercero = dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString();
                                }
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["FECHAVENCTECNICOMECANICA"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAVENCTECNICOMECANICA"].ToString() != string.Empty)
                            {
                                DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAVENCTECNICOMECANICA"].ToString());
                                TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                intDias = Convert.ToInt32(ts.TotalDays);

                                switch (intDias)
                                {
                                    case 0:
                                        strMsgCorreo = "LA REVISION TECNOMECANICA vence hoy";
                                        break;
                                    case 1:
                                        strMsgCorreo = "LA REVISION TECNOMECANICA vence mañana";
                                        break;
                                    default:
                                        strMsgCorreo = "LA REVISION TECNOMECANICA vence en " + intDias.ToString() + " dias. ";
                                        break;
                                }
                            }

                        }

                    }

                }

                // The PREVENTIVA branch follows the same pattern, with the date taken from
                // FECHAVENPREVENTIVA.
                if (strTipoTercero == "FECHAVENPREVENTIVA" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }

                            if (strTercero.Trim() == string.Empty)
                            {
                                if (dtslstTercero.Tables[0].Rows[0]["COMPANIA"] != null && dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString() != string.Empty)
                                {
                                    strTercero = dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString();
                                }
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["FECHAVENPREVENTIVA"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAVENPREVENTIVA"].ToString() != string.Empty)
                            {
                                DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAVENPREVENTIVA"].ToString());
                                TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                intDias = Convert.ToInt32(ts.TotalDays);

                                switch (intDias)
                                {
                                    case 0:
                                        strMsgCorreo = "LA REVISION PREVENTIVA vence hoy";
                                        break;
                                    case 1:
                                        strMsgCorreo = "LA REVISION PREVENTIVA vence mañana";
                                        break;
                                    default:
                                        strMsgCorreo = "LA REVISION PREVENTIVA vence en " + intDias.ToString() + " dias. ";
                                        break;
                                }
                            }

                        }

                    }

                }

                // The RCC branch follows the same pattern, with the date taken from FECHAVENRCC.
                if (strTipoTercero == "FECHAVENRCC" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }

                            if (strTercero.Trim() == string.Empty)
                            {
                                if (dtslstTercero.Tables[0].Rows[0]["COMPANIA"] != null && dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString() != string.Empty)
                                {
                                    strTercero = dtslstTercero.Tables[0].Rows[0]["COMPANIA"].ToString();
                                }
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }

                            if (dtslstTercero.Tables[0].Rows[0]["FECHAVENRCC"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAVENRCC"].ToString() != string.Empty)
                            {
                                DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAVENRCC"].ToString());
                                TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                intDias = Convert.ToInt32(ts.TotalDays);

                                switch (intDias)
                                {
                                    case 0:
                                        strMsgCorreo = "EL RCC vence hoy";
                                        break;
                                    case 1:
                                        strMsgCorreo = "EL RCC vence mañana";
                                        break;
                                    default:
                                        strMsgCorreo = "EL RCC vence en " + intDias.ToString() + " dias. ";
                                        break;
                                }
                            }

                        }

                    }

                }

                // The FUEC branch has no COMPANIA fallback, and it reads FECHAFINAL only when
                // NUMEROCONTRATO is present. It shares the expiry lookup with the vehicle-based
                // branches.
                if (strTipoTercero == "VENCIMIENTOFUEC" && !string.IsNullOrEmpty(strIdVehiculo))
                {
                    DataSet dtslstTercero = GetListaTerceroPropietarioVencimiento(intIdTercero, Convert.ToInt32(strIdVehiculo));
                    if (dtslstTercero != null)
                    {
                        if (dtslstTercero.Tables[0].Rows.Count > 0)
                        {
                            if (dtslstTercero.Tables[0].Rows[0]["EMAIL"] != null && dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString() != string.Empty)
                            {
                                pstrEmail = dtslstTercero.Tables[0].Rows[0]["EMAIL"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NOMBRE"] != null && dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString() != string.Empty)
                            {
                                strTercero = dtslstTercero.Tables[0].Rows[0]["NOMBRE"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["PLACA"] != null && dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString() != string.Empty)
                            {
                                strPlacaTercero = dtslstTercero.Tables[0].Rows[0]["PLACA"].ToString();
                            }
                            if (dtslstTercero.Tables[0].Rows[0]["NUMEROCONTRATO"] != null && dtslstTercero.Tables[0].Rows[0]["NUMEROCONTRATO"].ToString() != string.Empty)
                            {
                                strContrato = dtslstTercero.Tables[0].Rows[0]["NUMEROCONTRATO"].ToString();
                                // FECHAFINAL is the end date of the child contract; its day count
                                // drives the FUEC message.
                                if (dtslstTercero.Tables[0].Rows[0]["FECHAFINAL"] != null && dtslstTercero.Tables[0].Rows[0]["FECHAFINAL"].ToString() != string.Empty)
                                {
                                    DateFecha = Convert.ToDateTime(dtslstTercero.Tables[0].Rows[0]["FECHAFINAL"].ToString());
                                    TimeSpan ts = Convert.ToDateTime(DateFecha) - Convert.ToDateTime(DateTime.Now.ToShortDateString());
                                    intDias = Convert.ToInt32(ts.TotalDays);

                                    switch (intDias)
                                    {
                                        case 0:
                                            strMsgCorreo = "El contrato hijo del FUEC vence hoy";
                                            break;
                                        case 1:
                                            strMsgCorreo = "El contrato hijo del FUEC vence mañana";
                                            break;
                                        default:
                                            strMsgCorreo = "El contrato hijo del FUEC vence en " + intDias.ToString() + " dias. ";
                                            break;
                                    }
                                }
                            }

                        }

                    }

                }

                // A missing key returns null, which concatenates as an empty string. Image sources
                // are built as path plus file name, so PathImagenes must end with a separator for
                // the logo and footer line to resolve.
                String strUrlSite = ConfigurationManager.AppSettings["UrlSite"];
                String strPathImagen = ConfigurationManager.AppSettings["PathImagenes"];
                   
                // This opening part holds the logo, the greeting with strTercero, the day-count
                // sentence and the start of the detail table. The table, its tbody and the two
                // divs are left open here and closed when the expiry row is appended.
                strMensaje = "<!DOCTYPE html PUBLIC '-//W3C//DTD HTML 4.01 Transitional//EN'>" +
                    "<html>" +
                    "<head>" +
                    "<title>Alerta Vencimiento</title>" +
                    "</head>" +
                    "<body>" +
                    "<center>" +
                    "<table style='width: 750px; text-align: left; margin-left: auto; margin-right: auto;'cellpadding='0' cellspacing='0'>" +
                    "<tbody>" +
                    "<tr style='line-height: 0px;'>" +
                    "<td style='line-height: 0px;'></td>" +
                    "</tr>" +
                    "<tr>" +
                    "<td style='height: 10px; text-align: center;'>" +
                    "<img src='" + strPathImagen + "logo_internas.png' alt='paquete' style='border: 0px solid;width: 750px; height: 100px;'>" +
                    "</td>" +
                    "</tr>" +
                    "<tr bgcolor='#f3f3f3'>" +
                    "<td style='padding: 10px;'>" +
                    "<span style='margin: 0px 0px 18px; text-align: left; line-height: 32px; font-family: Arial,Helvetica;color: rgb(0, 0, 95); font-size: 25px; font-weight: normal;'>Se&ntilde;or(a)." +
                    strTercero + "." +
                    "</span>." +
                    "<br/>" +
                    "<span>" +
                    strMsgCorreo +
                    ".</span>." +
                    "<div style='margin: 0px 0px 8px; text-align: left; line-height: 18px; font-family: Verdana,Arial;color: rgb(0, 0, 95); font-size: 12px;'>" +
                    "<div style='font-size: 14px;'>" +
                    "<br />" +
                    "<table style='margin: 0px 0px 8px; font-size: 11px; font-family: Verdana,Arial; color: rgb(0, 0, 95);text-align: left; line-height: 16px;' border='0' cellpadding='0' cellspacing='0'" +
                    "width='75%'>" +
                    "<tbody>";

                // Each type adds its own detail rows. Only the branch matching strTipoTercero
                // appends anything, so an unknown type gets just the expiry row.
                if (strTipoTercero == "VENCIMIENTOLICENCIACONDUCTOR")
                {
                    if (!string.IsNullOrEmpty(strLicencia))
                    {
                        strMensaje = strMensaje + "<tr><td><strong>Número de licencia:</strong></td><td>" + strLicencia + "</td></tr>";
                    } 
                }

                // The plate and card rows are added together, and only when a card number was
                // found, which matches the condition under which the date was read.
                if (strTipoTercero == "VENCIMIENTOPROPIETARIOTOP")
                {
                    if (!string.IsNullOrEmpty(strTarjetaOperacion))
                    {
                        strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                        strMensaje = strMensaje + "<tr><td><strong>Número de tarjeta de operaci&oacute;n:</strong></td><td>" + strTarjetaOperacion + "</td></tr>";
                    }
                }

                // For SOAT, TECNICOMECANICA, PREVENTIVA and RCC, the plate row is always added,
                // even when PLACA was empty and the cell is blank.
                if (strTipoTercero == "VENCIMIENTOPROPIETARIOSOAT")
                {
                    
                        strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                }

                if (strTipoTercero == "FECHAVENCTECNICOMECANICA")
                {

                    strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                }
                if (strTipoTercero == "FECHAVENPREVENTIVA")
                {

                    strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                }
                if (strTipoTercero == "FECHAVENRCC")
                {

                    strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                }
                // As with the operation card, the FUEC detail rows appear only when a contract
                // number was found.
                if (strTipoTercero == "VENCIMIENTOFUEC")
                {

                    if (!string.IsNullOrEmpty(strContrato ))
                    {
                        strMensaje = strMensaje + "<tr><td><strong>Placa:</strong></td><td>" + strPlacaTercero + "</td></tr>";
                        strMensaje = strMensaje + "<tr><td><strong>Número de contrato hijo FUEC:</strong></td><td>" + strContrato + "</td></tr>";
                    }
                }
                // The expiry row is always added, using the current culture's short date format.
                // This concatenation also closes the inner table and divs and adds the company
                // name, the site link and the footer image.
                strMensaje = strMensaje + "<tr><td><strong>Fecha de vencimiento</strong><strong>:</strong></td>" +
               "<td>" + Convert.ToDateTime(DateFecha).ToShortDateString() + "</td>" +
                    "</tr>" +
                    "</tbody>" +
                    "</table>" +
                    "</div></div>" +
                    "</td>" +
                    "</tr>" +
                    "<tr>" +
                    "<td><strong>" + strEmpresa + "</strong></td>" +
                    "</tr>" +
                    "</tbody>" +
                    "</table>" +
                    "<table>" +
                    "<tbody>" +
                    "<tr>" +
                    "<td>" +
                    "<div>" +
                    "<div><p style='margin: 0px 0px 8px; font-size: 11px; font-family: Verdana,Arial; color: rgb(0, 0, 95);line-height: 18px; text-align: center;'><big><span style='font-weight: " +
                        "bold;'></span><a href='" + strUrlSite + "'" + "target='_blank'><span style='font-weight: bold;'>" + strEmpresa + "</span></a></big></p>" +
                    "</div>" +
                    "<p style='text-align: center;'>E-mail autom&aacute;tico.</p>" +
                    "</div>" +
                    "</td>" +
                    "</tr>" +
                    "<tr>" +
                    "<td>" +
                    "<img src='" + strPathImagen + "lineainfereiorsuite.png' alt='paquete' style='border: 0px solid; width: 750px;height: 2px;'>" +
                    "</td>" +
                    "</tr>" +
                    "</tbody>" +
                    "</table>" +
                    "</center>" +
                    "</body> " +
                    "</html>";

                // An empty string makes SendMail skip the CC step entirely.
                String strCCCorreo = string.Empty;

                // The setting can hold several addresses separated by commas, which SendMail
                // splits into separate CC entries.
                if (ConfigurationManager.AppSettings["EmailNovedadesAdministrativas"] != null)
                {
                    strCCCorreo = ConfigurationManager.AppSettings["EmailNovedadesAdministrativas"];
                }

                // cont and mensaje are form fields. cont counts only successful sends, and the
                // error label shows mensaje, which SendMail sets on every failure.
                if (SendMail(pstrEmail, strAsunto, strMensaje, true, strCCCorreo))
                {
                    cont++;
                    lblMensaje.Text = "Correo enviado: "+ pstrEmail + ", total enviados = "+ Convert.ToString(cont);
                }
                else
                {
                    lblMensaje.Text = "Se presento un error al enviar al correo: "+ pstrEmail + ", error: " + mensaje;
                }
                
            }
        }

        /// <summary>
        /// SendMail
        /// </summary>
        /// <returns></returns>
        public bool SendMail(String to, String subject, String body, Boolean IsBodyHtml, String ccTo = "")
        {
            // Any exception raised while building or configuring the message is caught by the
            // outer handler and turned into a false return with mensaje set. Examples are an empty
            // recipient, a non-numeric port or a bad CC entry.
            try
            {
                // The sender address also serves as the SMTP user name in the credentials set
                // below.
                String email = ConfigurationManager.AppSettings["EmailEnvioDespacho_From"];
                // The port comes from the key "Emailserver"; a value that is not an integer throws
                // a FormatException here.
                Int32 portemail = Convert.ToInt32(ConfigurationManager.AppSettings["Emailserver"]);

                // The using block disposes the message whether the send succeeds or fails.
                using (MailMessage mail = new MailMessage())
                {
                    // A null or empty recipient throws here, and the outer handler turns that into
                    // false.
                    mail.To.Add(to);

                    if (!string.IsNullOrWhiteSpace(ccTo))
                    {
                        // The pieces are not trimmed, and an empty piece, such as one left by a
                        // trailing comma, makes CC.Add throw, so the whole send returns false.
                        string[] listacc = ccTo.Split(',');
                        foreach (string mailcc in listacc)
                        {
                            mail.CC.Add(mailcc);
                        }
                    }

                    // The display name is empty and UTF-8 is used to encode header text.
                    mail.From = new MailAddress(email, "", System.Text.Encoding.UTF8);
                    mail.Subject = subject;
                    mail.SubjectEncoding = System.Text.Encoding.UTF8;
                    mail.Body = body;
                    mail.BodyEncoding = System.Text.Encoding.UTF8;
                    mail.IsBodyHtml = IsBodyHtml;
                    // A new SmtpClient is created for each call and disposed in the finally block,
                    // so no connection outlives the call.
                    SmtpClient smtp = new SmtpClient();
                    smtp.Credentials = new NetworkCredential(email, ConfigurationManager.AppSettings["EmailPassWord"]);
                    smtp.Port = portemail;
                    smtp.Host = ConfigurationManager.AppSettings["mailServer"];
                    // Convert.ToBoolean treats a missing setting as false, accepts "true" or
                    // "false" in any case, and throws for any other text.
                    smtp.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);

                    try
                    {
                        // Send blocks until the server accepts or rejects the message; the finally
                        // block runs before the true result is returned.
                        smtp.Send(mail);
                        return true;
                    }

                    catch (System.Net.Mail.SmtpException smtpEx)
                    {
                        // SMTP errors are written to the console and also stored in mensaje for
                        // the caller's label.
                        Console.WriteLine(smtpEx.Message);
                        mensaje = smtpEx.Message;
                        return false;
                    }
                    finally
                    {
                        // This runs on success, on SMTP failure, and when another exception type
                        // escapes Send on its way to the outer handler.
                        smtp.Dispose();
                    }
                }
            }

            catch (Exception ex)
            {
                // Catches everything not handled inside, such as configuration, address or
                // non-SMTP send errors, so SendMail reports failures through its return value and
                // mensaje.
                mensaje = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Empresa
        /// </summary>
        /// <returns></returns>
        public String Empresa()
        {

            // Stays empty unless the procedure returns exactly one row.
            String strNombre = string.Empty;
            try
            {
                BDAcceso oAcceso = new BDAcceso();
                SqlConnection oConexion = oAcceso.GetConnectionPVentas();
                // get_TRP_EMPRESA is called with no parameters and is expected to return the
                // company's NOMBRE.
                SqlCommand oCmd = new SqlCommand("get_TRP_EMPRESA", oConexion);
                oCmd.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter adapter = new SqlDataAdapter(oCmd);
                DataSet ds = new DataSet();
                adapter.Fill(ds, "get_TRP_EMPRESA");
                
                if (ds.Tables.Count > 0)
                {
                    // Zero rows or more than one row both leave the name empty, and the email
                    // footer and site link text then show nothing.
                    if (ds.Tables[0].Rows.Count == 1)
                    {
                        strNombre = ds.Tables[0].Rows[0]["NOMBRE"].ToString();

                    }
                }

            }
            catch (Exception)
            {
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }

            return strNombre;

        }

        /// <summary>
        /// GetListaTerceroPropietarioVencimiento
        /// </summary>
        /// <returns></returns>
        public DataSet GetListaTerceroPropietarioVencimiento(Int32 pIdTercero, Int32 pIdVehiculo)
        {
            try
            {
                BDAcceso oAccess = new BDAcceso();
                SqlConnection oCon = oAccess.GetConnectionPVentas();
                SqlCommand oCmd = new SqlCommand("get_Lista_TRP_PROPIETARIO_VENCIDO", oCon);
                oCmd.CommandType = CommandType.StoredProcedure;

                // A parameter is added only when its id is positive, so an id of zero or less
                // leaves that parameter off the procedure call.
                if (pIdTercero > 0)
                    oCmd.Parameters.Add(BDAcceso.getSqlParameter("ID", SqlDbType.Int, 0, pIdTercero.ToString(), false));

                if (pIdVehiculo > 0)
                    oCmd.Parameters.Add(BDAcceso.getSqlParameter("IDVEHICULO", SqlDbType.Int, 0, pIdVehiculo.ToString(), false));
                           
                SqlDataAdapter adapter = new SqlDataAdapter(oCmd);
                DataSet oDataSet = new DataSet();

                // The table is named after the procedure, but callers read it by index as
                // Tables[0].
                adapter.Fill(oDataSet, "get_Lista_TRP_PROPIETARIO_VENCIDO");
                
                return oDataSet;
            }
            catch (Exception Ex)
            {
                // The new exception carries only the original stack trace as its message, with no
                // inner exception. Callers therefore see a plain Exception, not the original SQL
                // error type or message.
                throw new Exception(Ex.StackTrace);

            }
           
        }


        /// <summary>
        /// getListaConductor
        /// </summary>
        /// <returns></returns>
        public DataSet getListaConductor(Int32 intId, Decimal dblDocumento, String strNombre)
        {
            try
            {
                BDAcceso oAccess = new BDAcceso();
                SqlConnection oCon = oAccess.GetConnectionPVentas();
                SqlCommand oCmd = new SqlCommand("get_Lista_TRP_CONDUCTOR", oCon);
                oCmd.CommandType = CommandType.StoredProcedure;

                // Each filter is added only when set: a positive id, a positive document number,
                // or a name other than String.Empty.
                if (intId > 0)
                    oCmd.Parameters.Add(BDAcceso.getSqlParameter("ID", SqlDbType.Int, 0, intId.ToString(), false));

                if (dblDocumento > 0)
                    oCmd.Parameters.Add(BDAcceso.getSqlParameter("DOCUMENTO", SqlDbType.Decimal, 0, dblDocumento.ToString(), false));

                // A null name passes this test, so a null value is handed to getSqlParameter for
                // NOMBRE.
                if (strNombre != String.Empty)
                    oCmd.Parameters.Add(BDAcceso.getSqlParameter("NOMBRE", SqlDbType.VarChar, 400, strNombre, false)); 

                SqlDataAdapter adapter = new SqlDataAdapter(oCmd);
                DataSet oDataSet = new DataSet();

                // The result table is named Lista_TRP_CONDUCTOR, but PlantillaVencimientoLicencia
                // reads it as Tables[0].
                adapter.Fill(oDataSet, "Lista_TRP_CONDUCTOR");
                
                return oDataSet;
                
            }
            catch (Exception)
            {
                // Rethrows unchanged, so database errors reach PlantillaVencimientoLicencia, which
                // does not catch them.
                throw;

            }
          
        }


    }
}
