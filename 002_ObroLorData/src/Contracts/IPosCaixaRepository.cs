/*
 * Declares PosCaixaModel lookup by id, Abrir and Fechar writes, a decimal sequence source, and a
 * ParcialCaixaDto summary for a caixaId.
 */
using ObroLor.Data.Dtos;
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosCaixaRepository
    {
        PosCaixaModel Find(decimal id);

        /// <summary>
        /// All three ids are decimal, so swapped arguments still compile; the order is agenteId,
        /// usuarioId, posId.
        /// </summary>
        PosCaixaModel GetCaixaAbertoByAgenteUsuario(decimal agenteId, decimal usuarioId, decimal posId);

        void Abrir(PosCaixaModel model);

        void Fechar(PosCaixaModel model);

        decimal GetNewSequence();

        ParcialCaixaDto ParcialCaixa(decimal caixaId);
    }
}
