namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidarRecargaResponse", WrapperNamespace="http://www.parceiro.example/recargaoffline", IsWrapped=true)]
    public partial class ValidarRecargaResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.parceiro.example/recargaoffline", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ValidarRecargaResult;
        
        /// <remarks/>
        public ValidarRecargaResponse() {
        }
        
        /// <remarks/>
        public ValidarRecargaResponse(string ValidarRecargaResult) {
            this.ValidarRecargaResult = ValidarRecargaResult;
        }
    }
}
