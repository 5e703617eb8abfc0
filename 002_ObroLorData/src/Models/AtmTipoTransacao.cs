namespace ObroLor.Data.Models
{
    /// <summary>
    /// TIPOTRANSACAO of ATMCOMISSAO_CONFIG / ATMCOMISSAO_DET: 1 = recharges, 2 = cash-box fees.
    /// </summary>
    public enum AtmTipoTransacao
    {
        TarifasTransacao = 1,
        TarifasCofre
    }
}
