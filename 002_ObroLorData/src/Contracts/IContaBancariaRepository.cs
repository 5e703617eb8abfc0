/*
 * Declares create, read, update and delete for ContaBancariaModel, listing by decimal usuarioId,
 * with a decimal sequence source; Update and Delete take the whole model.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IContaBancariaRepository
    {
        ContaBancariaModel Find(decimal id);

        ICollection<ContaBancariaModel> Get(decimal usuarioId);

        decimal GetNewSequence();

        void Insert(ContaBancariaModel model);

        void Update(ContaBancariaModel model);

        void Delete(ContaBancariaModel model);
    }
}
