namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarSaldoResponse", WrapperNamespace="http://www.parceiro.example/recargaoffline", IsWrapped=true)]
    public partial class ConsultarSaldoResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.parceiro.example/recargaoffline", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConsultarSaldoResult;
        
        /// <remarks/>
        public ConsultarSaldoResponse() {
        }
        
        /// <remarks/>
        public ConsultarSaldoResponse(string ConsultarSaldoResult) {
            this.ConsultarSaldoResult = ConsultarSaldoResult;
        }
    }
}
