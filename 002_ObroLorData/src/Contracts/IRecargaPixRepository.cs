using ObroLor.Data.Models;
using System;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    /// <summary>
    /// Repositório de PIX
    /// </summary>
    public interface IRecargaPixRepository
    {
        /// <summary>
        /// Retorna o próximo valor de sequencia
        /// </summary>
        decimal GetNewSequence();

        /// <summary>
        /// Retorna as PIX de uma recarga
        /// </summary>
        ICollection<RecargaPixModel> GetByRecargaId(decimal recargaId);

        /// <summary>
        /// Grava uma PIX
        /// </summary>
        void Insert(RecargaPixModel model);

        /// <summary>
        /// Retorna os dados da PIX com identificador = x
        /// </summary>
        RecargaPixModel GetByIntegracaoId(string integracaoId);

        /// <summary>
        /// Atualiza os dados de uma PIX
        /// </summary>   
        void Update(RecargaPixModel recargaPix);

        /// <summary>
        /// Retorna as PIX expiradas
        /// </summary>
        ICollection<RecargaPixModel> GetRecargaPixExpiradas(DateTime dataHora);
    }
}
