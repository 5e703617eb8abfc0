/*
 * Builds one database connection whose class is named in configuration, opens it, and hands it to
 * every repository it creates. All repositories taken from one instance therefore issue their SQL
 * on the same connection. Each repository property builds its object on first read and returns
 * that cached object afterwards. BeginTransaction, Commit and Rollback act on the shared
 * connection, and Dispose releases it, so a caller creates the unit, uses its repositories,
 * optionally wraps those calls in a transaction, and disposes the unit at the end.
 */
using System;

namespace ObroLor.Data
{
    /// <summary>
    /// Constructing an instance already opens a connection, so Dispose must be called to release it
    /// even if no repository is ever read.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// The one connection passed to every repository below. It is set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly Utils.Contracts.IBaseConnection _Connection;

        /// <summary>
        /// Backing fields for the lazy repository properties. Each stays null until its property is
        /// first read, and afterwards holds the instance returned on every later read.
        /// </summary>
        private Contracts.IClienteRepository _ClienteRepository;
        private Contracts.IUsuarioRepository _UsuarioRepository;
        private Contracts.ICartaoTransporteRepository _CartaoTransporteRepository;
        private Contracts.IFormaPagamentoRepository _FormaPagamentoRepository;
        private Contracts.IRecargaRepository _RecargaRepository;
        private Contracts.IRecargaCartaoTransporteRepository _RecargaCartaoTransporteRepository;
        private Contracts.IRecargaBoletoRepository _RecargaBoletoRepository;
        private Contracts.IBancoRepository _BancoRepository;
        private Contracts.IBandeiraRepository _BandeiraRepository;
        private Contracts.IPerguntaRepository _PerguntaRepository;
        private Contracts.ITermoUsoRepository _TermoUsoRepository;

        private Contracts.IContaBancariaRepository _ContaBancariaRepository;
        private Contracts.IContaBancariaDestRepository _ContaBancariaDestRepository;

        /// <summary>
        /// None of these fields is set in the constructor, so a unit that never reads a given
        /// property never builds that repository.
        /// </summary>
        private Contracts.IAtmLogRepository _AtmLogRepository;
        private Contracts.IAtmRepository _AtmRepository;
        private Contracts.IAtmCartaoRepository _AtmCartaoRepository;
        private Contracts.IAtmCaixaRepository _AtmCaixaRepository;
        private Contracts.IAtmTransacaoRepository _AtmTransacaoRepository;
        private Contracts.IAtmTransacaoCTRepository _AtmTransacaoCTRepository;
        private Contracts.IAtmTransacaoTEFRepository _AtmTransacaoTEFRepository;
        private Contracts.IAtmTransacaoDinRepository _AtmTransacaoDinRepository;
        private Contracts.IAtmSangriaRepository _AtmSangriaRepository;
        private Contracts.IAtmComissaoRepository _AtmComissaoRepository;
        private Contracts.IAtmTransacaoCelRepository _AtmTransacaoCelRepository;

        private Contracts.IPosUsuarioRepository _PosUsuarioRepository;
        private Contracts.IPosCaixaRepository _PosCaixaRepository;
        private Contracts.IPosCaixaTranCTRepository _PosCaixaTranCTRepository;
        private Contracts.IPosCaixaFchCTRepository _PosCaixaFchCTRepository;
        private Contracts.IPosAgenteCfgCTRepository _PosAgenteCfgCTRepository;
        private Contracts.IPosMovRepository _PosMovRepository;
        private Contracts.IPosCaixaFchTituloCTRepository _PosCaixaFchTituloCTRepository;
        private Contracts.IPosCaixaFchReceberRepository _PosCaixaFchReceberRepository;
        private Contracts.IPosAgenteRepository _PosAgenteRepository;

        private Contracts.IAtmTransacaoPixRepository _AtmTransacaoPixRepository;

        private Contracts.IAtmImpressaoRepository _AtmImpressaoRepository;

        private Contracts.IAtmLogPosRepository _AtmLogPosRepository;

        /// <summary>
        /// Reads the connectionClass app setting on every access. A missing key makes the
        /// AppSettings indexer return null, and ToString then throws NullReferenceException.
        /// </summary>
        private string _AssemblyName => System.Configuration.ConfigurationManager.AppSettings["connectionClass"].ToString();

        public UnitOfWork()
        {
            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or the core library. When the name does not resolve it returns null, which
            // makes CreateInstance throw ArgumentNullException.
            Type type = Type.GetType(this._AssemblyName);
            // The configured class needs a public parameterless constructor. If it does not
            // implement IBaseConnection, the as cast yields null and the Open call below throws
            // NullReferenceException.
            _Connection = Activator.CreateInstance(type) as Utils.Contracts.IBaseConnection;

            // Opening here gives every repository a live connection. The insert and update methods
            // of AtmCartaoRepository, AtmLogRepository and AtmSangriaRepository rely on this,
            // since they call no Open of their own.
            _Connection.Open();
        }

        /// <summary>
        /// Every repository property follows this pattern. On first read it constructs the
        /// repository around the shared connection and caches it in its field. Later reads return
        /// that same object, so anything a repository keeps inside itself lasts for the life of
        /// this unit.
        /// </summary>
        public Contracts.IClienteRepository ClienteRepository
        {
            get
            {
                if (_ClienteRepository == null)
                    _ClienteRepository = new Repository.ClienteRepository(_Connection);
                return _ClienteRepository;
            }
        }

        public Contracts.IUsuarioRepository UsuarioRepository
        {
            get
            {
                if (_UsuarioRepository == null)
                    _UsuarioRepository = new Repository.UsuarioRepository(_Connection);
                return _UsuarioRepository;
            }
        }

        public Contracts.ICartaoTransporteRepository CartaoTransporteRepository
        {
            get
            {
                if (_CartaoTransporteRepository == null)
                    _CartaoTransporteRepository = new Repository.CartaoTransporteRepository(_Connection);
                return _CartaoTransporteRepository;
            }
        }

        public Contracts.IFormaPagamentoRepository FormaPagamentoRepository
        {
            get
            {
                if (_FormaPagamentoRepository == null)
                    _FormaPagamentoRepository = new Repository.FormaPagamentoRepository(_Connection);
                return _FormaPagamentoRepository;
            }
        }

        public Contracts.IRecargaRepository RecargaRepository
        {
            get
            {
                if (_RecargaRepository == null)
                    _RecargaRepository = new Repository.RecargaRepository(_Connection);
                return _RecargaRepository;
            }
        }

        public Contracts.IRecargaCartaoTransporteRepository RecargaCartaoTransporteRepository
        {
            get
            {
                if (_RecargaCartaoTransporteRepository == null)
                    _RecargaCartaoTransporteRepository = new Repository.RecargaCartaoTransporteRepository(_Connection);
                return _RecargaCartaoTransporteRepository;
            }
        }
        public Contracts.IRecargaBoletoRepository RecargaBoletoRepository
        {
            get
            {
                if (_RecargaBoletoRepository == null)
                    _RecargaBoletoRepository = new Repository.RecargaBoletoRepository(_Connection);
                return _RecargaBoletoRepository;
            }
        }

        public Contracts.IBancoRepository BancoRepository
        {
            get
            {
                if (_BancoRepository == null)
                    _BancoRepository = new Repository.BancoRepository(_Connection);
                return _BancoRepository;
            }
        }

        public Contracts.IBandeiraRepository BandeiraRepository
        {
            get
            {
                if (_BandeiraRepository == null)
                    _BandeiraRepository = new Repository.BandeiraRepository(_Connection);
                return _BandeiraRepository;
            }
        }

        public Contracts.IPerguntaRepository PerguntaRepository
        {
            get
            {
                if (_PerguntaRepository == null)
                    _PerguntaRepository = new Repository.PerguntaRepository(_Connection);
                return _PerguntaRepository;
            }
        }

        public Contracts.ITermoUsoRepository TermoUsoRepository
        {
            get
            {
                if (_TermoUsoRepository == null)
                    _TermoUsoRepository = new Repository.TermoUsoRepository(_Connection);
                return _TermoUsoRepository;
            }
        }

        public Contracts.IContaBancariaRepository ContaBancariaRepository
        {
            get
            {
                if (_ContaBancariaRepository == null)
                    _ContaBancariaRepository = new Repository.ContaBancariaRepository(_Connection);
                return _ContaBancariaRepository;
            }
        }

        public Contracts.IContaBancariaDestRepository ContaBancariaDestRepository
        {
            get
            {
                if (_ContaBancariaDestRepository == null)
                    _ContaBancariaDestRepository = new Repository.ContaBancariaDestRepository(_Connection);
                return _ContaBancariaDestRepository;
            }
        }

        /// <summary>
        /// The returned repository inserts ATM_LOG rows. Take an id from its GetNewSequence first,
        /// since Insert writes whatever id the model already holds.
        /// </summary>
        public Contracts.IAtmLogRepository AtmLogRepository
        {
            get
            {
                if (_AtmLogRepository == null)
                    _AtmLogRepository = new Repository.AtmLogRepository(_Connection);
                return _AtmLogRepository;
            }
        }

        public Contracts.IAtmRepository AtmRepository
        {
            get
            {
                if (_AtmRepository == null)
                    _AtmRepository = new Repository.AtmRepository(_Connection);
                return _AtmRepository;
            }
        }

        /// <summary>
        /// The returned object covers ATMCARTAO lookups, the password check, and the password and
        /// token updates, all issued against the shared connection.
        /// </summary>
        public Contracts.IAtmCartaoRepository AtmCartaoRepository
        {
            get
            {
                if (_AtmCartaoRepository == null)
                    _AtmCartaoRepository = new Repository.AtmCartaoRepository(_Connection);
                return _AtmCartaoRepository;
            }
        }

        /// <summary>
        /// AtmCaixaRepository finds the ATM's caixa row whose DATAENCERRAMENTO is still NULL, and
        /// returns null when there is none.
        /// </summary>
        public Contracts.IAtmCaixaRepository AtmCaixaRepository
        {
            get
            {
                if (_AtmCaixaRepository == null)
                    _AtmCaixaRepository = new Repository.AtmCaixaRepository(_Connection);
                return _AtmCaixaRepository;
            }
        }

        public Contracts.IAtmTransacaoRepository AtmTransacaoRepository
        {
            get
            {
                if (_AtmTransacaoRepository == null)
                    _AtmTransacaoRepository = new Repository.AtmTransacaoRepository(_Connection);
                return _AtmTransacaoRepository;
            }
        }

        public Contracts.IAtmTransacaoCTRepository AtmTransacaoCTRepository
        {
            get
            {
                if (_AtmTransacaoCTRepository == null)
                    _AtmTransacaoCTRepository = new Repository.AtmTransacaoCTRepository(_Connection);
                return _AtmTransacaoCTRepository;
            }
        }

        public Contracts.IAtmTransacaoTEFRepository AtmTransacaoTEFRepository
        {
            get
            {
                if (_AtmTransacaoTEFRepository == null)
                    _AtmTransacaoTEFRepository = new Repository.AtmTransacaoTEFRepository(_Connection);
                return _AtmTransacaoTEFRepository;
            }
        }

        public Contracts.IAtmTransacaoDinRepository AtmTransacaoDinRepository
        {
            get
            {
                if (_AtmTransacaoDinRepository == null)
                    _AtmTransacaoDinRepository = new Repository.AtmTransacaoDinRepository(_Connection);
                return _AtmTransacaoDinRepository;
            }
        }

        /// <summary>
        /// Its Find gives back an unfilled model rather than null for an unknown id, so callers of
        /// this repository check contents instead of null.
        /// </summary>
        public Contracts.IAtmSangriaRepository AtmSangriaRepository
        {
            get
            {
                if (_AtmSangriaRepository == null)
                    _AtmSangriaRepository = new Repository.AtmSangriaRepository(_Connection);
                return _AtmSangriaRepository;
            }
        }

        public Contracts.IAtmComissaoRepository AtmComissaoRepository
        {
            get
            {
                if (_AtmComissaoRepository == null)
                    _AtmComissaoRepository = new Repository.AtmComissaoRepository(_Connection);
                return _AtmComissaoRepository;
            }
        }

        public Contracts.IAtmTransacaoCelRepository AtmTransacaoCelRepository
        {
            get
            {
                if (_AtmTransacaoCelRepository == null)
                    _AtmTransacaoCelRepository = new Repository.AtmTransacaoCelRepository(_Connection);
                return _AtmTransacaoCelRepository;
            }
        }

        public Contracts.IPosUsuarioRepository PosUsuarioRepository
        {
            get
            {
                if (_PosUsuarioRepository == null)
                    _PosUsuarioRepository = new Repository.PosUsuarioRepository(_Connection);
                return _PosUsuarioRepository;
            }
        }

        public Contracts.IPosCaixaRepository PosCaixaRepository
        {
            get
            {
                if (_PosCaixaRepository == null)
                    _PosCaixaRepository = new Repository.PosCaixaRepository(_Connection);
                return _PosCaixaRepository;
            }
        }

        public Contracts.IPosCaixaTranCTRepository PosCaixaTranCTRepository
        {
            get
            {
                if (_PosCaixaTranCTRepository == null)
                    _PosCaixaTranCTRepository = new Repository.PosCaixaTranCTRepository(_Connection);
                return _PosCaixaTranCTRepository;
            }
        }

        public Contracts.IPosCaixaFchCTRepository PosCaixaFchCTRepository
        {
            get
            {
                if (_PosCaixaFchCTRepository == null)
                    _PosCaixaFchCTRepository = new Repository.PosCaixaFchCTRepository(_Connection);
                return _PosCaixaFchCTRepository;
            }
        }
     
        public Contracts.IPosAgenteCfgCTRepository PosAgenteCfgCTRepository
        {
            get
            {
                if (_PosAgenteCfgCTRepository == null)
                    _PosAgenteCfgCTRepository = new Repository.PosAgenteCfgCTRepository(_Connection);
                return _PosAgenteCfgCTRepository;
            }
        }

        public Contracts.IPosMovRepository PosMovRepository
        {
            get
            {
                if (_PosMovRepository == null)
                    _PosMovRepository = new Repository.PosMovRepository(_Connection);
                return _PosMovRepository;
            }
        }

        public Contracts.IPosCaixaFchTituloCTRepository PosCaixaFchTituloCTRepository
        {
            get
            {
                if (_PosCaixaFchTituloCTRepository == null)
                    _PosCaixaFchTituloCTRepository = new Repository.PosCaixaFchTituloCTRepository(_Connection);
                return _PosCaixaFchTituloCTRepository;
            }
        }

        public Contracts.IPosCaixaFchReceberRepository PosCaixaFchReceberRepository
        {
            get
            {
                if (_PosCaixaFchReceberRepository == null)
                    _PosCaixaFchReceberRepository = new Repository.PosCaixaFchReceberRepository(_Connection);
                return _PosCaixaFchReceberRepository;
            }
        }

        public Contracts.IPosAgenteRepository PosAgenteRepository
        {
            get
            {
                if (_PosAgenteRepository == null)
                    _PosAgenteRepository = new Repository.PosAgenteRepository(_Connection);
                return _PosAgenteRepository;
            }
        }

        public Contracts.IAtmTransacaoPixRepository AtmTransacaoPixRepository
        {
            get
            {
                if (_AtmTransacaoPixRepository == null)
                    _AtmTransacaoPixRepository = new Repository.AtmTransacaoPixRepository(_Connection);
                return _AtmTransacaoPixRepository;
            }
        }

        /// <summary>
        /// AtmImpressaoRepository reads one RECPOS_IMPRESSAO row by id and yields null when it is
        /// absent.
        /// </summary>
        public Contracts.IAtmImpressaoRepository AtmImpressaoRepository
        {
            get
            {
                if (_AtmImpressaoRepository == null)
                    _AtmImpressaoRepository = new Repository.AtmImpressaoRepository(_Connection);
                return _AtmImpressaoRepository;
            }
        }

        public Contracts.IAtmLogPosRepository AtmLogPosRepository
        {
            get
            {
                if (_AtmLogPosRepository == null)
                    _AtmLogPosRepository = new Repository.AtmLogPosRepository(_Connection);
                return _AtmLogPosRepository;
            }
        }

        /// <summary>
        /// Starts a transaction on the shared connection. Every repository from this unit holds
        /// that same connection object, so statements they issue until Commit or Rollback go to the
        /// connection the transaction was begun on.
        /// </summary>
        public void BeginTransaction()
        {
            _Connection.BeginTransaction();
        }

        /// <summary>
        /// Delegates to the shared connection, closing whatever transaction BeginTransaction opened
        /// there.
        /// </summary>
        public void Commit()
        {
            _Connection.CommitTransaction();
        }

        /// <summary>
        /// Also delegates to the shared connection. How a call with no transaction open behaves is
        /// decided by the connection class alone.
        /// </summary>
        public void Rollback()
        {
            _Connection.RollbackTransaction();
        }

        /// <summary>
        /// Disposes the shared connection. The cached repository fields are not cleared, so
        /// properties read afterwards return the same repositories, which still hold the disposed
        /// connection.
        /// </summary>
        public void Dispose()
        {
            _Connection.Dispose();
        }
    }
}
