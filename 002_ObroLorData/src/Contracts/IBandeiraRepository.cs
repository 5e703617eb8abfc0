/*
 * Declares read-only BandeiraModel access: lookup by decimal id and a full collection.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IBandeiraRepository
    {
        BandeiraModel Find(decimal id);

        ICollection<BandeiraModel> Get();
    }
}
