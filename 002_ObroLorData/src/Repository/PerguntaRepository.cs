/*
 * Loads questions and answers from RECAPP_PERGUNTA into PerguntaModel objects, either one row by
 * id or all rows, through the shared connection. Each query opens the connection first, then reads
 * through a data reader that is disposed when its using block ends.
 */
using ObroLor.Data.Contracts;
using ObroLor.Data.Models;
using ObroLor.Utils.Contracts;
using System.Collections.Generic;

namespace ObroLor.Data.Repository
{
    public class PerguntaRepository : IPerguntaRepository
    {
        #region Construtores

        protected readonly IBaseConnection Connection;

        private readonly string _SelectCommand = "SELECT PERGUNTA_ID, PERGUNTA, RESPOSTA FROM RECAPP_PERGUNTA WHERE 1 = 1";

        public PerguntaRepository(IBaseConnection connection)
        {
            Connection = connection;
        }

        #endregion

        /// <summary>
        /// Retorna a entidade pergunta do banco de dados
        /// Tabela: RECAPP_PERGUNTA
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PerguntaModel Find(decimal id)
        {
            var entity = new PerguntaModel();
            Connection.Open();
            using (var dados = Connection.ExecuteDataReader(_SelectCommand + " AND PERGUNTA_ID = " + id.ToString()))
            {
                // With no matching row the new, empty model is still returned, never null.
                if (dados.Read())
                    entity.Load(dados);
            }
            return entity;
        }

        /// <summary>
        /// Retorna lista de perguntas
        /// Tabela: RECAPP_PERGUNTA
        /// </summary>
        /// <returns></returns>
        public ICollection<PerguntaModel> Get()
        {
            var collection = new List<PerguntaModel>();
            Connection.Open();

            // No filter is added, so every row of the table is listed, in whatever order the
            // database returns them.
            using (var dados = Connection.ExecuteDataReader(_SelectCommand))
            {
                while (dados.Read())
                {
                    var entity = new PerguntaModel();
                    entity.Load(dados);
                    collection.Add(entity);
                }
            }
            return collection;
        }
    }
}
