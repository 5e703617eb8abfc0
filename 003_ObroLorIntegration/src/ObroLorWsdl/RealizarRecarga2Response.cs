namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RealizarRecarga2Response", WrapperNamespace="http://www.parceiro.example/recargaoffline", IsWrapped=true)]
    public partial class RealizarRecarga2Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.parceiro.example/recargaoffline", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RealizarRecarga2Result;
        
        /// <remarks/>
        public RealizarRecarga2Response() {
        }
        
        /// <remarks/>
        public RealizarRecarga2Response(string RealizarRecarga2Result) {
            this.RealizarRecarga2Result = RealizarRecarga2Result;
        }
    }
}
