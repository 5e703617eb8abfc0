/*
 * Declares read-only ContaBancariaDestModel access; unlike IContaBancariaRepository, its Get takes
 * no usuarioId.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IContaBancariaDestRepository
    {
        ContaBancariaDestModel Find(decimal id);

        ICollection<ContaBancariaDestModel> Get();
    }
}
