/*
 * Contract that looks up a phone number string and returns a Telefone.
 */
using ObroLor.Integration.TeleIn.Models;

namespace ObroLor.Integration.TeleIn.Contracts
{
    public interface ITeleInAPI
    {
        Telefone GetOperadora(string fone);
    }
}
