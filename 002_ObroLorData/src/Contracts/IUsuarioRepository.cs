/*
 * Declares UsuarioModel lookups by id, cpf, celular or email, each returning a model, plus a
 * decimal sequence source, Insert and several update methods.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IUsuarioRepository
    {
        UsuarioModel Find(decimal id);

        ICollection<UsuarioModel> Get();

        UsuarioModel ExistCpf(string cpf);

        UsuarioModel ExistCelular(string celular);

        UsuarioModel ExistEmail(string email);

        /// <summary>
        /// Returns a model rather than a bool; the four Update methods each take the whole model,
        /// so which fields each one writes is left to the implementation.
        /// </summary>
        UsuarioModel CheckPassword(string login, string senha);

        decimal GetNewSequence();

        void Insert(UsuarioModel model);

        void Update(UsuarioModel model);

        void UpdatePassword(UsuarioModel model);

        void UpdateToken(UsuarioModel model);

        void UpdateActive(UsuarioModel model);
    }
}
