/*
 * Declares CT rows tied to a decimal atmTransacao_Id: one lookup that also needs ct_Numero, a list
 * of every row for that id, and Insert.
 */
using System.Collections.Generic;
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoCTRepository
    {
        AtmTransacaoCTModel Find(decimal atmTransacao_Id, string ct_Numero);

        List<AtmTransacaoCTModel> GetByAtmTransacao_Id(decimal atmTransacao_Id);

        void Insert(AtmTransacaoCTModel model);
    }
}
