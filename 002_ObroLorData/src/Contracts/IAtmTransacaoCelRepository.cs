/*
 * Declares Cel rows tied to a decimal atmTransacao_Id: one lookup that also needs cel_Numero, a
 * list of every row for that id, and Insert.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IAtmTransacaoCelRepository
    {
        AtmTransacaoCelModel Find(decimal atmTransacao_Id, string cel_Numero);

        List<AtmTransacaoCelModel> GetByAtmTransacao_Id(decimal atmTransacao_Id);

        void Insert(AtmTransacaoCelModel model);
    }
}
