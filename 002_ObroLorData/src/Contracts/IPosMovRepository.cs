/*
 * Declares an int identificador and a decimal sequence source, balance reads per agente and POS or
 * per agente alone, Inserir, and Consolidar.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosMovRepository
    {
        /// <summary>
        /// Returns int while GetNewSequence below returns decimal, so the two values have different
        /// types.
        /// </summary>
        int GetNewIdentificador();
        decimal GetNewSequence();

        decimal GetSaldo(decimal agenteId, decimal posId);

        void Inserir(PosMovModel model);

        void Consolidar(decimal agenteId, decimal posId);

        decimal GetSaldoAgente(decimal agenteId);
    }
}
