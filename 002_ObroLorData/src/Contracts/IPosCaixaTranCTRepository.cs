using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    /// <summary>
    /// Box transaction records; take the id from GetNewSequence.
    /// </summary>
    public interface IPosCaixaTranCTRepository
    {
        decimal GetNewSequence();

        void Inserir(PosCaixaTranCTModel model);
    }
}
