/*
 * Declares a decimal sequence source and an Insert for AtmLogPosModel records.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmLogPosRepository
    {
        decimal GetNewSequence();

        void Insert(AtmLogPosModel model);
    }
}
