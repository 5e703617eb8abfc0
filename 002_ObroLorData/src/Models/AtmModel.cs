/*
 * Every property of this BaseModel carries a BaseColumn name and is a plain auto-property. The
 * properties include int and string identity fields, two decimal coordinates, many int settings
 * and limits, and a group of Bobina-named values. No invariant between members is enforced here,
 * so any cross-field rule belongs to the code that reads or fills the model.
 */
namespace ObroLor.Data.Models
{
    public class AtmModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("ATM_ID")]
        public int Atm_Id { get; set; }
        [Utils.Attributes.BaseColumn("NOME")]
        public string Nome { get; set; }
        [Utils.Attributes.BaseColumn("IDPAIS")]
        public int IdPais { get; set; }
        [Utils.Attributes.BaseColumn("UF")]
        public string Uf { get; set; }
        [Utils.Attributes.BaseColumn("IDMUNICIPIO")]
        public int IdMunicipio { get; set; }
        [Utils.Attributes.BaseColumn("LOGRADOURO")]
        public string Logradouro { get; set; }
        [Utils.Attributes.BaseColumn("NUMERO")]
        public string Numero { get; set; }
        [Utils.Attributes.BaseColumn("BAIRRO")]
        public string Bairro { get; set; }
        [Utils.Attributes.BaseColumn("COMPLEMENTO")]
        public string Complemento { get; set; }
        [Utils.Attributes.BaseColumn("CEP")]
        public string Cep { get; set; }
        /// <summary>
        /// Lat and Lng are decimal, so bound values keep exact decimal digits rather than binary
        /// floating-point ones.
        /// </summary>
        [Utils.Attributes.BaseColumn("LAT")]
        public decimal Lat { get; set; }
        [Utils.Attributes.BaseColumn("LNG")]
        public decimal Lng { get; set; }
        [Utils.Attributes.BaseColumn("SERIAL")]
        public string Serial { get; set; }
        [Utils.Attributes.BaseColumn("IDPARCEIRO")]
        public int IdParceiro { get; set; }
        [Utils.Attributes.BaseColumn("IDUSUARIO")]
        public int IdUsuario { get; set; }
        /// <summary>
        /// RecDin through RecPix, and the later RecDinCel group, are int rather than bool. Any
        /// numeric value the source holds therefore arrives unchanged instead of being reduced to
        /// true or false.
        /// </summary>
        [Utils.Attributes.BaseColumn("RECDIN")]
        public int RecDin { get; set; }
        [Utils.Attributes.BaseColumn("RECDEB")]
        public int RecDeb { get; set; }
        [Utils.Attributes.BaseColumn("RECCRED")]
        public int RecCred { get; set; }
        [Utils.Attributes.BaseColumn("RECPIX")]
        public int RecPix { get; set; }
        /// <summary>
        /// Nothing here checks that ValMinSangria stays at or below ValMaxSangria. Code comparing
        /// an amount against these limits must not assume they are ordered.
        /// </summary>
        [Utils.Attributes.BaseColumn("VALMINSANGRIA")]
        public decimal ValMinSangria { get; set; }
        [Utils.Attributes.BaseColumn("VALMAXSANGRIA")]
        public decimal ValMaxSangria { get; set; }
        [Utils.Attributes.BaseColumn("SITUACAO")]
        public int Situacao { get; set; }
        [Utils.Attributes.BaseColumn("RECDINCEL")]
        public int RecDinCel { get; set; }
        [Utils.Attributes.BaseColumn("RECDEBCEL")]
        public int RecDebCel { get; set; }
        [Utils.Attributes.BaseColumn("RECCREDCEL")]
        public int RecCredCel { get; set; }
        [Utils.Attributes.BaseColumn("TIPODISP")]
        public int TipoDisp { get; set; }
        [Utils.Attributes.BaseColumn("INTEGRADORTEF")]
        public int IntegradorTEF { get; set; }
        [Utils.Attributes.BaseColumn("POSTELASEMPRELIGADA")]
        public int POSTelaSempreLigada { get; set; }
        [Utils.Attributes.BaseColumn("POSRECIBOCLIENTE")]
        public int POSReciboCliente { get; set; }
        /// <summary>
        /// This is the only nullable member of the class, so an absent value stays null rather than
        /// 0. The property name also does not echo its attribute string USUARIOAUT_ID.
        /// </summary>
        [Utils.Attributes.BaseColumn("USUARIOAUT_ID")]
        public decimal? UsuarioAutonomoId { get; set; }
        [Utils.Attributes.BaseColumn("TEMPO_SESSAO")]
        public int TempoSessao { get; set; }
        [Utils.Attributes.BaseColumn("TAMANHO_BOBINA")]
        public int TamanhoBobina { get; set; }        
        /// <summary>
        /// The property is named ContImpressao, but its attribute string is CONT_BOBINA. Search by
        /// that string when tracing where this value is read or written.
        /// </summary>
        [Utils.Attributes.BaseColumn("CONT_BOBINA")]
        public int ContImpressao { get; set; }
        [Utils.Attributes.BaseColumn("SUPORTE_CELULAR")]
        public string SuporteCelular { get; set; }
        [Utils.Attributes.BaseColumn("SUPORTE_EMAIL")]
        public string SuporteEmail { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN_BOBINA")]
        public string TokenBobina { get; set; }
        [Utils.Attributes.BaseColumn("PERC_ALERTA_BOBINA")]
        public int PercentualAlertaBobina { get; set; }
        [Utils.Attributes.BaseColumn("SENHA_TROCA_BOBINA")]
        public string SenhaTrocaBobina { get; set; }
        /// <summary>
        /// AlertaBobina1 and AlertaBobinaFim are the only bool members here, while the other
        /// numeric members are int or decimal. Source values bound to these two must convert to
        /// bool.
        /// </summary>
        [Utils.Attributes.BaseColumn("ALERTA_BOBINA_1")]
        public bool AlertaBobina1 { get; set; }
        [Utils.Attributes.BaseColumn("ALERTA_BOBINA_FIM")]
        public bool AlertaBobinaFim { get; set; }
        
    }
}
