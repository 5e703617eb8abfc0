namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RealizarRecargaResponse", WrapperNamespace="http://www.parceiro.example/recargaoffline", IsWrapped=true)]
    public partial class RealizarRecargaResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.parceiro.example/recargaoffline", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RealizarRecargaResult;
        
        /// <remarks/>
        public RealizarRecargaResponse() {
        }
        
        /// <remarks/>
        public RealizarRecargaResponse(string RealizarRecargaResult) {
            this.RealizarRecargaResult = RealizarRecargaResult;
        }
    }
}
