/*
 * Declares read-only PerguntaModel access: lookup by decimal id and a full collection.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IPerguntaRepository
    {
        PerguntaModel Find(decimal id);

        ICollection<PerguntaModel> Get();
    }
}
