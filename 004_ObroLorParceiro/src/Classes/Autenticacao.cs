/*
 * Checks a partner's credentials against the database by calling the SPMNTRECAUTENTICACAO stored
 * procedure and returns the result code it reports. The caller passes user, password and
 * timestamp. When the code is Sucesso, the procedure's user and partner ids are copied into the
 * ref arguments; otherwise those arguments keep whatever the caller put in them.
 */
using static ObroLor.Parceiro.Classes.Dominio;
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Web;


namespace ObroLor.Parceiro.Classes
{
    public class Autenticacao
    {
        public DomCodigoRetorno autenticarUsuario(string usuario, string senha, DateTime dataHora, ref int idUsuario, ref int idParceiro)
        {
            // A new connection is opened on each call, and both using blocks dispose it and the
            // command when the method returns or throws.
            using (OracleConnection cnxVTM = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand cmdVTM = new OracleCommand())
                {
                    try
                    {
                        cmdVTM.CommandType = CommandType.StoredProcedure;
                        cmdVTM.CommandText = "SPMNTRECAUTENTICACAO";
                        cmdVTM.Connection = cnxVTM;

                        cnxVTM.Open();

                        // The parameter names must match the procedure's declared parameters.
                        // usuario and senha are declared with sizes 20 and 50.
                        cmdVTM.Parameters.Clear();
                        cmdVTM.Parameters.Add("vUSUARIO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmdVTM.Parameters.Add("vSENHA", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        cmdVTM.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;

                        cmdVTM.Parameters.Add("vIDUSUARIO", OracleType.Int32).Direction = ParameterDirection.Output;
                        cmdVTM.Parameters.Add("vIDPARCEIRO", OracleType.Int32).Direction = ParameterDirection.Output;
                        cmdVTM.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;

                        cmdVTM.Parameters["vUSUARIO"].Value = usuario;
                        cmdVTM.Parameters["vSENHA"].Value = senha;
                        cmdVTM.Parameters["vDATAHORA"].Value = dataHora;

                        cmdVTM.ExecuteNonQuery();

                        // vRETORNO is read first; the two id outputs are converted only when it
                        // equals Sucesso, so an empty id on a failed login is never converted.
                        DomCodigoRetorno codigo = (DomCodigoRetorno)Convert.ToInt32(cmdVTM.Parameters["vRETORNO"].Value);

                        if (codigo == DomCodigoRetorno.Sucesso)
                        {
                            idUsuario = Convert.ToInt32(cmdVTM.Parameters["vIDUSUARIO"].Value);
                            idParceiro = Convert.ToInt32(cmdVTM.Parameters["vIDPARCEIRO"].Value);
                        }

                        return codigo;
                    }
                    catch (Exception ex)
                    {
                        // Rethrows as a plain Exception with the message; the original is kept
                        // as the inner exception.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
