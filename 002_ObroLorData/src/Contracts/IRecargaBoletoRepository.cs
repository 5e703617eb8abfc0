/*
 * Declares RecargaBoletoModel lookup by decimal id, a list for a recargaId, a decimal sequence
 * source and Insert.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IRecargaBoletoRepository
    {
        RecargaBoletoModel Find(decimal id);

        ICollection<RecargaBoletoModel> GetByRecargaId(decimal recargaId);

        decimal GetNewSequence();

        void Insert(RecargaBoletoModel model);
    }
}
