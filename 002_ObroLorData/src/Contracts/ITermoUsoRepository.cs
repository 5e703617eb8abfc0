/*
 * Declares read-only TermoUsoModel access: lookup by decimal id and a full collection.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface ITermoUsoRepository
    {
        TermoUsoModel Find(decimal id);

        ICollection<TermoUsoModel> Get();
    }
}
