/*
 * Contract that creates Requisicao objects in two variants and turns one into a Resposta through
 * RegistrarBoleto.
 */
using ObroLor.Integration.BancoBrasil.Models;

namespace ObroLor.Integration.BancoBrasil.Contracts
{
    public interface IBancoBrasilAPI
    {
        Requisicao NewRequisicao();

        Requisicao NewRequisicaoPos();

        Resposta RegistrarBoleto(Requisicao requisicao);
    }
}
