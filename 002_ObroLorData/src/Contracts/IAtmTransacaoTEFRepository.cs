/*
 * Declares a decimal sequence source and an Insert for AtmTransacaoTEFModel records.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoTEFRepository
    {
        decimal GetNewSequence();

        void Insert(AtmTransacaoTEFModel model);
    }
}
