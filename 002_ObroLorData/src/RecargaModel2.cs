/*
 * Carries the fields of one recarga row as settable properties with no behaviour of its own.
 */
using System;

public class RecargaModel2
{
    public decimal RecargaId { get; set; }

    public decimal ClienteId { get; set; }

    public decimal UsuarioId { get; set; }

    /// <summary>
    /// The nullable members, this one included, let a row with no payment form, bank account, score
    /// or client authorization hold null rather than zero.
    /// </summary>
    public decimal? FormaPagamentoId { get; set; }

    public decimal? ContaBancariaId { get; set; }

    public decimal? ContaBancariaDestId { get; set; }

    public Int32 Boleto { get; set; }

    public DateTime DataHora { get; set; }

    public decimal Total { get; set; }

    public string Transacao { get; set; }

    public string TransacaoUuId { get; set; }

    public string Autorizacao { get; set; }

    public string Erro { get; set; }

    public Int32 Situacao { get; set; }

    public string ClearSaleCode { get; set; }

    public string ClearSaleStatus { get; set; }

    public decimal? ClearSaleScore { get; set; }

    public decimal? AutorizacaoClienteId { get; set; }

    public DateTime? AutorizacaoDataHora { get; set; }
}
