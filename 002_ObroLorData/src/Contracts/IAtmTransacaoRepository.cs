/*
 * Declares the ATM transaction store: lookup by decimal id, decimal totals per integer ATM id, the
 * last confirmed transaction by serial number, Insert and Update.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoRepository
    {
        AtmTransacaoModel Find(decimal atmTransacao_Id);

        decimal GetAtmCofreValue(int atm_Id);

        decimal GetAtmTransacaoValueWithOutComissao(int atm_Id, int idParceiro, int tipoTransacao, bool Din, bool Deb);

        AtmTransacaoModel GetLastTransactionConfirm(string serialNumber);

        decimal GetNewSequence();

        void Insert(AtmTransacaoModel model);

        void Update(AtmTransacaoModel model);

        /// <summary>
        /// This and SetAtmComissao_Id are keyed by integer atm_Id rather than a transaction id,
        /// with the new id passed as decimal.
        /// </summary>
        void SetAtmSangria_Id(int atm_Id, decimal atmSangria_Id);

        void SetAtmComissao_Id(int atm_Id, decimal atmComissao_Id);

        void UpdateToCredito(decimal atmTransacao_Id);

        /// <summary>
        /// Takes decimal ids while other methods take int atm_Id; an int converts implicitly to
        /// decimal, the reverse needs a cast, and the result offers only enumeration.
        /// </summary>
        IEnumerable<AtmTransacaoModel> GetTransacaoCaixaPorAtmIdCaixaId(decimal atmId, decimal caixaId);
    }
}
