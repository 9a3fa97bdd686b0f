namespace SendEmailDelay.representaciongrafica {
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(ConfigurationName = "representaciongrafica.IRepresentacionGrafica")]
    public interface IRepresentacionGrafica {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientoAcuso", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientoAcusoResponse")]
        MensajeFacturasRegistradas FacturaRegistraMovimientoAcuso(int NumeroConsecutivo);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientoAcuso", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientoAcusoResponse")]
        System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaRegistraMovimientoAcusoAsync(int NumeroConsecutivo);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientos", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientosResponse")]
        MensajeFacturasRegistradas FacturaRegistraMovimientos(int NumeroConsecutivo, int idTipoMovimiento, System.Nullable<int> idCausal, System.Nullable<System.DateTime> fechaMovimiento, string descripcion, string loginEmpleado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientos", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaRegistraMovimientosResponse")]
        System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaRegistraMovimientosAsync(int NumeroConsecutivo, int idTipoMovimiento, System.Nullable<int> idCausal, System.Nullable<System.DateTime> fechaMovimiento, string descripcion, string loginEmpleado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaConsultaMovimientos", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaConsultaMovimientosResponse")]
        FacturaMovimientos FacturaConsultaMovimientos(short idPais, int idFlial, string prefijoNumeroFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaConsultaMovimientos", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaConsultaMovimientosResponse")]
        System.Threading.Tasks.Task<FacturaMovimientos> FacturaConsultaMovimientosAsync(short idPais, int idFlial, string prefijoNumeroFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaActualizarRuta", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaActualizarRutaResponse")]
        MensajeFacturasRegistradas FacturaActualizarRuta(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, System.Nullable<long> NumeroConsecutivo, string loginEmpleado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/FacturaActualizarRuta", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/FacturaActualizarRutaResponse")]
        System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaActualizarRutaAsync(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, System.Nullable<long> NumeroConsecutivo, string loginEmpleado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ActualizarFacturaElectronicaRegistradaPdf", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ActualizarFacturaElectronicaRegistradaPdfResponse")]
        bool ActualizarFacturaElectronicaRegistradaPdf(ListaFacturasRegistradasPDF objListaFacturasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ActualizarFacturaElectronicaRegistradaPdf", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ActualizarFacturaElectronicaRegistradaPdfResponse")]
        System.Threading.Tasks.Task<bool> ActualizarFacturaElectronicaRegistradaPdfAsync(ListaFacturasRegistradasPDF objListaFacturasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ActualizarNotaRegistradasPdf", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ActualizarNotaRegistradasPdfResponse")]
        bool ActualizarNotaRegistradasPdf(ListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ActualizarNotaRegistradasPdf", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ActualizarNotaRegistradasPdfResponse")]
        System.Threading.Tasks.Task<bool> ActualizarNotaRegistradasPdfAsync(ListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ConsultarFR_porPrefijoNumeroFactura", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ConsultarFR_porPrefijoNumeroFacturaResponse")]
        ListaFacturasRegistradas ConsultarFR_porPrefijoNumeroFactura(int pais, int filial, string PrefijoNumeroFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRepresentacionGrafica/ConsultarFR_porPrefijoNumeroFactura", ReplyAction = "http://tempuri.org/IRepresentacionGrafica/ConsultarFR_porPrefijoNumeroFacturaResponse")]
        System.Threading.Tasks.Task<ListaFacturasRegistradas> ConsultarFR_porPrefijoNumeroFacturaAsync(int pais, int filial, string PrefijoNumeroFactura);
    }
}
