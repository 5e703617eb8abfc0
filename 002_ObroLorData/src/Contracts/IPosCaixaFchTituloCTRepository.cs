/*
 * Declares a decimal sequence source, Inserir, a decimal amount per agenteId and posId, and reads
 * by agenteId or caixaId.
 */
using ObroLor.Data.Dtos;
using ObroLor.Data.Models;
using System.Collections.Generic;

namespace ObroLor.Data.Contracts
{
    public interface IPosCaixaFchTituloCTRepository
    {
        decimal GetNewSequence();
        void Inserir(PosCaixaFchTituloCTModel model);
        decimal GetValorBoletoEmAbertoSemTaxa(decimal agenteId, decimal posId);
        /// <summary>
        /// Returns IEnumerable of BoletoEmAbertoDto, so callers needing Count or indexing must copy
        /// it into a list first.
        /// </summary>
        IEnumerable<BoletoEmAbertoDto> GetBoletoEmAberto(decimal agenteId);
        PosCaixaFchTituloCTModel GetBoletoPorCaixaId(decimal caixaId);
    }
}
