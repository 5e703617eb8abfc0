/*
 * Hands out the integration clients from one object: each property builds its client on first read
 * and returns that same instance on every later read of this object. The backing fields start null
 * and are never reset, so a client lives as long as the UnitOfWorkAPI holding it. Separate
 * UnitOfWorkAPI objects do not share clients.
 */
using ObroLor.Data.WebServices;
using ObroLor.Integration;
using ObroLor.Integration.BancoBrasil;
using ObroLor.Integration.BancoBrasil.Contracts;
using ObroLor.Integration.BigPag;
using ObroLor.Integration.BigPag.Contracts;
using ObroLor.Integration.ClearSale.Contracts;
using ObroLor.Integration.Notificacao;
using ObroLor.Integration.Notificacao.Contracts;
using ObroLor.Integration.PayZen.Contracts;
using ObroLor.Integration.RecargaParceiro;
using ObroLor.Integration.RecargaParceiro.Contracts;
using ObroLor.Integration.TeleIn;
using ObroLor.Integration.TeleIn.Contracts;
using ObroLor.Integration.Zenvia;
using ObroLor.Integration.Zenvia.Contracts;

namespace ObroLor.Integration
{
    public class UnitOfWorkAPI : IUnitOfWorkAPI
    {
        private IPayZenAPI _PayZenAPI = null;
        private IRecargaParceiroAPI _RecargaParceiroAPI = null;
        private IZenviaAPI _ZenviaAPI = null;
        private IBancoBrasilAPI _BancoBrasilAPI = null;
        private IClearSaleAPI _ClearSaleAPI = null;
        private ITeleInAPI _TeleInAPI = null;
        private IBigPagApi _BigPagAPI = null;
        private INotificacaoApi _NotificacaoApi = null;

        public IPayZenAPI PayZenAPI
        {
            get
            {
                if (_PayZenAPI == null)
                    _PayZenAPI = new PayZenAPI();
                return _PayZenAPI;
            }
        }

        public IRecargaParceiroAPI RecargaParceiroAPI
        {
            get
            {
                // Builds RecargaParceiroAPI, not the RecargaParceiroRestAPI in
                // ObroLor.Data.WebServices, so calls made through this property do not use that
                // REST client.
                if (_RecargaParceiroAPI == null)
                    _RecargaParceiroAPI = new RecargaParceiroAPI();
                return _RecargaParceiroAPI;
            }
        }

        public IZenviaAPI ZenviaAPI
        {
            get
            {
                // ZenviaAPI reads its settings only when SendSMS runs, so creating it here needs
                // no configuration.
                if (_ZenviaAPI == null)
                    _ZenviaAPI = new ZenviaAPI();
                return _ZenviaAPI;
            }
        }

        public IBancoBrasilAPI BancoBrasilAPI
        {
            get
            {
                if (_BancoBrasilAPI == null)
                    _BancoBrasilAPI = new BancoBrasilAPI();
                return _BancoBrasilAPI;
            }
        }

        public IClearSaleAPI ClearSaleAPI
        {
            get
            {
                if (_ClearSaleAPI == null)
                    _ClearSaleAPI = new ClearSaleAPI();
                return _ClearSaleAPI;
            }
        }

        public ITeleInAPI TeleInAPI
        {
            get
            {
                // Likewise, TeleInAPI reads telein_url only inside GetOperadora.
                if (_TeleInAPI == null)
                    _TeleInAPI = new TeleInAPI();
                return _TeleInAPI;
            }
        }

        public IBigPagApi BigPagApi
        {
            get
            {
                if (_BigPagAPI == null)
                    _BigPagAPI = new BigPagApi();
                return _BigPagAPI;
            }
        }

        public INotificacaoApi NotificacaoApi
        {
            get
            {
                if (_NotificacaoApi == null)
                    _NotificacaoApi = new NotificacaoApi();
                return _NotificacaoApi;
            }
        }
    }
}
