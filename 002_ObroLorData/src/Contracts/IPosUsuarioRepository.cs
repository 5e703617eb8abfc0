/*
 * Declares PosUsuarioModel lookups, Autenticar by cpf and senha, writes named Inserir, Alterar and
 * Deletar, and password and token updates taking the whole model.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IPosUsuarioRepository
    {
        PosUsuarioModel Find(decimal id);

        ICollection<PosUsuarioModel> Get();

        PosUsuarioModel Autenticar(string cpf, string senha);

        void Inserir(PosUsuarioModel model);

        void Alterar(PosUsuarioModel model);

        void Deletar(PosUsuarioModel model);

        /// <summary>
        /// Overloaded with the decimal usuarioId version below: CheckPassword("abc", s) binds here,
        /// while CheckPassword(7, s) binds there, since int converts to decimal but not to string.
        /// </summary>
        PosUsuarioModel CheckPassword(string login, string senha);

        void AlterarSenha(PosUsuarioModel model);

        void AlterarToken(PosUsuarioModel model);

        PosUsuarioModel ExistCpfCnpj(string cpf);

        /// <summary>
        /// Returns int, unlike the decimal sequence sources of the other repositories.
        /// </summary>
        int GetNewSequence();

        PosUsuarioModel CheckPassword(decimal usuarioId, string senha);
    }
}
