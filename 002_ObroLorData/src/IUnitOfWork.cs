/*
 * Groups the data layer's repositories behind one disposable object together with
 * BeginTransaction, Commit and Rollback. Callers reach each repository through a property, do
 * their reads and writes, then call Commit or Rollback; the interface itself enforces no call
 * order. Because it extends IDisposable, it can sit in a using block so Dispose runs when the
 * block ends, even when an exception is thrown.
 */
using ObroLor.Data.Contracts;
using System;
using System.Data.OracleClient;

namespace ObroLor.Data
{
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Every property is get-only, so a caller can read but not replace a repository through
        /// this interface.
        /// </summary>
        IClienteRepository ClienteRepository { get; }

        IUsuarioRepository UsuarioRepository { get; }

        ICartaoTransporteRepository CartaoTransporteRepository { get; }

        IFormaPagamentoRepository FormaPagamentoRepository { get; }

        IRecargaRepository RecargaRepository { get; }

        IRecargaCartaoTransporteRepository RecargaCartaoTransporteRepository { get; }

        IRecargaBoletoRepository RecargaBoletoRepository { get; }

        IBancoRepository BancoRepository { get; }

        IBandeiraRepository BandeiraRepository { get; }

        IPerguntaRepository PerguntaRepository { get; }

        ITermoUsoRepository TermoUsoRepository { get; }

        IContaBancariaRepository ContaBancariaRepository { get; }

        IContaBancariaDestRepository ContaBancariaDestRepository { get; }

        IAtmLogRepository AtmLogRepository { get; }

        IAtmTransacaoDinRepository AtmTransacaoDinRepository { get; }

        IAtmRepository AtmRepository { get; }

        IAtmCartaoRepository AtmCartaoRepository { get; }

        IAtmCaixaRepository AtmCaixaRepository { get; }

        IAtmTransacaoRepository AtmTransacaoRepository { get; }

        IAtmTransacaoCTRepository AtmTransacaoCTRepository { get; }
        
        IAtmTransacaoTEFRepository AtmTransacaoTEFRepository { get; }

        IAtmSangriaRepository AtmSangriaRepository { get; }

        IAtmComissaoRepository AtmComissaoRepository { get; }

        IAtmTransacaoCelRepository AtmTransacaoCelRepository { get; }

        IPosUsuarioRepository PosUsuarioRepository { get; }

        IPosCaixaRepository PosCaixaRepository { get; }

        IPosCaixaTranCTRepository PosCaixaTranCTRepository { get; }

        IPosCaixaFchCTRepository PosCaixaFchCTRepository { get; }

        IPosAgenteCfgCTRepository PosAgenteCfgCTRepository { get; }

        IPosMovRepository PosMovRepository { get; }

        IPosCaixaFchTituloCTRepository PosCaixaFchTituloCTRepository { get; }

        IPosCaixaFchReceberRepository PosCaixaFchReceberRepository { get; }

        IPosAgenteRepository PosAgenteRepository { get; }

        IAtmTransacaoPixRepository AtmTransacaoPixRepository { get; }

        IAtmImpressaoRepository AtmImpressaoRepository { get; }

        IAtmLogPosRepository AtmLogPosRepository { get; }

        /// <summary>
        /// Declared with no parameters and no return value, so any connection or isolation choice
        /// belongs to the implementation.
        /// </summary>
        void BeginTransaction();

        void Commit();

        /// <summary>
        /// Takes no arguments, so a caller that catches an exception after BeginTransaction can
        /// call it before disposal.
        /// </summary>
        void Rollback();
    }
}
