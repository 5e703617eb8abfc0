/*
 * Declares AtmModel reads by id, serial or both, updates keyed by integer atm_Id, and reads of
 * bobina settings and the bilhetagem connection.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IAtmRepository
    {
        /// <summary>
        /// Overloads resolve by argument types: Find(5) binds here, Find("X") to the serial one,
        /// Find(5, "X") to the pair.
        /// </summary>
        AtmModel Find(int atm_Id);

        AtmModel Find(int atm_Id, string serial);

        AtmModel Find(string serial);

        void UpdateImpressao(int atm_Id, int contBobina);

        void UpdateTokenBobina(int atm_Id, string token);

        void UpdateAlertaBobinaFim(int atm_Id);

        void UpdateAlertaBobina1(int atm_Id);

        void UpdateTrocaBobina(int atm_Id);
        AtmModel GetAtmConfiguracoesBobina(int atm_Id);

        AtmCnxAPIBilhetagemModel GetCnxBilhetagem(int atm_Id);
    }
}
