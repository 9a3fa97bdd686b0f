namespace SendEmailDelay.Rangos {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListaRangoNotaContable", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.F" +
        "acturacionElectronica")]
    public partial class ListaRangoNotaContable : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NUMERO_NOTAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string messageField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NUMERO_NOTA {
            get {
                return this.NUMERO_NOTAField;
            }
            set {
                if ((this.NUMERO_NOTAField.Equals(value) != true)) {
                    this.NUMERO_NOTAField = value;
                    this.RaisePropertyChanged("NUMERO_NOTA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListaResoluciones", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.F" +
        "acturacionElectronica")]
    public partial class ListaResoluciones : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ActivaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClaveTecnicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaCreacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaInhabilitacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaModificacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaResolucionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaVigenciaDesdeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaVigenciaHastaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short IdFilialField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short IdPaisField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long IdRangoResolucionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte IdTipoResolucionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InhabilitadoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginCreacionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginModificacionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NumeroDesdeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NumeroHastaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NumeroHastaOriginalField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NumeroResolucionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefijoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long UltimoNumeroAsignadoField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Activa {
            get {
                return this.ActivaField;
            }
            set {
                if ((this.ActivaField.Equals(value) != true)) {
                    this.ActivaField = value;
                    this.RaisePropertyChanged("Activa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClaveTecnica {
            get {
                return this.ClaveTecnicaField;
            }
            set {
                if ((object.ReferenceEquals(this.ClaveTecnicaField, value) != true)) {
                    this.ClaveTecnicaField = value;
                    this.RaisePropertyChanged("ClaveTecnica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaCreacion {
            get {
                return this.FechaCreacionField;
            }
            set {
                if ((this.FechaCreacionField.Equals(value) != true)) {
                    this.FechaCreacionField = value;
                    this.RaisePropertyChanged("FechaCreacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaInhabilitacion {
            get {
                return this.FechaInhabilitacionField;
            }
            set {
                if ((this.FechaInhabilitacionField.Equals(value) != true)) {
                    this.FechaInhabilitacionField = value;
                    this.RaisePropertyChanged("FechaInhabilitacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaModificacion {
            get {
                return this.FechaModificacionField;
            }
            set {
                if ((this.FechaModificacionField.Equals(value) != true)) {
                    this.FechaModificacionField = value;
                    this.RaisePropertyChanged("FechaModificacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaResolucion {
            get {
                return this.FechaResolucionField;
            }
            set {
                if ((this.FechaResolucionField.Equals(value) != true)) {
                    this.FechaResolucionField = value;
                    this.RaisePropertyChanged("FechaResolucion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaVigenciaDesde {
            get {
                return this.FechaVigenciaDesdeField;
            }
            set {
                if ((this.FechaVigenciaDesdeField.Equals(value) != true)) {
                    this.FechaVigenciaDesdeField = value;
                    this.RaisePropertyChanged("FechaVigenciaDesde");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaVigenciaHasta {
            get {
                return this.FechaVigenciaHastaField;
            }
            set {
                if ((this.FechaVigenciaHastaField.Equals(value) != true)) {
                    this.FechaVigenciaHastaField = value;
                    this.RaisePropertyChanged("FechaVigenciaHasta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short IdFilial {
            get {
                return this.IdFilialField;
            }
            set {
                if ((this.IdFilialField.Equals(value) != true)) {
                    this.IdFilialField = value;
                    this.RaisePropertyChanged("IdFilial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short IdPais {
            get {
                return this.IdPaisField;
            }
            set {
                if ((this.IdPaisField.Equals(value) != true)) {
                    this.IdPaisField = value;
                    this.RaisePropertyChanged("IdPais");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long IdRangoResolucion {
            get {
                return this.IdRangoResolucionField;
            }
            set {
                if ((this.IdRangoResolucionField.Equals(value) != true)) {
                    this.IdRangoResolucionField = value;
                    this.RaisePropertyChanged("IdRangoResolucion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte IdTipoResolucion {
            get {
                return this.IdTipoResolucionField;
            }
            set {
                if ((this.IdTipoResolucionField.Equals(value) != true)) {
                    this.IdTipoResolucionField = value;
                    this.RaisePropertyChanged("IdTipoResolucion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Inhabilitado {
            get {
                return this.InhabilitadoField;
            }
            set {
                if ((this.InhabilitadoField.Equals(value) != true)) {
                    this.InhabilitadoField = value;
                    this.RaisePropertyChanged("Inhabilitado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginCreacion {
            get {
                return this.LoginCreacionField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginCreacionField, value) != true)) {
                    this.LoginCreacionField = value;
                    this.RaisePropertyChanged("LoginCreacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginModificacion {
            get {
                return this.LoginModificacionField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginModificacionField, value) != true)) {
                    this.LoginModificacionField = value;
                    this.RaisePropertyChanged("LoginModificacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageField, value) != true)) {
                    this.MessageField = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroDesde {
            get {
                return this.NumeroDesdeField;
            }
            set {
                if ((this.NumeroDesdeField.Equals(value) != true)) {
                    this.NumeroDesdeField = value;
                    this.RaisePropertyChanged("NumeroDesde");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroHasta {
            get {
                return this.NumeroHastaField;
            }
            set {
                if ((this.NumeroHastaField.Equals(value) != true)) {
                    this.NumeroHastaField = value;
                    this.RaisePropertyChanged("NumeroHasta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroHastaOriginal {
            get {
                return this.NumeroHastaOriginalField;
            }
            set {
                if ((this.NumeroHastaOriginalField.Equals(value) != true)) {
                    this.NumeroHastaOriginalField = value;
                    this.RaisePropertyChanged("NumeroHastaOriginal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroResolucion {
            get {
                return this.NumeroResolucionField;
            }
            set {
                if ((this.NumeroResolucionField.Equals(value) != true)) {
                    this.NumeroResolucionField = value;
                    this.RaisePropertyChanged("NumeroResolucion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prefijo {
            get {
                return this.PrefijoField;
            }
            set {
                if ((object.ReferenceEquals(this.PrefijoField, value) != true)) {
                    this.PrefijoField = value;
                    this.RaisePropertyChanged("Prefijo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long UltimoNumeroAsignado {
            get {
                return this.UltimoNumeroAsignadoField;
            }
            set {
                if ((this.UltimoNumeroAsignadoField.Equals(value) != true)) {
                    this.UltimoNumeroAsignadoField = value;
                    this.RaisePropertyChanged("UltimoNumeroAsignado");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class RangosClient : System.ServiceModel.ClientBase<IRangos>, IRangos {
        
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
        
        public ObtenerConsecutivoFE ObtenerConsecutivoFacturaElectronica(string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ObtenerConsecutivoFacturaElectronica(prefijoPunto, idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<ObtenerConsecutivoFE> ObtenerConsecutivoFacturaElectronicaAsync(string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ObtenerConsecutivoFacturaElectronicaAsync(prefijoPunto, idPais, idFilial);
        }
        
        public ListaRangoNotaContable[] ObtenerRangoNotasContables(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas) {
            return base.Channel.ObtenerRangoNotasContables(idPais, idFilial, tipoNota, cantidadNotasSolictadas);
        }
        
        public System.Threading.Tasks.Task<ListaRangoNotaContable[]> ObtenerRangoNotasContablesAsync(short idPais, short idFilial, short tipoNota, int cantidadNotasSolictadas) {
            return base.Channel.ObtenerRangoNotasContablesAsync(idPais, idFilial, tipoNota, cantidadNotasSolictadas);
        }
        
        public ListaResoluciones[] ConsultaResolucionDIAN(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ConsultaResolucionDIAN(numeroResolucion, prefijoPunto, idPais, idFilial);
        }
        
        public System.Threading.Tasks.Task<ListaResoluciones[]> ConsultaResolucionDIANAsync(long numeroResolucion, string prefijoPunto, short idPais, short idFilial) {
            return base.Channel.ConsultaResolucionDIANAsync(numeroResolucion, prefijoPunto, idPais, idFilial);
        }
    }
}
