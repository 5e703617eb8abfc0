/*
 * Single access point that exposes eight integration clients as read-only properties, so a caller
 * holding one IUnitOfWorkAPI reaches every external contract. Only getters are declared, so how
 * and when each client is created is left to the implementing class.
 */
using ObroLor.Integration.BancoBrasil.Contracts;
using ObroLor.Integration.BigPag.Contracts;
using ObroLor.Integration.ClearSale.Contracts;
using ObroLor.Integration.Notificacao.Contracts;
using ObroLor.Integration.PayZen.Contracts;
using ObroLor.Integration.RecargaParceiro.Contracts;
using ObroLor.Integration.TeleIn.Contracts;
using ObroLor.Integration.Zenvia.Contracts;

namespace ObroLor.Integration
{
    public interface IUnitOfWorkAPI
    {
        IPayZenAPI PayZenAPI { get; }
        IRecargaParceiroAPI RecargaParceiroAPI { get; }
        IZenviaAPI ZenviaAPI { get; }
        IBancoBrasilAPI BancoBrasilAPI { get; }
        IClearSaleAPI ClearSaleAPI { get; }
        ITeleInAPI TeleInAPI { get; }
        IBigPagApi BigPagApi { get; }
        INotificacaoApi NotificacaoApi { get; }
    }
}
