namespace FacturacionElectronica_v2
{
    /// <summary>
    /// Tipo de nota contable. The names double as the TipoFacturaNota text ("ND", "NC"), and the
    /// values are the note type passed to Rangos.ObtenerRangoNotasContables.
    /// </summary>
    public enum EnumNotaFactura
    {
        ND = 1,
        NC = 2
    }

    /// <summary>
    /// Steps of the note process, stored as "paso" in the inconsistency log and read back to
    /// decide which steps a reprocess skips, so the values must not change. There is no step 4.
    /// </summary>
    public enum Pasos
    {
        Email = 1,
        Token = 2,
        WSConsecutivo = 3,
        Crear = 5,
        API = 6,
        QR = 7,
        Pdf = 8,
        ActualizarPdf = 9,
        Update = 10
    }

    /// <summary>
    /// Result codes the tax API returns in ServiceResponse.CodeMessage.
    /// </summary>
    public enum StatusCodeResponses
    {
        FacturaEnviadaConFechaVencida = 400
    }

    /// <summary>
    /// Tipo de organización del adquiriente, sent as AdditionalAccountID.
    /// </summary>
    public enum EnumTipoOrganizacion
    {
        PEJURIDICA = 2
    }
}
