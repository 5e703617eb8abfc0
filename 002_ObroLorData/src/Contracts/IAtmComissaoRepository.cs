/*
 * Declares a config read by idParceiro and tipoTransacao, a decimal sequence source, and two
 * Insert overloads chosen by argument type.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmComissaoRepository
    {
        AtmComissaoConfigModel GetAtmComissaoConfigParceiro(int idParceiro, int tipoTransacao);

        decimal GetNewSequence();

        void Insert(AtmComissaoModel model);

        void Insert(AtmComissaoDetModel model);
    }
}
