/*
 * Writes RECPOS_CAIXA_FCHT rows, each holding a caixa's VALDIN, VALDEB, VALCRED and VALPIX figures
 * plus VALTOTAL and VALCOMISSAO, and hands out ids from the RECPOS_CAIXA_FCHT_ID sequence. Inserir
 * writes CaixaFchtId exactly as given, so the caller takes it from GetNewSequence first.
 */
using System;
using System.Linq;
using System.Text;
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Repository
{
    public class PosCaixaFchCTRepository : IPosCaixaFchCTRepository
    {
        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT CAIXA_FCHT_ID, CAIXA_ID, VALDIN, VALDEB, VALCRED, VALPIX, VALTOTAL, VALCOMISSAO FROM RECPOS_CAIXA_FCHT WHERE 1 = 1";

        public PosCaixaFchCTRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Every value, VALTOTAL included, is written as the model carries it; nothing is summed or
        /// derived here. The 9 values are appended in the order of the column list.
        /// </summary>
        public void Inserir(PosCaixaFchCTModel model)
        {
            StringBuilder command = new StringBuilder();

            command.Append("INSERT INTO RECPOS_CAIXA_FCHT (CAIXA_FCHT_ID, CAIXA_ID, VALDIN, VALDEB, VALCRED, VALPIX, VALTOTAL, VALCOMISSAO, IDENTIFICADOR) VALUES (");
            command.AppendFormat("{0}, ", model.CaixaFchtId);
            command.AppendFormat("{0}, ", model.CaixaId);
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDin));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValDeb));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValCred));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValPix));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValTotal));
            command.AppendFormat("{0}, ", QuoteInject.ToQuote(model.ValComissao));
            command.AppendFormat("{0}) ", model.Identificador);

            Connection.ExecuteInsert(command.ToString());
        }

        public decimal GetNewSequence()
        {
            return Connection.NextSequence("RECPOS_CAIXA_FCHT_ID");
        }
    }
}
