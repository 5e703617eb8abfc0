namespace ObroLor.Integration.ObroLorWsdl {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.parceiro.example/recargaoffline", ConfigurationName="ObroLorWsdl.RecargaParceiroSoap")]
    public interface RecargaParceiroSoap {
        
        // CODEGEN: Generating message contract since the operation ValidarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ValidarRecarga", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.ValidarRecargaResponse ValidarRecarga(ObroLor.Integration.ObroLorWsdl.ValidarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation ValidarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ValidarRecarga", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.ValidarRecargaResponse> ValidarRecargaAsync(ObroLor.Integration.ObroLorWsdl.ValidarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation ValidarRecarga2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ValidarRecarga2", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.ValidarRecarga2Response ValidarRecarga2(ObroLor.Integration.ObroLorWsdl.ValidarRecarga2Request request);
        
        // CODEGEN: Generating message contract since the operation ValidarRecarga2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ValidarRecarga2", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.ValidarRecarga2Response> ValidarRecarga2Async(ObroLor.Integration.ObroLorWsdl.ValidarRecarga2Request request);
        
        // CODEGEN: Generating message contract since the operation RealizarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/RealizarRecarga", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.RealizarRecargaResponse RealizarRecarga(ObroLor.Integration.ObroLorWsdl.RealizarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation RealizarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/RealizarRecarga", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.RealizarRecargaResponse> RealizarRecargaAsync(ObroLor.Integration.ObroLorWsdl.RealizarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation RealizarRecarga2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/RealizarRecarga2", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.RealizarRecarga2Response RealizarRecarga2(ObroLor.Integration.ObroLorWsdl.RealizarRecarga2Request request);
        
        // CODEGEN: Generating message contract since the operation RealizarRecarga2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/RealizarRecarga2", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.RealizarRecarga2Response> RealizarRecarga2Async(ObroLor.Integration.ObroLorWsdl.RealizarRecarga2Request request);
        
        // CODEGEN: Generating message contract since the operation ConfirmarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConfirmarRecarga", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.ConfirmarRecargaResponse ConfirmarRecarga(ObroLor.Integration.ObroLorWsdl.ConfirmarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation ConfirmarRecarga is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConfirmarRecarga", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.ConfirmarRecargaResponse> ConfirmarRecargaAsync(ObroLor.Integration.ObroLorWsdl.ConfirmarRecargaRequest request);
        
        // CODEGEN: Generating message contract since the operation ConsultarSaldo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConsultarSaldo", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.ConsultarSaldoResponse ConsultarSaldo(ObroLor.Integration.ObroLorWsdl.ConsultarSaldoRequest request);
        
        // CODEGEN: Generating message contract since the operation ConsultarSaldo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConsultarSaldo", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.ConsultarSaldoResponse> ConsultarSaldoAsync(ObroLor.Integration.ObroLorWsdl.ConsultarSaldoRequest request);
        
        // CODEGEN: Generating message contract since the operation ConsultarSaldoCPF is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConsultarSaldoCPF", ReplyAction="*")]
        ObroLor.Integration.ObroLorWsdl.ConsultarSaldoCPFResponse ConsultarSaldoCPF(ObroLor.Integration.ObroLorWsdl.ConsultarSaldoCPFRequest request);
        
        // CODEGEN: Generating message contract since the operation ConsultarSaldoCPF is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.parceiro.example/recargaoffline/ConsultarSaldoCPF", ReplyAction="*")]
        System.Threading.Tasks.Task<ObroLor.Integration.ObroLorWsdl.ConsultarSaldoCPFResponse> ConsultarSaldoCPFAsync(ObroLor.Integration.ObroLorWsdl.ConsultarSaldoCPFRequest request);
    }
}
