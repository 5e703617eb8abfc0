/*
 * Declares create, read, update and delete for FormaPagamentoModel, listing by decimal usuarioId,
 * with a decimal sequence source; Update and Delete take the whole model.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IFormaPagamentoRepository
    {
        FormaPagamentoModel Find(decimal id);

        ICollection<FormaPagamentoModel> Get(decimal usuarioId);

        decimal GetNewSequence();

        void Insert(FormaPagamentoModel model);

        void Update(FormaPagamentoModel model);

        void Delete(FormaPagamentoModel model);
    }
}
