/*
 * Declares a single lookup of an AtmImpressaoModel by integer impressaoId.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmImpressaoRepository
    {
        AtmImpressaoModel Find(int impressaoId);
    }
}
