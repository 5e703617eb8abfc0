/*
 * Declares a decimal sequence source and an Inserir for PosCaixaFchCTModel records.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosCaixaFchCTRepository
    {
        decimal GetNewSequence();

        void Inserir(PosCaixaFchCTModel model);
    }
}
