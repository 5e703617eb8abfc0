namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidarRecarga2Response", WrapperNamespace="http://www.parceiro.example/recargaoffline", IsWrapped=true)]
    public partial class ValidarRecarga2Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.parceiro.example/recargaoffline", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ValidarRecarga2Result;
        
        /// <remarks/>
        public ValidarRecarga2Response() {
        }
        
        /// <remarks/>
        public ValidarRecarga2Response(string ValidarRecarga2Result) {
            this.ValidarRecarga2Result = ValidarRecarga2Result;
        }
    }
}
