/*
 * Contract that sends a user, a recharge and several related strings out and returns a
 * ResponseOrder.
 */
using ObroLor.Data.Models;
using ObroLor.Integration.ClearSale.Models;

namespace ObroLor.Integration.ClearSale.Contracts
{
    public interface IClearSaleAPI
    {
        ResponseOrder Sending(UsuarioModel usuario, RecargaModel recarga, string token, string clientId, string ip, string mensagem, string detalhePedido);
    }
}
