namespace SendEmailDelay.ServiceRangosFacturaE {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RangosClient : System.ServiceModel.ClientBase<IRangos>, IRangos {
        
        public RangosClient() {
        }
        
        public RangosClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RangosClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RangosClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RangosClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public long NotaDebitoObtenerConsecutivo() {
            return base.Channel.NotaDebitoObtenerConsecutivo();
        }
        
        public System.Threading.Tasks.Task<long> NotaDebitoObtenerConsecutivoAsync() {
            return base.Channel.NotaDebitoObtenerConsecutivoAsync();
        }
        
        public long NotaCreditoObtenerConsecutivo() {
            return base.Channel.NotaCreditoObtenerConsecutivo();
        }
        
        public System.Threading.Tasks.Task<long> NotaCreditoObtenerConsecutivoAsync() {
            return base.Channel.NotaCreditoObtenerConsecutivoAsync();
        }
        
        public void ResolucionDianInsertarMultiplesRangos(ResolucionDian resolucion) {
            base.Channel.ResolucionDianInsertarMultiplesRangos(resolucion);
        }
        
        public System.Threading.Tasks.Task ResolucionDianInsertarMultiplesRangosAsync(ResolucionDian resolucion) {
            return base.Channel.ResolucionDianInsertarMultiplesRangosAsync(resolucion);
        }
        
        public ResolucionDianPrefijoObtenerConsecutivoResponse ResolucionDianPrefijoObtenerConsecutivo(string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ResolucionDianPrefijoObtenerConsecutivo(prefijoPunto, idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<ResolucionDianPrefijoObtenerConsecutivoResponse> ResolucionDianPrefijoObtenerConsecutivoAsync(string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ResolucionDianPrefijoObtenerConsecutivoAsync(prefijoPunto, idPais, idFilial);
        }
        
        public string ResolucionDianPaisFilialObtenerConsecutivo(int idPais, int idFilial) {
            return base.Channel.ResolucionDianPaisFilialObtenerConsecutivo(idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<string> ResolucionDianPaisFilialObtenerConsecutivoAsync(int idPais, int idFilial) {
            return base.Channel.ResolucionDianPaisFilialObtenerConsecutivoAsync(idPais, idFilial);
        }
        
        public ResolucionDevolucionNumeroResponse ResolucionDevolucionNumero(string prefijoPunto, long numero) {
            return base.Channel.ResolucionDevolucionNumero(prefijoPunto, numero);
        }
        
        public System.Threading.Tasks.Task<ResolucionDevolucionNumeroResponse> ResolucionDevolucionNumeroAsync(string prefijoPunto, long numero) {
            return base.Channel.ResolucionDevolucionNumeroAsync(prefijoPunto, numero);
        }
        
        public string NotasContablesInsertarRango(short IdPais, short IdFIlial, short IdTipoNotaContable, long RangoFinal, System.DateTime FechaGeneracionRnago, string LoginCreacion) {
            return base.Channel.NotasContablesInsertarRango(IdPais, IdFIlial, IdTipoNotaContable, RangoFinal, FechaGeneracionRnago, LoginCreacion);
        }
        
        public System.Threading.Tasks.Task<string> NotasContablesInsertarRangoAsync(short IdPais, short IdFIlial, short IdTipoNotaContable, long RangoFinal, System.DateTime FechaGeneracionRnago, string LoginCreacion) {
            return base.Channel.NotasContablesInsertarRangoAsync(IdPais, IdFIlial, IdTipoNotaContable, RangoFinal, FechaGeneracionRnago, LoginCreacion);
        }
        
        public RangoNotaContable[] ObtenerCaracteristicasRangosActuales() {
            return base.Channel.ObtenerCaracteristicasRangosActuales();
        }
        
        public System.Threading.Tasks.Task<RangoNotaContable[]> ObtenerCaracteristicasRangosActualesAsync() {
            return base.Channel.ObtenerCaracteristicasRangosActualesAsync();
        }
        
        public ResolucionesStrucOutputListaResoluciones[] ConsultarResolucionDian(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ConsultarResolucionDian(numeroResolucion, prefijoPunto, idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<ResolucionesStrucOutputListaResoluciones[]> ConsultarResolucionDianAsync(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ConsultarResolucionDianAsync(numeroResolucion, prefijoPunto, idPais, idFilial);
        }
        
        public Monitoreo[] consultarResolucionDianMonitoreoOrionVigenciaRango(short idPais, short idFilial) {
            return base.Channel.consultarResolucionDianMonitoreoOrionVigenciaRango(idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<Monitoreo[]> consultarResolucionDianMonitoreoOrionVigenciaRangoAsync(short idPais, short idFilial) {
            return base.Channel.consultarResolucionDianMonitoreoOrionVigenciaRangoAsync(idPais, idFilial);
        }
        
        public ListaRangoNotaContableStrucOutputListaNotaContable[] ObtenerRangoNotasContables(short tipoNota, int cantidadNotasSolictadas) {
            return base.Channel.ObtenerRangoNotasContables(tipoNota, cantidadNotasSolictadas);
        }
        
        public System.Threading.Tasks.Task<ListaRangoNotaContableStrucOutputListaNotaContable[]> ObtenerRangoNotasContablesAsync(short tipoNota, int cantidadNotasSolictadas) {
            return base.Channel.ObtenerRangoNotasContablesAsync(tipoNota, cantidadNotasSolictadas);
        }
        
        public string ConsultarValorConfiguracionAplicaciones(short idPais, short idFilial, int idConfiguracion) {
            return base.Channel.ConsultarValorConfiguracionAplicaciones(idPais, idFilial, idConfiguracion);
        }
        
        public System.Threading.Tasks.Task<string> ConsultarValorConfiguracionAplicacionesAsync(short idPais, short idFilial, int idConfiguracion) {
            return base.Channel.ConsultarValorConfiguracionAplicacionesAsync(idPais, idFilial, idConfiguracion);
        }
        
        public ResolucionDianPrefijoObtenerConsecutivoResponse ResolucionDianImportarRangos(ResolucionDianRangos resolucion) {
            return base.Channel.ResolucionDianImportarRangos(resolucion);
        }
        
        public System.Threading.Tasks.Task<ResolucionDianPrefijoObtenerConsecutivoResponse> ResolucionDianImportarRangosAsync(ResolucionDianRangos resolucion) {
            return base.Channel.ResolucionDianImportarRangosAsync(resolucion);
        }
        
        public ResolucionesStrucOutputListaResoluciones[] ExportarResolucionDian(short idPais, short idFilial) {
            return base.Channel.ExportarResolucionDian(idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<ResolucionesStrucOutputListaResoluciones[]> ExportarResolucionDianAsync(short idPais, short idFilial) {
            return base.Channel.ExportarResolucionDianAsync(idPais, idFilial);
        }
        
        public MensajeFacturasRegistradas FacturasRegistradasInsertar(FacturasRegistradasListaFacturasRegistradas objFactura) {
            return base.Channel.FacturasRegistradasInsertar(objFactura);
        }
        
        public System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturasRegistradasInsertarAsync(FacturasRegistradasListaFacturasRegistradas objFactura) {
            return base.Channel.FacturasRegistradasInsertarAsync(objFactura);
        }
        
        public NotasRegistradasMensajeNotasRegistradas NotasRegistradasInsertar(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.NotasRegistradasInsertar(objListaNotasRegistradas);
        }
        
        public System.Threading.Tasks.Task<NotasRegistradasMensajeNotasRegistradas> NotasRegistradasInsertarAsync(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.NotasRegistradasInsertarAsync(objListaNotasRegistradas);
        }
        
        public RangoNotaContable[] ConsultarRangoNotasContables() {
            return base.Channel.ConsultarRangoNotasContables();
        }
        
        public System.Threading.Tasks.Task<RangoNotaContable[]> ConsultarRangoNotasContablesAsync() {
            return base.Channel.ConsultarRangoNotasContablesAsync();
        }
        
        public LogErroresLogErroresRta LogErroresInsertar(LogErroresLogErroresInsert logErrores) {
            return base.Channel.LogErroresInsertar(logErrores);
        }
        
        public System.Threading.Tasks.Task<LogErroresLogErroresRta> LogErroresInsertarAsync(LogErroresLogErroresInsert logErrores) {
            return base.Channel.LogErroresInsertarAsync(logErrores);
        }
        
        public int ConsultarCantidadErrores(LogErroresLogErroresCantidad logErroresCantidad) {
            return base.Channel.ConsultarCantidadErrores(logErroresCantidad);
        }
        
        public System.Threading.Tasks.Task<int> ConsultarCantidadErroresAsync(LogErroresLogErroresCantidad logErroresCantidad) {
            return base.Channel.ConsultarCantidadErroresAsync(logErroresCantidad);
        }
        
        public ParametrizacionCliente[] ConsultarParametrizacionClientePorRangoFecha(System.Nullable<byte> idTipocliente, string idCliente, System.Nullable<System.DateTime> fechaInicio, System.Nullable<System.DateTime> fechaFinal) {
            return base.Channel.ConsultarParametrizacionClientePorRangoFecha(idTipocliente, idCliente, fechaInicio, fechaFinal);
        }
        
        public System.Threading.Tasks.Task<ParametrizacionCliente[]> ConsultarParametrizacionClientePorRangoFechaAsync(System.Nullable<byte> idTipocliente, string idCliente, System.Nullable<System.DateTime> fechaInicio, System.Nullable<System.DateTime> fechaFinal) {
            return base.Channel.ConsultarParametrizacionClientePorRangoFechaAsync(idTipocliente, idCliente, fechaInicio, fechaFinal);
        }
        
        public bool InsertarParametrizacionClientes(ParametrizacionCliente parametrizacionCliente) {
            return base.Channel.InsertarParametrizacionClientes(parametrizacionCliente);
        }
        
        public System.Threading.Tasks.Task<bool> InsertarParametrizacionClientesAsync(ParametrizacionCliente parametrizacionCliente) {
            return base.Channel.InsertarParametrizacionClientesAsync(parametrizacionCliente);
        }
        
        public bool ActualizarFacturaElectronicaRegistradaPdf(FacturasRegistradasListaFacturasRegistradasPDF objListaFacturasRegistradas) {
            return base.Channel.ActualizarFacturaElectronicaRegistradaPdf(objListaFacturasRegistradas);
        }
        
        public System.Threading.Tasks.Task<bool> ActualizarFacturaElectronicaRegistradaPdfAsync(FacturasRegistradasListaFacturasRegistradasPDF objListaFacturasRegistradas) {
            return base.Channel.ActualizarFacturaElectronicaRegistradaPdfAsync(objListaFacturasRegistradas);
        }
        
        public bool ActualizarNotaRegistradasPdf(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.ActualizarNotaRegistradasPdf(objListaNotasRegistradas);
        }
        
        public System.Threading.Tasks.Task<bool> ActualizarNotaRegistradasPdfAsync(NotasRegistradasListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.ActualizarNotaRegistradasPdfAsync(objListaNotasRegistradas);
        }
        
        public FacturasRegistradasListaFacturasRegistradas ConsultarFR_porPrefijoNumeroFactura(int pais, int filial, string PrefijoNumeroFactura) {
            return base.Channel.ConsultarFR_porPrefijoNumeroFactura(pais, filial, PrefijoNumeroFactura);
        }
        
        public System.Threading.Tasks.Task<FacturasRegistradasListaFacturasRegistradas> ConsultarFR_porPrefijoNumeroFacturaAsync(int pais, int filial, string PrefijoNumeroFactura) {
            return base.Channel.ConsultarFR_porPrefijoNumeroFacturaAsync(pais, filial, PrefijoNumeroFactura);
        }
        
        public TipoMovimientos[] ObtenerListadoTipoMovimientos(bool estado) {
            return base.Channel.ObtenerListadoTipoMovimientos(estado);
        }
        
        public System.Threading.Tasks.Task<TipoMovimientos[]> ObtenerListadoTipoMovimientosAsync(bool estado) {
            return base.Channel.ObtenerListadoTipoMovimientosAsync(estado);
        }
        
        public TableroControlResponse ConsultarTableroControl(byte idTipoCanal, System.DateTime fechaInicial, System.DateTime fechaFinal, System.Nullable<byte> idTipoMovimiento) {
            return base.Channel.ConsultarTableroControl(idTipoCanal, fechaInicial, fechaFinal, idTipoMovimiento);
        }
        
        public System.Threading.Tasks.Task<TableroControlResponse> ConsultarTableroControlAsync(byte idTipoCanal, System.DateTime fechaInicial, System.DateTime fechaFinal, System.Nullable<byte> idTipoMovimiento) {
            return base.Channel.ConsultarTableroControlAsync(idTipoCanal, fechaInicial, fechaFinal, idTipoMovimiento);
        }
        
        public Causales[] GetAllCausales() {
            return base.Channel.GetAllCausales();
        }
        
        public System.Threading.Tasks.Task<Causales[]> GetAllCausalesAsync() {
            return base.Channel.GetAllCausalesAsync();
        }
    }
}
