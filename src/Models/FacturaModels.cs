/*
 * Declares the enumerations used as invoice field values. Each member has an explicit integer, so
 * casting gives that number rather than its position: (int)TipoFactura.NotaCredito is 91, not 1.
 */
namespace SendEmailDelay.Models
{
    public enum TipoFactura
    {
        Factura = 1,           
        NotaCredito = 91,
        NotaDebito= 92
      
    }

    public enum Ambiente
    {
        Produccion = 1,
        Pruebas = 2
    }

    public enum TipoIdentificacion
    {
        RegistroCivil = 11,
        TarjetaIdentidad = 12,
        CedulaCiudadania = 13,
        TarjetaExtranjeria = 21,
        CedulaExtranjería = 22,
        NIT = 31,
        Pasaporte = 41,
        DocumentoIdentificacionExtranjero = 42,
        PEP = 47,
        NITOtroPais = 50,
        NUIP = 91
    }

    public enum TipoPersona
    {
        Juridica = 1,
        Natural = 2
    }

    public enum TipoImpuesto
    {
        IVA = 1,
        ZZ = 99
    }

    public enum TipoOperacion
    {
        Estandar = 10,
        Transporte = 12
    }

    public enum FormaDePago
    {
        Contado = 1,
        Credito = 2
    }

    /// <summary>
    /// MedioPago has one member, so any other integer cast to it is not a named value.
    /// </summary>
    public enum MedioPago
    {
        Efectivo = 10
    }
}
