namespace ObroLor.Integration.ObroLorWsdl
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfirmarRecarga_Ret", Namespace="http://www.transportes.example/recargaoffline")]
    [System.SerializableAttribute()]
    public class ConfirmarRecarga_Ret : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int codigo_RetField;
        
        private System.DateTime dataHora_RetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string uuid_RetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string msgOriginal_RetField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int codigo_Ret {
            get {
                return this.codigo_RetField;
            }
            set {
                if ((this.codigo_RetField.Equals(value) != true)) {
                    this.codigo_RetField = value;
                    this.RaisePropertyChanged("codigo_Ret");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime dataHora_Ret {
            get {
                return this.dataHora_RetField;
            }
            set {
                if ((this.dataHora_RetField.Equals(value) != true)) {
                    this.dataHora_RetField = value;
                    this.RaisePropertyChanged("dataHora_Ret");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string uuid_Ret {
            get {
                return this.uuid_RetField;
            }
            set {
                if ((object.ReferenceEquals(this.uuid_RetField, value) != true)) {
                    this.uuid_RetField = value;
                    this.RaisePropertyChanged("uuid_Ret");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string msgOriginal_Ret {
            get {
                return this.msgOriginal_RetField;
            }
            set {
                if ((object.ReferenceEquals(this.msgOriginal_RetField, value) != true)) {
                    this.msgOriginal_RetField = value;
                    this.RaisePropertyChanged("msgOriginal_Ret");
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
