/*
 * Declares lookup by decimal id, a decimal sequence source and Insert for AtmSangriaModel.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmSangriaRepository
    {
        AtmSangriaModel Find(decimal atmSangria_Id);

        decimal GetNewSequence();

        void Insert(AtmSangriaModel model);
    }
}
