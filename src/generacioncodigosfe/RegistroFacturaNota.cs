namespace SendEmailDelay.generacioncodigosfe {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegistroFacturaNota", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.G" +
        "eneracionCodigosFE")]
    public partial class RegistroFacturaNota : object, global::System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CiudadSucursalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodigoPostalAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodigoPostalSucursalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte? ConceptoNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CorreoElectronicoAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionSucursalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FacturaReferenciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaFacturaNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdEmpresaClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short IdFilialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short IdModuloField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short IdPaisField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdentificacionAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Items[] ItemsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LoginEmpleadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombresAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long NumeroFacturaNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrefijoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte RegimenAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Resoluciones ResolucionDIANField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte TipoEmpresaClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoFacturaNotaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte TipoIdentificacionAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte TipoPersonaAdquirienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalBaseImponibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalImporteBrutoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ValorIVAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ValorTotalFacturaNotaField;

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
        public string ApellidosAdquiriente {
            get {
                return this.ApellidosAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosAdquirienteField, value) != true)) {
                    this.ApellidosAdquirienteField = value;
                    this.RaisePropertyChanged("ApellidosAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CiudadSucursal {
            get {
                return this.CiudadSucursalField;
            }
            set {
                if ((object.ReferenceEquals(this.CiudadSucursalField, value) != true)) {
                    this.CiudadSucursalField = value;
                    this.RaisePropertyChanged("CiudadSucursal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodigoPostalAdquiriente {
            get {
                return this.CodigoPostalAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigoPostalAdquirienteField, value) != true)) {
                    this.CodigoPostalAdquirienteField = value;
                    this.RaisePropertyChanged("CodigoPostalAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodigoPostalSucursal {
            get {
                return this.CodigoPostalSucursalField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigoPostalSucursalField, value) != true)) {
                    this.CodigoPostalSucursalField = value;
                    this.RaisePropertyChanged("CodigoPostalSucursal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte? ConceptoNota {
            get {
                return this.ConceptoNotaField;
            }
            set {
                if ((this.ConceptoNotaField.Equals(value) != true)) {
                    this.ConceptoNotaField = value;
                    this.RaisePropertyChanged("ConceptoNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CorreoElectronicoAdquiriente {
            get {
                return this.CorreoElectronicoAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.CorreoElectronicoAdquirienteField, value) != true)) {
                    this.CorreoElectronicoAdquirienteField = value;
                    this.RaisePropertyChanged("CorreoElectronicoAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionAdquiriente {
            get {
                return this.DireccionAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionAdquirienteField, value) != true)) {
                    this.DireccionAdquirienteField = value;
                    this.RaisePropertyChanged("DireccionAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionSucursal {
            get {
                return this.DireccionSucursalField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionSucursalField, value) != true)) {
                    this.DireccionSucursalField = value;
                    this.RaisePropertyChanged("DireccionSucursal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FacturaReferencia {
            get {
                return this.FacturaReferenciaField;
            }
            set {
                if ((object.ReferenceEquals(this.FacturaReferenciaField, value) != true)) {
                    this.FacturaReferenciaField = value;
                    this.RaisePropertyChanged("FacturaReferencia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaFacturaNota {
            get {
                return this.FechaFacturaNotaField;
            }
            set {
                if ((this.FechaFacturaNotaField.Equals(value) != true)) {
                    this.FechaFacturaNotaField = value;
                    this.RaisePropertyChanged("FechaFacturaNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IdEmpresaCliente {
            get {
                return this.IdEmpresaClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.IdEmpresaClienteField, value) != true)) {
                    this.IdEmpresaClienteField = value;
                    this.RaisePropertyChanged("IdEmpresaCliente");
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
        public short IdModulo {
            get {
                return this.IdModuloField;
            }
            set {
                if ((this.IdModuloField.Equals(value) != true)) {
                    this.IdModuloField = value;
                    this.RaisePropertyChanged("IdModulo");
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
        public string IdentificacionAdquiriente {
            get {
                return this.IdentificacionAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.IdentificacionAdquirienteField, value) != true)) {
                    this.IdentificacionAdquirienteField = value;
                    this.RaisePropertyChanged("IdentificacionAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Items[] Items {
            get {
                return this.ItemsField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemsField, value) != true)) {
                    this.ItemsField = value;
                    this.RaisePropertyChanged("Items");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginEmpleado {
            get {
                return this.LoginEmpleadoField;
            }
            set {
                if ((object.ReferenceEquals(this.LoginEmpleadoField, value) != true)) {
                    this.LoginEmpleadoField = value;
                    this.RaisePropertyChanged("LoginEmpleado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombresAdquiriente {
            get {
                return this.NombresAdquirienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombresAdquirienteField, value) != true)) {
                    this.NombresAdquirienteField = value;
                    this.RaisePropertyChanged("NombresAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroFacturaNota {
            get {
                return this.NumeroFacturaNotaField;
            }
            set {
                if ((this.NumeroFacturaNotaField.Equals(value) != true)) {
                    this.NumeroFacturaNotaField = value;
                    this.RaisePropertyChanged("NumeroFacturaNota");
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
        public byte RegimenAdquiriente {
            get {
                return this.RegimenAdquirienteField;
            }
            set {
                if ((this.RegimenAdquirienteField.Equals(value) != true)) {
                    this.RegimenAdquirienteField = value;
                    this.RaisePropertyChanged("RegimenAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Resoluciones ResolucionDIAN {
            get {
                return this.ResolucionDIANField;
            }
            set {
                if ((object.ReferenceEquals(this.ResolucionDIANField, value) != true)) {
                    this.ResolucionDIANField = value;
                    this.RaisePropertyChanged("ResolucionDIAN");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte TipoEmpresaCliente {
            get {
                return this.TipoEmpresaClienteField;
            }
            set {
                if ((this.TipoEmpresaClienteField.Equals(value) != true)) {
                    this.TipoEmpresaClienteField = value;
                    this.RaisePropertyChanged("TipoEmpresaCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoFacturaNota {
            get {
                return this.TipoFacturaNotaField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoFacturaNotaField, value) != true)) {
                    this.TipoFacturaNotaField = value;
                    this.RaisePropertyChanged("TipoFacturaNota");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte TipoIdentificacionAdquiriente {
            get {
                return this.TipoIdentificacionAdquirienteField;
            }
            set {
                if ((this.TipoIdentificacionAdquirienteField.Equals(value) != true)) {
                    this.TipoIdentificacionAdquirienteField = value;
                    this.RaisePropertyChanged("TipoIdentificacionAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte TipoPersonaAdquiriente {
            get {
                return this.TipoPersonaAdquirienteField;
            }
            set {
                if ((this.TipoPersonaAdquirienteField.Equals(value) != true)) {
                    this.TipoPersonaAdquirienteField = value;
                    this.RaisePropertyChanged("TipoPersonaAdquiriente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalBaseImponible {
            get {
                return this.TotalBaseImponibleField;
            }
            set {
                if ((this.TotalBaseImponibleField.Equals(value) != true)) {
                    this.TotalBaseImponibleField = value;
                    this.RaisePropertyChanged("TotalBaseImponible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalImporteBruto {
            get {
                return this.TotalImporteBrutoField;
            }
            set {
                if ((this.TotalImporteBrutoField.Equals(value) != true)) {
                    this.TotalImporteBrutoField = value;
                    this.RaisePropertyChanged("TotalImporteBruto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ValorIVA {
            get {
                return this.ValorIVAField;
            }
            set {
                if ((this.ValorIVAField.Equals(value) != true)) {
                    this.ValorIVAField = value;
                    this.RaisePropertyChanged("ValorIVA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ValorTotalFacturaNota {
            get {
                return this.ValorTotalFacturaNotaField;
            }
            set {
                if ((this.ValorTotalFacturaNotaField.Equals(value) != true)) {
                    this.ValorTotalFacturaNotaField = value;
                    this.RaisePropertyChanged("ValorTotalFacturaNota");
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
}
