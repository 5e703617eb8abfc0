/*
 * Declares one lookup that returns an AtmCaixaModel for a given integer atm_id.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmCaixaRepository
    {
        AtmCaixaModel FindCurrent(int atm_id);
    }
}
