/*
 * Declares RecargaModel lookup by decimal id, listing per usuarioId or by situation and type, a
 * decimal sequence source, Insert and Update.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;
using System.Data.OracleClient;

namespace ObroLor.Data.Contracts
{
    public interface IRecargaRepository
    {
        RecargaModel Find(decimal id);
        
        ICollection<RecargaModel> Get(decimal usuarioId);

        /// <summary>
        /// Filters on both enums together; passing their default values selects Aguardando with
        /// CartaoCredito, both 0.
        /// </summary>
        ICollection<RecargaModel> GetBySituacao(RecargaSituacao recargaSituacao, RecargaTipo recargaTipo);

        decimal GetNewSequence();

        void Insert(RecargaModel model);

        void Update(RecargaModel model);
    }
}
