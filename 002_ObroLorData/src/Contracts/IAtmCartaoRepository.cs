/*
 * Declares reads and writes for AtmCartaoModel records keyed by a decimal numeroInterno, plus a
 * list read for an integer idParceiro.
 */
using ObroLor.Data.Models;
using System;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IAtmCartaoRepository
    {
        AtmCartaoModel Find(decimal numeroInterno);
        List<AtmCartaoModel> FindAtivoByIdParceiro(int idParceiro);
        /// <summary>
        /// Returns a bool, while the Usuario and PosUsuario password checks return a model.
        /// </summary>
        bool CheckPassword(decimal numeroInterno, string password);
        void SetPassword(decimal numeroInterno, string password);
        void SetToken(decimal numeroInterno, string token_Numero, DateTime token_DataVal);
    }
}
