/*
 * Declares the card-service operations that CuiabaCardAPI implements over HTTP: card and card-user
 * lookups, looking up a recharge by transaction number and product code and checking whether it
 * was used, the recharge catalogue, and recording a receipt.
 */
using ObroLor.Integration.CuiabaCard.Models;
using System;

namespace ObroLor.Integration.CuiabaCard.Contracts
{
    public interface ICuiabaCardAPI
    {
        CartaoModel GetCardByExternalNumber(string externalNumber);
        CartaoModel GetCardByInternalNumber(string internalNumber);
        CardUserModel GetCardUserByExternalNumber(string externalNumber);
        RecargaCuiabaCardModel GetRecarga(decimal ptm_trannbr, decimal pd_code);
        bool GetRecargaJaUtilizada(decimal ptm_trannbr, decimal pd_code);

        bool IncluirRecibo(decimal idrecibo, decimal idterminal, int iss_id, int cd_id, decimal crd_snr,
            int pp_code, int qtd_dias, decimal valor, int origem, DateTime datarecarga, DateTime datavalidold, DateTime datavalidnew, decimal usr_id, decimal ci_id, int app_id, decimal ciapp_seqnbr);
        RechargeModel[] GetRecharges();
    }
}
