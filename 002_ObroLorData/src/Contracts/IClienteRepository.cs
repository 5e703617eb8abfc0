/*
 * Declares ClienteModel lookups and a password check that returns a bool for a decimal id.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IClienteRepository
    {
        ClienteModel Find(decimal id);

        ICollection<ClienteModel> Get();

        bool CheckPassword(decimal id, string password);
    }
}
