namespace SendEmailDelay.ServiceRangosFacturaE {
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ResolucionDian {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ResolucionDianPrefijoObtenerConsecutivoResponse {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ResolucionDevolucionNumeroResponse {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class RangoNotaContable {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ResolucionesStrucOutputListaResoluciones {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class Monitoreo {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ListaRangoNotaContableStrucOutputListaNotaContable {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ResolucionDianRangos {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class MensajeFacturasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class FacturasRegistradasListaFacturasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class NotasRegistradasMensajeNotasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class NotasRegistradasListaNotasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class LogErroresLogErroresRta {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class LogErroresLogErroresInsert {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class LogErroresLogErroresCantidad {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ParametrizacionCliente {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class FacturasRegistradasListaFacturasRegistradasPDF {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class TipoMovimientos {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class TableroControlResponse {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class Causales {
    }
}
