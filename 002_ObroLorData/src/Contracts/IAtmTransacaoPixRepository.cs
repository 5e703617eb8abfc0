/*
 * Declares Pix transaction records reachable by decimal atmTransacao_Id or by string
 * integration_id, with a decimal sequence source, Insert and Update.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoPixRepository
    {
        AtmTransacaoPixModel GetByAtmTransacaoId(decimal atmTransacao_Id);
        decimal GetNewSequence();
        void Insert(AtmTransacaoPixModel model);
        void Update(AtmTransacaoPixModel model);
        AtmTransacaoPixModel GetByIntegrationId(string integration_id);
    }
}
