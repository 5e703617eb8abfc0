/*
 * Declares RecargaCartaoTransporteModel lookup by decimal id, a list for a recargaId, a decimal
 * sequence source and Insert.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IRecargaCartaoTransporteRepository
    {
        RecargaCartaoTransporteModel Find(decimal id);

        ICollection<RecargaCartaoTransporteModel> GetByRecargaId(decimal recargaId);

        decimal GetNewSequence();

        void Insert(RecargaCartaoTransporteModel model);
    }
}
