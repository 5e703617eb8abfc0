/*
 * Writes request and response log rows for four partner operations (validation, realization,
 * confirmation and balance query) through two Oracle stored procedures, SPMNTRECLOGREQUEST and
 * SPMNTRECLOGRESPONSE. Each gerarLogRequest method opens its own connection from the cnxVTMANAGER
 * connection string, sends the call's fields plus a method code taken from DomMetodo, and returns
 * the id the procedure places in the output parameter vIDRECLOGREQRET. The matching
 * gerarLogResponse method takes that id as idRecLogReq and sends it as vIDRECLOGREQ. A request
 * must therefore be logged first, and its returned id kept until the response is logged. No state
 * is held between calls: every method builds, runs and disposes its own connection and command.
 */
using static ObroLor.Parceiro.Classes.Dominio;
using System;
using System.Data;
using System.Configuration;
using System.Data.OracleClient;

namespace ObroLor.Parceiro.Classes
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls and each call is independent of
    /// the ones before it; all database work happens inside the individual methods.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Logs an incoming validation request and returns the log id that
        /// gerarLogResponseValidacao later needs. The four string arguments are checked in order
        /// before any connection is made, and the first null or empty one throws a plain Exception
        /// with its Portuguese message. For example, usuario "a" with senha "" fails at the senha
        /// check, so uuid and numeroCartao are never examined. dataHora and canal are not checked
        /// at all.
        /// </summary>
        public decimal gerarLogRequestValidacao(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int canal)
        {
            if (string.IsNullOrEmpty(usuario))
            {
                throw new Exception("O parâmetro USUARIO não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(senha))
            {
                throw new Exception("O parâmetro SENHA não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(uuid))
            {
                throw new Exception("O parâmetro UUID não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(numeroCartao))
            {
                throw new Exception("O parâmetro NUMEROCARTAO não pode ser nulo ou em branco");

            }

            // The connection string lookup sits outside the try, so a missing cnxVTMANAGER entry
            // fails here without being rewrapped by the catch below. The using blocks close the
            // connection and dispose the command on every exit path, including the return and any
            // thrown exception.
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGREQUEST";
                        cmd.Connection = cnx;

                        // The connection must be open before ExecuteNonQuery runs. Adding
                        // parameters does not need an open connection, so only this call's
                        // position before the execute matters.
                        cnx.Open();

                        cmd.Parameters.Clear();
                        // vMETODO tells the shared request procedure which operation the row
                        // belongs to. The other request methods call the same procedure with a
                        // different DomMetodo member and a different parameter list; this one has
                        // no vVALORRECARGA. Declared string sizes are 20 for the user, 50 for the
                        // password and for the partner transaction id, and 14 for the card.
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODCARTAO", OracleType.VarChar, 14).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                        // vIDRECLOGREQRET is the only output parameter and is the source of this
                        // method's return value.
                        cmd.Parameters.Add("vIDRECLOGREQRET", OracleType.Number).Direction = ParameterDirection.Output;

                        // The method code is the GetHashCode result of DomMetodo.VALIDACAO rather
                        // than a literal. Any change to how DomMetodo yields that value changes
                        // the number stored against every new validation row.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.VALIDACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vCODCARTAO"].Value = numeroCartao;
                        cmd.Parameters["vCANAL"].Value = canal;

                        cmd.ExecuteNonQuery();

                        // Output values are only populated once ExecuteNonQuery has returned, so
                        // this read must stay after it. If the procedure leaves the output empty,
                        // the value is DBNull and Convert.ToDecimal throws InvalidCastException,
                        // which the catch then wraps.
                        return Convert.ToDecimal(cmd.Parameters["vIDRECLOGREQRET"].Value);
                    }
                    catch (Exception ex)
                    {
                        // Rewraps any failure from Open through the final conversion into a plain
                        // Exception that keeps the same message and holds the original as
                        // InnerException. Callers that catch provider-specific types such as
                        // OracleException will only find them by inspecting InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs a realization (recharge) request. It runs the same four argument checks and follows
        /// the same connect, bind, execute and read-output sequence as the validation request,
        /// adding valRecarga as vVALORRECARGA. The amount is not range checked, so zero or negative
        /// values reach the procedure unchanged. The returned id is meant for
        /// gerarLogResponseRealizacao.
        /// </summary>
        public decimal gerarLogRequestRealizacao(string usuario, string senha, string uuid, DateTime dataHora, decimal valRecarga, string numeroCartao, int canal)
        {
            if (string.IsNullOrEmpty(usuario))
            {
                throw new Exception("O parâmetro USUARIO não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(senha))
            {
                throw new Exception("O parâmetro SENHA não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(uuid))
            {
                throw new Exception("O parâmetro UUID não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(numeroCartao))
            {
                throw new Exception("O parâmetro NUMEROCARTAO não pode ser nulo ou em branco");

            }

            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGREQUEST";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        // vVALORRECARGA sits between vDATAHORA and vCODCARTAO.
                        // gerarLogRequestConsultaSaldo declares this exact parameter list, so a
                        // change here usually needs the same change there.
                        cmd.Parameters.Add("vVALORRECARGA", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODCARTAO", OracleType.VarChar, 14).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDRECLOGREQRET", OracleType.Number).Direction = ParameterDirection.Output;

                        // Uses DomMetodo.REALIZACAO, the same member gerarLogResponseRealizacao
                        // sends, so a request and its response carry the same method code.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.REALIZACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vVALORRECARGA"].Value = valRecarga;
                        cmd.Parameters["vCODCARTAO"].Value = numeroCartao;
                        cmd.Parameters["vCANAL"].Value = canal;

                        cmd.ExecuteNonQuery();

                        return Convert.ToDecimal(cmd.Parameters["vIDRECLOGREQRET"].Value);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs a confirmation request. Unlike the validation and realization requests, it sends no
        /// card number or channel; it sends the action code acao and an optional cancellation
        /// reason instead. Only usuario, senha and uuid are checked for null or empty, so there are
        /// three checks here rather than four.
        /// </summary>
        public decimal gerarLogRequestConfirmacao(string usuario, string senha, string uuid, DateTime dataHora, int acao, int? motivoCancelar)
        {
            if (string.IsNullOrEmpty(usuario))
            {
                throw new Exception("O parâmetro USUARIO não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(senha))
            {
                throw new Exception("O parâmetro SENHA não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(uuid))
            {
                throw new Exception("O parâmetro UUID não pode ser nulo ou em branco");

            }

            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGREQUEST";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        // vACAO and vMOTIVOCANCELAR take the place of the card and channel
                        // parameters used by the other request methods. Both are declared as
                        // Oracle numbers.
                        cmd.Parameters.Add("vACAO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMOTIVOCANCELAR", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDRECLOGREQRET", OracleType.Number).Direction = ParameterDirection.Output;

                        cmd.Parameters["vMETODO"].Value = DomMetodo.CONFIRMACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vACAO"].Value = acao;
                        // vMOTIVOCANCELAR is always declared, but a value is written only when
                        // motivoCancelar has one. For example, acao 1 with motivoCancelar null
                        // leaves the parameter in the collection with no value assigned, while
                        // motivoCancelar 3 sends 3.
                        if (motivoCancelar != null)
                        {
                            cmd.Parameters["vMOTIVOCANCELAR"].Value = motivoCancelar;
                        }

                        cmd.ExecuteNonQuery();

                        // This id is what gerarLogResponseConfirmacao expects as idRecLogReq.
                        return Convert.ToDecimal(cmd.Parameters["vIDRECLOGREQRET"].Value);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the result of a validation. idRecLogReq ties the row to the request logged by
        /// gerarLogRequestValidacao, and codRet holds the return code. Up to five optional details
        /// describe the card: type, holder name, minimum and maximum recharge, and the original
        /// message. The same three string checks as the confirmation request run before connecting.
        /// Nothing is read back, so the method returns void.
        /// </summary>
        public void gerarLogResponseValidacao(string usuario, string senha, string uuid, DateTime dataHora, int codRet, int? tipoCartao, string nomePortCartao, decimal? valMinRec, decimal? valMaxRec, string msgOrig, decimal idRecLogReq)
        {
            if (string.IsNullOrEmpty(usuario))
            {
                throw new Exception("O parâmetro USUARIO não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(senha))
            {
                throw new Exception("O parâmetro SENHA não pode ser nulo ou em branco");

            }

            if (string.IsNullOrEmpty(uuid))
            {
                throw new Exception("O parâmetro UUID não pode ser nulo ou em branco");

            }

            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        // Response methods call a different procedure from the request methods.
                        // That procedure has no output parameter, which is why none of the
                        // gerarLogResponse methods returns a value.
                        cmd.CommandText = "SPMNTRECLOGRESPONSE";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        // vIDRECLOGREQ comes first in every response parameter list and carries
                        // the id returned by the matching request method.
                        cmd.Parameters.Add("vIDRECLOGREQ", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODRET", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vTIPOCARTAO", OracleType.Number).Direction = ParameterDirection.Input;
                        // Declared sizes here are 100 for the holder name and 500 for the original
                        // message. The other response methods use the same 500 size for
                        // vMSGORIGINAL.
                        cmd.Parameters.Add("vNOMEPORTADORCARTAO", OracleType.VarChar, 100).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vVALORMINREC", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vVALORMAXREC", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMSGORIGINAL", OracleType.VarChar, 500).Direction = ParameterDirection.Input;

                        cmd.Parameters["vIDRECLOGREQ"].Value = idRecLogReq;
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vMETODO"].Value = DomMetodo.VALIDACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vCODRET"].Value = codRet;
                        // Each optional field is written only when present. Nullable numbers are
                        // tested against null, and strings are tested with IsNullOrEmpty, so an
                        // empty nomePortCartao or msgOrig is treated exactly like null and left
                        // without a value.
                        if (tipoCartao != null)
                        {
                            cmd.Parameters["vTIPOCARTAO"].Value = tipoCartao;
                        }
                        if (!string.IsNullOrEmpty(nomePortCartao))
                        {
                            cmd.Parameters["vNOMEPORTADORCARTAO"].Value = nomePortCartao;
                        }
                        if (valMinRec != null)
                        {
                            cmd.Parameters["vVALORMINREC"].Value = valMinRec;
                        }
                        if (valMaxRec != null)
                        {
                            cmd.Parameters["vVALORMAXREC"].Value = valMaxRec;
                        }
                        if (!string.IsNullOrEmpty(msgOrig))
                        {
                            cmd.Parameters["vMSGORIGINAL"].Value = msgOrig;
                        }

                        // Nothing from the call is read back; a failure surfaces only as an
                        // exception, which the catch below wraps.
                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the result of a realization. Unlike gerarLogResponseValidacao, it performs no
        /// argument checks, so null or empty usuario, senha or uuid go straight into the parameter
        /// assignments. It carries only the common fields, codRet and the optional original
        /// message.
        /// </summary>
        public void gerarLogResponseRealizacao(string usuario, string senha, string uuid, DateTime dataHora, int codRet, string msgOrig, decimal idRecLogReq)
        {
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGRESPONSE";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        // Same parameter list as the validation response minus the card type,
                        // holder name and recharge limit fields.
                        cmd.Parameters.Add("vIDRECLOGREQ", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODRET", OracleType.Number).Direction = ParameterDirection.Input;                 
                        cmd.Parameters.Add("vMSGORIGINAL", OracleType.VarChar, 500).Direction = ParameterDirection.Input;

                        cmd.Parameters["vIDRECLOGREQ"].Value = idRecLogReq;                      
                        // Must match the code sent by gerarLogRequestRealizacao for the row
                        // identified by idRecLogReq.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.REALIZACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vCODRET"].Value = codRet;                                    
                        // An empty or null msgOrig leaves vMSGORIGINAL without a value, the same
                        // rule the validation response uses.
                        if (!string.IsNullOrEmpty(msgOrig))
                        {
                            cmd.Parameters["vMSGORIGINAL"].Value = msgOrig;
                        }

                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the result of a confirmation. It has the same shape as gerarLogResponseRealizacao
        /// and gerarLogResponseConsultaSaldo; the only difference is the method code. No arguments
        /// are checked before connecting.
        /// </summary>
        public void gerarLogResponseConfirmacao(string usuario, string senha, string uuid, DateTime dataHora, int codRet, string msgOrig, decimal idRecLogReq)
        {
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGRESPONSE";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vIDRECLOGREQ", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODRET", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMSGORIGINAL", OracleType.VarChar, 500).Direction = ParameterDirection.Input;

                        cmd.Parameters["vIDRECLOGREQ"].Value = idRecLogReq;
                        // Uses DomMetodo.CONFIRMACAO, the same member gerarLogRequestConfirmacao
                        // sends for the linked request.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.CONFIRMACAO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vCODRET"].Value = codRet;
                        // An empty message is handled like null and never written.
                        if (!string.IsNullOrEmpty(msgOrig))
                        {
                            cmd.Parameters["vMSGORIGINAL"].Value = msgOrig;
                        }

                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs a balance query request and returns the id that gerarLogResponseConsultaSaldo
        /// expects. No arguments are checked before connecting, so null or empty strings reach the
        /// parameter assignments. It takes no amount, yet it sends the full realization parameter
        /// list.
        /// </summary>
        public decimal gerarLogRequestConsultaSaldo(string usuario, string senha, string uuid, DateTime dataHora, string numeroCartao, int canal)
        {
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGREQUEST";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        // Declared so the balance query uses the same parameter list as the
                        // realization request on the shared procedure. Its value is fixed below.
                        cmd.Parameters.Add("vVALORRECARGA", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODCARTAO", OracleType.VarChar, 14).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDRECLOGREQRET", OracleType.Number).Direction = ParameterDirection.Output;

                        // DomMetodo.CONSULTASALDO is what separates these rows from realization
                        // rows that carry the same parameter list.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.CONSULTASALDO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        // Always 0, because the method has no amount argument. The procedure
                        // therefore receives a zero amount for every balance query.
                        cmd.Parameters["vVALORRECARGA"].Value = 0;
                        cmd.Parameters["vCODCARTAO"].Value = numeroCartao;
                        cmd.Parameters["vCANAL"].Value = canal;

                        cmd.ExecuteNonQuery();

                        // Read only after execution; a DBNull output makes Convert.ToDecimal throw
                        // InvalidCastException, which the catch wraps like any other failure.
                        return Convert.ToDecimal(cmd.Parameters["vIDRECLOGREQRET"].Value);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the result of a balance query, linked by idRecLogReq to the row from
        /// gerarLogRequestConsultaSaldo. Its parameter list matches the realization and
        /// confirmation responses, and only the method code differs. No arguments are checked.
        /// </summary>
        public void gerarLogResponseConsultaSaldo(string usuario, string senha, string uuid, DateTime dataHora, int codRet, string msgOrig, decimal idRecLogReq)
        {
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLOGRESPONSE";
                        cmd.Connection = cnx;

                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vIDRECLOGREQ", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMETODO", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vIDTRANSACAOPARCEIRO", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODRET", OracleType.Number).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vMSGORIGINAL", OracleType.VarChar, 500).Direction = ParameterDirection.Input;

                        cmd.Parameters["vIDRECLOGREQ"].Value = idRecLogReq;
                        // Uses the same DomMetodo member as gerarLogRequestConsultaSaldo, so the
                        // request row and its response row share a method code.
                        cmd.Parameters["vMETODO"].Value = DomMetodo.CONSULTASALDO.GetHashCode();
                        cmd.Parameters["vUSUARIO"].Value = usuario;
                        cmd.Parameters["vSENHA"].Value = senha;
                        cmd.Parameters["vIDTRANSACAOPARCEIRO"].Value = uuid;
                        cmd.Parameters["vDATAHORA"].Value = dataHora;
                        cmd.Parameters["vCODRET"].Value = codRet;
                        // As in the other response methods, an empty message is left unset rather
                        // than sent as an empty string.
                        if (!string.IsNullOrEmpty(msgOrig))
                        {
                            cmd.Parameters["vMSGORIGINAL"].Value = msgOrig;
                        }

                        // The rows-affected count returned by ExecuteNonQuery is discarded; the
                        // method completes normally whenever the procedure raises no error.
                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
