/*
 * Declares read-only BancoModel access: lookup by decimal id and a full collection.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IBancoRepository
    {
        BancoModel Find(decimal id);

        ICollection<BancoModel> Get();
    }
}
