/*
 * Declares PosAgenteTipoModel access with integer ids: lookup, full collection, and writes named
 * Inserir, Alterar and Deletar, each taking the whole model.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IPosAgenteTipoRepository
    {
        PosAgenteTipoModel Find(int id);

        ICollection<PosAgenteTipoModel> Get();

        void Inserir(PosAgenteTipoModel model);

        void Alterar(PosAgenteTipoModel model);

        void Deletar(PosAgenteTipoModel model);
    }
}
