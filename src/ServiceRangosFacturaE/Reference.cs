namespace SendEmailDelay.ServiceRangosFacturaE {
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(ConfigurationName = "ServiceRangosFacturaE.IRangos")]
    public interface IRangos {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotaDebitoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/NotaDebitoObtenerConsecutivoResponse")]
        long NotaDebitoObtenerConsecutivo();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotaDebitoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/NotaDebitoObtenerConsecutivoResponse")]
        System.Threading.Tasks.Task<long> NotaDebitoObtenerConsecutivoAsync();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotaCreditoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/NotaCreditoObtenerConsecutivoResponse")]
        long NotaCreditoObtenerConsecutivo();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotaCreditoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/NotaCreditoObtenerConsecutivoResponse")]
        System.Threading.Tasks.Task<long> NotaCreditoObtenerConsecutivoAsync();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianInsertarMultiplesRangos", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianInsertarMultiplesRangosResponse")]
        void ResolucionDianInsertarMultiplesRangos(ResolucionDian resolucion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianInsertarMultiplesRangos", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianInsertarMultiplesRangosResponse")]
        System.Threading.Tasks.Task ResolucionDianInsertarMultiplesRangosAsync(ResolucionDian resolucion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianPrefijoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianPrefijoObtenerConsecutivoResponse")]
        ResolucionDianPrefijoObtenerConsecutivoResponse ResolucionDianPrefijoObtenerConsecutivo(string prefijoPunto, short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianPrefijoObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianPrefijoObtenerConsecutivoResponse")]
        System.Threading.Tasks.Task<ResolucionDianPrefijoObtenerConsecutivoResponse> ResolucionDianPrefijoObtenerConsecutivoAsync(string prefijoPunto, short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianPaisFilialObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianPaisFilialObtenerConsecutivoResponse")]
        string ResolucionDianPaisFilialObtenerConsecutivo(int idPais, int idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianPaisFilialObtenerConsecutivo", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianPaisFilialObtenerConsecutivoResponse")]
        System.Threading.Tasks.Task<string> ResolucionDianPaisFilialObtenerConsecutivoAsync(int idPais, int idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDevolucionNumero", ReplyAction = "http://tempuri.org/IRangos/ResolucionDevolucionNumeroResponse")]
        ResolucionDevolucionNumeroResponse ResolucionDevolucionNumero(string prefijoPunto, long numero);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDevolucionNumero", ReplyAction = "http://tempuri.org/IRangos/ResolucionDevolucionNumeroResponse")]
        System.Threading.Tasks.Task<ResolucionDevolucionNumeroResponse> ResolucionDevolucionNumeroAsync(string prefijoPunto, long numero);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotasContablesInsertarRango", ReplyAction = "http://tempuri.org/IRangos/NotasContablesInsertarRangoResponse")]
        string NotasContablesInsertarRango(short IdPais, short IdFIlial, short IdTipoNotaContable, long RangoFinal, System.DateTime FechaGeneracionRnago, string LoginCreacion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotasContablesInsertarRango", ReplyAction = "http://tempuri.org/IRangos/NotasContablesInsertarRangoResponse")]
        System.Threading.Tasks.Task<string> NotasContablesInsertarRangoAsync(short IdPais, short IdFIlial, short IdTipoNotaContable, long RangoFinal, System.DateTime FechaGeneracionRnago, string LoginCreacion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerCaracteristicasRangosActuales", ReplyAction = "http://tempuri.org/IRangos/ObtenerCaracteristicasRangosActualesResponse")]
        RangoNotaContable[] ObtenerCaracteristicasRangosActuales();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerCaracteristicasRangosActuales", ReplyAction = "http://tempuri.org/IRangos/ObtenerCaracteristicasRangosActualesResponse")]
        System.Threading.Tasks.Task<RangoNotaContable[]> ObtenerCaracteristicasRangosActualesAsync();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarResolucionDian", ReplyAction = "http://tempuri.org/IRangos/ConsultarResolucionDianResponse")]
        ResolucionesStrucOutputListaResoluciones[] ConsultarResolucionDian(long numeroResolucion, string prefijoPunto, short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarResolucionDian", ReplyAction = "http://tempuri.org/IRangos/ConsultarResolucionDianResponse")]
        System.Threading.Tasks.Task<ResolucionesStrucOutputListaResoluciones[]> ConsultarResolucionDianAsync(long numeroResolucion, string prefijoPunto, short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/consultarResolucionDianMonitoreoOrionVigenciaRango", ReplyAction = "http://tempuri.org/IRangos/consultarResolucionDianMonitoreoOrionVigenciaRangoResponse")]
        Monitoreo[] consultarResolucionDianMonitoreoOrionVigenciaRango(short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/consultarResolucionDianMonitoreoOrionVigenciaRango", ReplyAction = "http://tempuri.org/IRangos/consultarResolucionDianMonitoreoOrionVigenciaRangoResponse")]
        System.Threading.Tasks.Task<Monitoreo[]> consultarResolucionDianMonitoreoOrionVigenciaRangoAsync(short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerRangoNotasContables", ReplyAction = "http://tempuri.org/IRangos/ObtenerRangoNotasContablesResponse")]
        ListaRangoNotaContableStrucOutputListaNotaContable[] ObtenerRangoNotasContables(short tipoNota, int cantidadNotasSolictadas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerRangoNotasContables", ReplyAction = "http://tempuri.org/IRangos/ObtenerRangoNotasContablesResponse")]
        System.Threading.Tasks.Task<ListaRangoNotaContableStrucOutputListaNotaContable[]> ObtenerRangoNotasContablesAsync(short tipoNota, int cantidadNotasSolictadas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarValorConfiguracionAplicaciones", ReplyAction = "http://tempuri.org/IRangos/ConsultarValorConfiguracionAplicacionesResponse")]
        string ConsultarValorConfiguracionAplicaciones(short idPais, short idFilial, int idConfiguracion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarValorConfiguracionAplicaciones", ReplyAction = "http://tempuri.org/IRangos/ConsultarValorConfiguracionAplicacionesResponse")]
        System.Threading.Tasks.Task<string> ConsultarValorConfiguracionAplicacionesAsync(short idPais, short idFilial, int idConfiguracion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianImportarRangos", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianImportarRangosResponse")]
        ResolucionDianPrefijoObtenerConsecutivoResponse ResolucionDianImportarRangos(ResolucionDianRangos resolucion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ResolucionDianImportarRangos", ReplyAction = "http://tempuri.org/IRangos/ResolucionDianImportarRangosResponse")]
        System.Threading.Tasks.Task<ResolucionDianPrefijoObtenerConsecutivoResponse> ResolucionDianImportarRangosAsync(ResolucionDianRangos resolucion);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ExportarResolucionDian", ReplyAction = "http://tempuri.org/IRangos/ExportarResolucionDianResponse")]
        ResolucionesStrucOutputListaResoluciones[] ExportarResolucionDian(short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ExportarResolucionDian", ReplyAction = "http://tempuri.org/IRangos/ExportarResolucionDianResponse")]
        System.Threading.Tasks.Task<ResolucionesStrucOutputListaResoluciones[]> ExportarResolucionDianAsync(short idPais, short idFilial);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/FacturasRegistradasInsertar", ReplyAction = "http://tempuri.org/IRangos/FacturasRegistradasInsertarResponse")]
        MensajeFacturasRegistradas FacturasRegistradasInsertar(FacturasRegistradasListaFacturasRegistradas objFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/FacturasRegistradasInsertar", ReplyAction = "http://tempuri.org/IRangos/FacturasRegistradasInsertarResponse")]
        System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturasRegistradasInsertarAsync(FacturasRegistradasListaFacturasRegistradas objFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotasRegistradasInsertar", ReplyAction = "http://tempuri.org/IRangos/NotasRegistradasInsertarResponse")]
        NotasRegistradasMensajeNotasRegistradas NotasRegistradasInsertar(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/NotasRegistradasInsertar", ReplyAction = "http://tempuri.org/IRangos/NotasRegistradasInsertarResponse")]
        System.Threading.Tasks.Task<NotasRegistradasMensajeNotasRegistradas> NotasRegistradasInsertarAsync(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarRangoNotasContables", ReplyAction = "http://tempuri.org/IRangos/ConsultarRangoNotasContablesResponse")]
        RangoNotaContable[] ConsultarRangoNotasContables();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarRangoNotasContables", ReplyAction = "http://tempuri.org/IRangos/ConsultarRangoNotasContablesResponse")]
        System.Threading.Tasks.Task<RangoNotaContable[]> ConsultarRangoNotasContablesAsync();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/LogErroresInsertar", ReplyAction = "http://tempuri.org/IRangos/LogErroresInsertarResponse")]
        LogErroresLogErroresRta LogErroresInsertar(LogErroresLogErroresInsert logErrores);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/LogErroresInsertar", ReplyAction = "http://tempuri.org/IRangos/LogErroresInsertarResponse")]
        System.Threading.Tasks.Task<LogErroresLogErroresRta> LogErroresInsertarAsync(LogErroresLogErroresInsert logErrores);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarCantidadErrores", ReplyAction = "http://tempuri.org/IRangos/ConsultarCantidadErroresResponse")]
        int ConsultarCantidadErrores(LogErroresLogErroresCantidad logErroresCantidad);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarCantidadErrores", ReplyAction = "http://tempuri.org/IRangos/ConsultarCantidadErroresResponse")]
        System.Threading.Tasks.Task<int> ConsultarCantidadErroresAsync(LogErroresLogErroresCantidad logErroresCantidad);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarParametrizacionClientePorRangoFecha", ReplyAction = "http://tempuri.org/IRangos/ConsultarParametrizacionClientePorRangoFechaResponse")]
        ParametrizacionCliente[] ConsultarParametrizacionClientePorRangoFecha(System.Nullable<byte> idTipocliente, string idCliente, System.Nullable<System.DateTime> fechaInicio, System.Nullable<System.DateTime> fechaFinal);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarParametrizacionClientePorRangoFecha", ReplyAction = "http://tempuri.org/IRangos/ConsultarParametrizacionClientePorRangoFechaResponse")]
        System.Threading.Tasks.Task<ParametrizacionCliente[]> ConsultarParametrizacionClientePorRangoFechaAsync(System.Nullable<byte> idTipocliente, string idCliente, System.Nullable<System.DateTime> fechaInicio, System.Nullable<System.DateTime> fechaFinal);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/InsertarParametrizacionClientes", ReplyAction = "http://tempuri.org/IRangos/InsertarParametrizacionClientesResponse")]
        bool InsertarParametrizacionClientes(ParametrizacionCliente parametrizacionCliente);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/InsertarParametrizacionClientes", ReplyAction = "http://tempuri.org/IRangos/InsertarParametrizacionClientesResponse")]
        System.Threading.Tasks.Task<bool> InsertarParametrizacionClientesAsync(ParametrizacionCliente parametrizacionCliente);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ActualizarFacturaElectronicaRegistradaPdf", ReplyAction = "http://tempuri.org/IRangos/ActualizarFacturaElectronicaRegistradaPdfResponse")]
        bool ActualizarFacturaElectronicaRegistradaPdf(FacturasRegistradasListaFacturasRegistradasPDF objListaFacturasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ActualizarFacturaElectronicaRegistradaPdf", ReplyAction = "http://tempuri.org/IRangos/ActualizarFacturaElectronicaRegistradaPdfResponse")]
        System.Threading.Tasks.Task<bool> ActualizarFacturaElectronicaRegistradaPdfAsync(FacturasRegistradasListaFacturasRegistradasPDF objListaFacturasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ActualizarNotaRegistradasPdf", ReplyAction = "http://tempuri.org/IRangos/ActualizarNotaRegistradasPdfResponse")]
        bool ActualizarNotaRegistradasPdf(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ActualizarNotaRegistradasPdf", ReplyAction = "http://tempuri.org/IRangos/ActualizarNotaRegistradasPdfResponse")]
        System.Threading.Tasks.Task<bool> ActualizarNotaRegistradasPdfAsync(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarFR_porPrefijoNumeroFactura", ReplyAction = "http://tempuri.org/IRangos/ConsultarFR_porPrefijoNumeroFacturaResponse")]
        FacturasRegistradasListaFacturasRegistradas ConsultarFR_porPrefijoNumeroFactura(int pais, int filial, string PrefijoNumeroFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarFR_porPrefijoNumeroFactura", ReplyAction = "http://tempuri.org/IRangos/ConsultarFR_porPrefijoNumeroFacturaResponse")]
        System.Threading.Tasks.Task<FacturasRegistradasListaFacturasRegistradas> ConsultarFR_porPrefijoNumeroFacturaAsync(int pais, int filial, string PrefijoNumeroFactura);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerListadoTipoMovimientos", ReplyAction = "http://tempuri.org/IRangos/ObtenerListadoTipoMovimientosResponse")]
        TipoMovimientos[] ObtenerListadoTipoMovimientos(bool estado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ObtenerListadoTipoMovimientos", ReplyAction = "http://tempuri.org/IRangos/ObtenerListadoTipoMovimientosResponse")]
        System.Threading.Tasks.Task<TipoMovimientos[]> ObtenerListadoTipoMovimientosAsync(bool estado);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarTableroControl", ReplyAction = "http://tempuri.org/IRangos/ConsultarTableroControlResponse")]
        TableroControlResponse ConsultarTableroControl(byte idTipoCanal, System.DateTime fechaInicial, System.DateTime fechaFinal, System.Nullable<byte> idTipoMovimiento);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/ConsultarTableroControl", ReplyAction = "http://tempuri.org/IRangos/ConsultarTableroControlResponse")]
        System.Threading.Tasks.Task<TableroControlResponse> ConsultarTableroControlAsync(byte idTipoCanal, System.DateTime fechaInicial, System.DateTime fechaFinal, System.Nullable<byte> idTipoMovimiento);
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/GetAllCausales", ReplyAction = "http://tempuri.org/IRangos/GetAllCausalesResponse")]
        Causales[] GetAllCausales();
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IRangos/GetAllCausales", ReplyAction = "http://tempuri.org/IRangos/GetAllCausalesResponse")]
        System.Threading.Tasks.Task<Causales[]> GetAllCausalesAsync();
    }

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "TipoResolucionDian", Namespace = "http://schemas.datacontract.org/2004/07/Fenrilor.FacturacionElectronica.Enumeracion")]
    public enum TipoResolucionDian : int {
        [System.Runtime.Serialization.EnumMember]
        Autorizacion = 1,
        [System.Runtime.Serialization.EnumMember]
        Habilitacion = 2,
        [System.Runtime.Serialization.EnumMember]
        Inhabilitacion = 3,
    }
}
