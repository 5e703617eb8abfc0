/*
 * Declares a decimal sequence source, a decimal amount read per agenteId and posId, and Inserir
 * for PosCaixaFchReceberModel.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosCaixaFchReceberRepository
    {
        decimal GetNewSequence();

        decimal GetValorReceberEmAberto(decimal agenteId, decimal posId);

        void Inserir(PosCaixaFchReceberModel model);

        /// <summary>
        /// Takes four decimals in the order agenteId, posId, id, identificador; swapped arguments
        /// still compile since all share one type.
        /// </summary>
        void UpdateReceberEmAberto(decimal agenteId, decimal posId, decimal id, decimal identificador);
    }
}
