/*
 * Declares a single lookup of a PosAgenteModel by decimal id.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosAgenteRepository
    {
        PosAgenteModel Find(decimal id);
    }
}
