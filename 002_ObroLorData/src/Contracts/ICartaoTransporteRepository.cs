/*
 * Declares create, read, update and delete for CartaoTransporteModel, listing by decimal
 * usuarioId, with a decimal sequence source; Update and Delete take the whole model.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface ICartaoTransporteRepository
    {
        CartaoTransporteModel Find(decimal id);

        ICollection<CartaoTransporteModel> Get(decimal usuarioId);

        decimal GetNewSequence();

        void Insert(CartaoTransporteModel model);

        void Update(CartaoTransporteModel model);

        void Delete(CartaoTransporteModel model);
    }
}
