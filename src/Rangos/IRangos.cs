namespace SendEmailDelay.Rangos {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Rangos.IRangos")]
    public interface IRangos {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ObtenerConsecutivoFacturaElectronica", ReplyAction="http://tempuri.org/IRangos/ObtenerConsecutivoFacturaElectronicaResponse")]
        SendEmailDelay.Rangos.ObtenerConsecutivoFE ObtenerConsecutivoFacturaElectronica(string prefijoPunto, short idPais, short idFilial);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ObtenerConsecutivoFacturaElectronica", ReplyAction="http://tempuri.org/IRangos/ObtenerConsecutivoFacturaElectronicaResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.Rangos.ObtenerConsecutivoFE> ObtenerConsecutivoFacturaElectronicaAsync(string prefijoPunto, short idPais, short idFilial);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ObtenerRangoNotasContables", ReplyAction="http://tempuri.org/IRangos/ObtenerRangoNotasContablesResponse")]
        SendEmailDelay.Rangos.ListaRangoNotaContable[] ObtenerRangoNotasContables(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ObtenerRangoNotasContables", ReplyAction="http://tempuri.org/IRangos/ObtenerRangoNotasContablesResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.Rangos.ListaRangoNotaContable[]> ObtenerRangoNotasContablesAsync(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ConsultaResolucionDIAN", ReplyAction="http://tempuri.org/IRangos/ConsultaResolucionDIANResponse")]
        SendEmailDelay.Rangos.ListaResoluciones[] ConsultaResolucionDIAN(long numeroResolucion, string prefijoPunto, short idPais, short idFilial);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRangos/ConsultaResolucionDIAN", ReplyAction="http://tempuri.org/IRangos/ConsultaResolucionDIANResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.Rangos.ListaResoluciones[]> ConsultaResolucionDIANAsync(long numeroResolucion, string prefijoPunto, short idPais, short idFilial);
    }
}
