/*
 * Declares a decimal sequence source and an Insert for AtmLogModel records.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmLogRepository
    {
        decimal GetNewSequence();

        void Insert(AtmLogModel model);
    }
}
