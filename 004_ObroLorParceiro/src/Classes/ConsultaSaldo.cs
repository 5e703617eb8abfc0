/*
 * Reads a card's balance through one of two Oracle stored procedures, returning values through ref
 * parameters and a result code taken from vRETORNO. consultarSaldo looks up by card and an
 * optional application code. consultarSaldoCPF looks up by card and CPF and also returns a second,
 * nullable VT balance and date. Each method moves a pos counter forward as it goes. When a step
 * fails, the rethrown message ends with "Passo" and the last value reached, which locates the
 * failing step.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using static ObroLor.Parceiro.Classes.Dominio;

namespace ObroLor.Parceiro.Classes
{
    public class ConsultaSaldo
    {
        /// <summary>
        /// valorSaldo and dataHoraSaldo are filled from the procedure only on Sucesso. For any
        /// other code they become 0 and the current local time, so callers must check the return
        /// value before trusting them.
        /// </summary>
        public DomCodigoRetorno consultarSaldo(string codCartao, Int32? codAplicacao, ref decimal valorSaldo, ref DateTime dataHoraSaldo)
        {
            Int32 pos = 0;
            // A missing "cnxVTMANAGER" connection string makes ConnectionStrings return null, so
            // this line throws a NullReferenceException. That happens outside the try, so the
            // message carries no step number.
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                pos = 1;
                using (OracleCommand cmd = new OracleCommand())
                {
                    pos = 2;
                    try
                    {
                        pos = 3;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECCONSULTASALDO";
                        cmd.Connection = cnx;
                        // If opening the connection fails, pos is still 3 and the message ends "
                        // Passo3".
                        cnx.Open();

                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vCODCARTAO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vCODAPLICACAO", OracleType.Number).Direction = ParameterDirection.Input;
                        pos = 4;
                        cmd.Parameters.Add("vSALDO", OracleType.Number).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vDATASALDO", OracleType.DateTime).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;
                        pos = 5;
                        cmd.Parameters["vCODCARTAO"].Value = codCartao;
                        // When codAplicacao is null, vCODAPLICACAO is still declared but no value
                        // is assigned to it.
                        if (codAplicacao != null)
                            cmd.Parameters["vCODAPLICACAO"].Value = codAplicacao;
                        cmd.ExecuteNonQuery();
                        pos = 6;
                        DomCodigoRetorno retorno = (DomCodigoRetorno)Convert.ToInt32(cmd.Parameters["vRETORNO"].Value);
                        pos = 7;
                        if (retorno == DomCodigoRetorno.Sucesso)
                        {
                            pos = 8;
                            // The unboxing cast only works when the output is a boxed decimal. A
                            // database null here throws InvalidCastException, reported as Passo8.
                            valorSaldo = (decimal)cmd.Parameters["vSALDO"].Value;
                            pos = 9;
                            dataHoraSaldo = (DateTime)cmd.Parameters["vDATASALDO"].Value;
                            pos = 10;
                        }
                        else
                        {
                            pos = 11;
                            valorSaldo = 0;
                            pos = 12;
                            dataHoraSaldo = DateTime.Now;
                            pos = 13;
                        }
                        pos = 14;
                        return retorno;
                    }
                    catch (Exception ex)
                    {
                        // Only ex.Message is kept: its inner exceptions, type and stack trace are
                        // dropped from the new exception.
                        throw new Exception(ex.Message + " Passo" + pos.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Unlike consultarSaldo, this method copies every output whatever the return code. Each
        /// empty output falls back to a default: the main balance becomes 0, its date becomes the
        /// current time, and the VT balance and date become null. A caller can therefore tell a
        /// missing VT balance apart from a zero balance.
        /// </summary>
        public DomCodigoRetorno consultarSaldoCPF(string codCartao, string cpf, ref decimal valorSaldo, ref DateTime dataHoraSaldo, ref decimal? valorSaldoVT, ref DateTime? dataHoraSaldoVT)
        {
            Int32 pos = 0;
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                pos = 1;
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {
                        pos = 2;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECCONSULTASALDOCPF";
                        cmd.Connection = cnx;
                        cnx.Open();
                        pos = 3;
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vCODCARTAO", OracleType.VarChar, 20).Direction = ParameterDirection.Input;
                        // CPF is sent as text of up to 11 characters.
                        cmd.Parameters.Add("vCPF", OracleType.VarChar, 11).Direction = ParameterDirection.Input;
                        pos = 4;
                        cmd.Parameters.Add("vSALDO", OracleType.Number).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vDATASALDO", OracleType.DateTime).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vSALDOVT", OracleType.Number).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vDATASALDOVT", OracleType.DateTime).Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;
                        pos = 5;
                        cmd.Parameters["vCODCARTAO"].Value = codCartao;
                        cmd.Parameters["vCPF"].Value = cpf;
                        pos = 6;
                        cmd.ExecuteNonQuery();
                        pos = 7;
                        // DBNull.Value.ToString() returns an empty string, so a database null
                        // fails this test and takes the default branch instead of failing the
                        // cast.
                        if (cmd.Parameters["vSALDO"].Value != null && !string.IsNullOrEmpty(cmd.Parameters["vSALDO"].Value.ToString()))
                        {
                            pos = 8;
                            valorSaldo = (decimal)cmd.Parameters["vSALDO"].Value;
                        }
                        else
                        {
                            pos = 9;
                            valorSaldo = 0;
                        }
                        if (cmd.Parameters["vDATASALDO"].Value != null && !string.IsNullOrEmpty(cmd.Parameters["vDATASALDO"].Value.ToString()))
                        {
                            pos = 10;
                            dataHoraSaldo = (DateTime)cmd.Parameters["vDATASALDO"].Value;
                        }
                        else
                        {
                            pos = 11;
                            dataHoraSaldo = DateTime.Now;
                        }
                        if (cmd.Parameters["vSALDOVT"].Value != null && !string.IsNullOrEmpty(cmd.Parameters["vSALDOVT"].Value.ToString()))
                        {
                            pos = 12;
                            valorSaldoVT = (decimal)cmd.Parameters["vSALDOVT"].Value;
                        }
                        else
                        {
                            pos = 13;
                            valorSaldoVT = null;
                        }
                        if (cmd.Parameters["vDATASALDOVT"].Value != null && !string.IsNullOrEmpty(cmd.Parameters["vDATASALDOVT"].Value.ToString()))
                        {
                            pos = 14;
                            dataHoraSaldoVT = (DateTime)cmd.Parameters["vDATASALDOVT"].Value;
                        }
                        else
                        {
                            pos = 15;
                            dataHoraSaldoVT = null;
                        }
                        pos = 16;
                        // vRETORNO is read last, so even a non-success code arrives with the ref
                        // parameters already filled from whatever the procedure set.
                        DomCodigoRetorno retorno = (DomCodigoRetorno)Convert.ToInt32(cmd.Parameters["vRETORNO"].Value);
                        pos = 17;
                        return retorno;
                    }
                    catch (Exception ex)
                    {
                        // On failure, pos tells how far it got; for example, Passo12 means the VT
                        // balance value could not be cast to decimal.
                        throw new Exception(ex.Message + " Passo" + pos.ToString());
                    }
                }
            }
        }
    }
}
