/*
 * Handles RECPOS_CAIXA_FCHT_TIT rows, each tied to a RECPOS_CAIXA_FCHT row, which in turn belongs
 * to a RECPOS_CAIXA row. Inserir and GetNewSequence create these rows. The three queries walk
 * RECPOS_CAIXA to RECPOS_CAIXA_FCHT to RECPOS_CAIXA_FCHT_TIT through CAIXA_ID and CAIXA_FCHT_ID to
 * total unpaid amounts, list an agent's unpaid rows, or fetch the row of one caixa. PAGO = 0 marks
 * the unpaid rows in the first two queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ObroLor.Data.Connections;
using ObroLor.Data.Contracts;
using ObroLor.Data.Dtos;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Repository
{
    public class PosCaixaFchTituloCTRepository : IPosCaixaFchTituloCTRepository
    {
        protected readonly IBaseConnection Connection;

        public PosCaixaFchTituloCTRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Writes 13 columns whose values are appended in list order. The caller supplies
        /// CaixaFchtTitId from GetNewSequence and a CaixaFchtId that points at an existing
        /// RECPOS_CAIXA_FCHT row.
        /// </summary>
        public void Inserir(PosCaixaFchTituloCTModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("INSERT INTO RECPOS_CAIXA_FCHT_TIT (CAIXA_FCHT_TIT_ID, CAIXA_FCHT_ID, DATAGERACAO, DATAEMISSAO, DATAVENCIMENTO, VALORTX, VALOR, LINHA_DIGITAVEL, CODIGO_BARRA_NUMERICO, CAMINHO_BOLETO, PAGO, IDENTIFICADOR, PAGBOLCAIXA) VALUES (");
            command.AppendFormat("{0}, ", model.CaixaFchtTitId);
            command.AppendFormat("{0}, ", model.CaixaFchtId);
            // DATAGERACAO keeps the time to the second.
            command.AppendFormat("{0}, ", "TO_DATE('" + model.DataGeracao.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            // DATAEMISSAO and DATAVENCIMENTO are written as dates only, so any time part of the
            // model value is dropped.
            command.AppendFormat("{0}, ", "TO_DATE('" + model.DataEmissao.ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')");
            command.AppendFormat("{0}, ", "TO_DATE('" + model.DataVencimento.ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')");
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValorTx));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.Valor));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.LinhaDigitavel));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CodBarraNumerico));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.CaminhoBoleto));
            // PAGO is stored as given; only rows with PAGO = 0 are counted by
            // GetValorBoletoEmAbertoSemTaxa and listed by GetBoletoEmAberto.
            command.AppendFormat("{0}, ", model.Pago);
            command.AppendFormat("{0}, ", model.Identificador);
            command.AppendFormat("{0}) ", model.PagBolCaixa);

            Connection.ExecuteInsert(command.ToString());
        }

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECPOS_CAIXA_FCHT_TIT_ID");
        }

        /// <summary>
        /// Sums VALOR minus VALORTX over unpaid rows for one agent and POS. For example, unpaid
        /// rows of 110 with tax 10 and 55 with tax 5 give 100 + 50 = 150. Because T.PAGO = 0 sits
        /// in the WHERE clause, caixas with no RECPOS_CAIXA_FCHT_TIT row drop out instead of adding
        /// NULLs.
        /// </summary>
        public decimal GetValorBoletoEmAbertoSemTaxa(decimal agenteId, decimal posId)
        {
            StringBuilder command = new StringBuilder();
            // COALESCE turns an empty sum into 0, so the aggregate still returns one row and the
            // parse yields 0 when nothing matches.
            command.Append(" SELECT COALESCE(SUM(T.VALOR - T.VALORTX), 0) AS TOTAL");
            command.Append(" FROM RECPOS_CAIXA C");
            command.Append(" LEFT JOIN RECPOS_CAIXA_FCHT F ON C.CAIXA_ID = F.CAIXA_ID");
            command.Append(" LEFT JOIN RECPOS_CAIXA_FCHT_TIT T ON F.CAIXA_FCHT_ID = T.CAIXA_FCHT_ID");
            command.AppendFormat(" WHERE C.AGENTE_ID = {0} AND C.POS_ID = {1} AND T.PAGO = 0", agenteId, posId);

            using (IDataReader reader = Connection.ExecuteDataReader(command.ToString()))
            {
                if (reader.Read()) return decimal.Parse(reader["TOTAL"].ToString());
            }
            return 0.00M;
        }

        /// <summary>
        /// Lists the agent's unpaid rows across every POS, oldest DATAEMISSAO first and then by
        /// CAIXA_ID, returning an empty list when none exist. CX.POS_ID is returned under the name
        /// ATM_ID, and U.NOME is NULL when the caixa has no matching user row.
        /// </summary>
        public IEnumerable<BoletoEmAbertoDto> GetBoletoEmAberto(decimal agenteId)
        {
            List<BoletoEmAbertoDto> lstBoletos = new List<BoletoEmAbertoDto>();

            StringBuilder query = new StringBuilder();
            query.Append(" SELECT CX.CAIXA_ID,");
            query.Append("       CX.POS_ID AS ATM_ID,");
            query.Append("       TIT.CAIXA_FCHT_TIT_ID,");
            query.Append("       U.NOME,");
            query.Append("       TIT.DATAEMISSAO,");
            query.Append("       TIT.DATAVENCIMENTO,");
            query.Append("       TIT.VALOR,");
            query.Append("       TIT.LINHA_DIGITAVEL,");
            query.Append("       TIT.CODIGO_BARRA_NUMERICO,");
            // The CASE has no ELSE, so CAMINHO_BOLETO comes back NULL unless the agent's
            // configuration has PAGBOLCAIXA = 1. That includes agents with no RECPOS_AGENTE_CFGT
            // row, because the LEFT JOIN then yields NULL.
            query.Append("       CASE WHEN CF.PAGBOLCAIXA = 1 THEN TIT.CAMINHO_BOLETO END AS CAMINHO_BOLETO");
            query.Append(" FROM RECPOS_CAIXA CX");
            query.Append(" LEFT JOIN RECPOS_CAIXA_FCHT CXF ON CXF.CAIXA_ID = CX.CAIXA_ID");
            query.Append(" LEFT JOIN RECPOS_CAIXA_FCHT_TIT TIT ON TIT.CAIXA_FCHT_ID = CXF.CAIXA_FCHT_ID");
            query.Append(" LEFT JOIN RECPOS_USUARIO U ON U.USUARIO_ID = CX.USUARIO_ID");
            query.Append(" LEFT JOIN RECPOS_AGENTE_CFGT cf ON cf.AGENTE_ID = cx.AGENTE_ID");
            query.AppendFormat(" WHERE CX.AGENTE_ID = {0} AND TIT.PAGO = 0", agenteId);
            query.Append(" ORDER BY TIT.DATAEMISSAO, CX.CAIXA_ID");
            
            using (IDataReader reader = Connection.ExecuteDataReader(query.ToString()))
            {
                while (reader.Read())
                {
                    BoletoEmAbertoDto dto = new BoletoEmAbertoDto();
                    dto.Load(reader);
                    lstBoletos.Add(dto);
                }
            }

            return lstBoletos;
        }
        
        /// <summary>
        /// Returns null only when the CAIXA_ID does not exist. If the caixa exists but has no
        /// closing or RECPOS_CAIXA_FCHT_TIT row, the LEFT JOINs still return one row with every TIT
        /// column NULL, and the model is loaded from those NULLs. With several matching rows and no
        /// ORDER BY, which one is read first is not fixed.
        /// </summary>
        public PosCaixaFchTituloCTModel GetBoletoPorCaixaId(decimal caixaId)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" SELECT TIT.CAIXA_FCHT_TIT_ID, TIT.CAIXA_FCHT_ID, TIT.DATAGERACAO, TIT.DATAEMISSAO, TIT.DATAVENCIMENTO, TIT.VALORTX, TIT.VALOR, ");
            query.Append("        TIT.LINHA_DIGITAVEL, TIT.CODIGO_BARRA_NUMERICO, TIT.CAMINHO_BOLETO, TIT.PAGO, TIT.IDENTIFICADOR, TIT.PAGBOLCAIXA ");
            query.Append(" FROM RECPOS_CAIXA CX");
            query.Append(" LEFT JOIN RECPOS_CAIXA_FCHT CXF ON CXF.CAIXA_ID = CX.CAIXA_ID");
            query.Append(" LEFT JOIN RECPOS_CAIXA_FCHT_TIT TIT ON TIT.CAIXA_FCHT_ID = CXF.CAIXA_FCHT_ID");
            query.Append(" LEFT JOIN RECPOS_USUARIO U ON U.USUARIO_ID = CX.USUARIO_ID");
            query.AppendFormat(" WHERE CX.CAIXA_ID = {0}", caixaId);

            using (IDataReader reader = Connection.ExecuteDataReader(query.ToString()))
            {
                if (reader.Read())
                {
                    PosCaixaFchTituloCTModel model = new PosCaixaFchTituloCTModel();
                    model.Load(reader);
                    return model;
                }
            }
            return null;
        }
    }
}
