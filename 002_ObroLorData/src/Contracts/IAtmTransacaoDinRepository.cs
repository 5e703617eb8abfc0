/*
 * Declares Insert for AtmTransacaoDinModel and a per-ATM list read that returns a different type,
 * AtmCofreDinModel.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoDinRepository
    {
        void Insert(AtmTransacaoDinModel model);

        List<AtmCofreDinModel> GetAtmCofreCedulas(int atm_Id);
    }
}
