/*
 * Declares the data shapes this API exchanges: the AtmTransacao transaction and its child records,
 * Cedula value/quantity pairs, AtmLog snapshots, AtmConfig, AtmCofre, AtmSangria, AtmCartao and
 * PosConfig. The types only hold data and run no logic. [Required] marks the fields that
 * DataAnnotations validation checks. The child records AtmTransacaoCt, AtmTransacaoCel,
 * AtmTransacaoTef and AtmTransacaoDin refer back to their transaction through AtmTransacao_Id.
 * Cedula lists are reused by AtmTransacaoDin, AtmCofre and AtmSangria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ObroLor.Api.Controllers
{
    /// <summary>
    /// Only the [Required] fields must be present. The nullable ids, CartoesTransporte, Celular,
    /// the API credentials, MotivoCancelamento and VersaoPos may be absent, so code that reads the
    /// child records has to handle null.
    /// </summary>
    public class AtmTransacao
    {
        /// <summary>
        /// On non-nullable fields such as these decimals and ints, [Required] cannot tell an
        /// omitted value from 0, because the property is never null.
        /// </summary>
        [Required]
        public decimal AtmTransacao_Id { get; set; }
        [Required]
        public int Atm_Id { get; set; }
        [Required]
        public decimal AtmCaixa_Id { get; set; }
        [Required]
        public DateTime Data { get; set; }
        [Required]
        public decimal ValDin { get; set; }
        [Required]
        public decimal ValDeb { get; set; }
        [Required]
        public decimal ValCred { get; set; }
        [Required]
        public decimal ValPix { get; set; }
        [Required]
        public int Tipo { get; set; }
        [Required]
        public int Situacao { get; set; }
        public string MotivoCancelamento { get; set; }
        [Required]
        public int IdParceiro { get; set; }
        public decimal? AtmSangria_Id { get; set; }
        public decimal? AtmComissao_Id { get; set; }
        public ICollection<AtmTransacaoCt> CartoesTransporte { get; set; }
        public string UsuarioAPIBil { get; set; }
        public string SenhaAPIBil { get; set; }
        public AtmTransacaoCel Celular { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays distinct from 0.
        /// </summary>
        public int? TransacaoProdata { get; set; }
        public string VersaoPos { get; set; }

    }

    public class AtmTransacaoCt
    {
        public decimal AtmTransacao_Id { get; set; }
        public string CT_Numero { get; set; }
        public decimal Valor { get; set; }
    }

    public class AtmTransacaoCel
    {
        public decimal AtmTransacao_Id { get; set; }
        public string Cel_Numero { get; set; }
        public Operadora Cel_Operadora { get; set; }
        public decimal Valor { get; set; }        
    }

    /// <summary>
    /// Every field is required except Nomeportador and DebitoCredito.
    /// </summary>
    public class AtmTransacaoTef
    {
        [Required]
        public decimal AtmTransacaoTEF_Id { get; set; }
        [Required]
        public decimal AtmTransacao_Id { get; set; }
        [Required]
        public string Autorizacao { get; set; }
        [Required]
        public DateTime AutorizacaoDataHora { get; set; }
        [Required]
        public string TransacaoId { get; set; }
        [Required]
        public string Instituicao { get; set; }
        [Required]
        public string ModPagamento { get; set; }
        [Required]
        public string NsuHost { get; set; }
        [Required]
        public string NsuSiteF { get; set; }
        public string Nomeportador { get; set; }
        [Required]
        public string NumeroCartao { get; set; }
        public string DebitoCredito { get; set; }
    }

    /// <summary>
    /// [Required] on a List only rejects null, so an empty Cedulas list still passes validation.
    /// </summary>
    public class AtmTransacaoDin
    {
        [Required]
        public decimal AtmTransacao_Id { get; set; }
        [Required]
        public List<Cedula> Cedulas { get; set; }
    }

    /// <summary>
    /// Total is neither required nor computed here, so it is not derived from ValCedula and
    /// QtdCedula. For example, ValCedula 20 with QtdCedula 3 leaves Total at 0 unless the sender
    /// sets it.
    /// </summary>
    public class Cedula
    {
        [Required]
        public decimal ValCedula { get; set; }
        [Required]
        public int QtdCedula { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Every field is required and held as an int. PinPad and Noteiro each have a paired _Sta field
    /// and _Hab field.
    /// </summary>
    public class AtmLog
    {
        [Required]
        public decimal AtmIdLogId { get; set; }
        [Required]
        public int Atm_Id { get; set; }
        [Required]
        public DateTime DataHora { get; set; }
        [Required]
        public int Imp_Papel_Sta { get; set; }
        [Required]
        public int Imp_Tampa_Sta { get; set; }
        [Required]
        public int PinPad_Sta { get; set; }
        [Required]
        public int Noteiro_Sta { get; set; }        
        [Required]
        public int PinPad_Hab { get; set; }
        [Required]
        public int Noteiro_Hab { get; set; }
    }

    /// <summary>
    /// The last three fields carry no [Required] and read as 0 when omitted. ValMinSangria and
    /// ValMaxSangria are independent values, and nothing here checks their order.
    /// </summary>
    public class AtmConfig
    {
        [Required]
        public int Atm_Id { get; set; }
        public string Serial { get; set; }
        public string Nome { get; set; }
        [Required]
        public int IdParceiro { get; set; }
        [Required]
        public bool RecDin { get; set; }
        [Required]
        public bool RecDeb { get; set; }
        [Required]
        public bool RecCred { get; set; }
        [Required]
        public bool RecPix { get; set; }
        [Required]
        public bool RecDinCel { get; set; }
        [Required]
        public bool RecDebCel { get; set; }
        [Required]
        public bool RecCredCel { get; set; }
        [Required]
        public decimal ValMinSangria { get; set; }
        [Required]
        public bool Situacao { get; set; }
        [Required]
        public string UsuarioAPIBil { get; set; }
        [Required]
        public string SenhaAPIBil { get; set; }
        [Required]
        public decimal ValMaxSangria { get; set; }
        [Required]
        public decimal ValCofre { get; set; }
        [Required]
        public bool AlertaCofreCheio { get; set; }
        [Required]
        public int IntegradorTEF { get; set; }        
        public int AlertaBoleto { get; set; }
        public decimal ValorMaximoBoleto { get; set; }
        public decimal TotalVendaDinheiro { get; set; }
    }

    /// <summary>
    /// Valor is sent alongside Cedulas rather than computed from them, so the two can differ.
    /// </summary>
    public class AtmCofre
    {
        [Required]
        public int Atm_Id { get; set; }
        [Required]
        public decimal Valor { get; set; }
        [Required]
        public List<Cedula> Cedulas { get; set; }
        [Required]
        public DateTime DataHora { get; set; }
    }

    /// <summary>
    /// ValorSangria and ValorComissao are separate amounts, and no relation between them is
    /// computed here.
    /// </summary>
    public class AtmSangria
    {
        [Required]
        public decimal AtmSangria_Id { get; set; }
        [Required]
        public int Atm_Id { get; set; }
        [Required]
        public DateTime Data { get; set; }
        [Required]
        public decimal AtmCartao_Id { get; set; }
        [Required]
        public int IdParceiro { get; set; }
        [Required]
        public decimal ValorSangria { get; set; }
        [Required]
        public decimal ValorComissao { get; set; }
        [Required]
        public List<Cedula> Cedulas { get; set; }
    }

    public class AtmCartao
    {
        [Required]
        public decimal AtmCartao_Id { get; set; }
        [Required]
        public int IdParceiro { get; set; }
        [Required]
        public string NmOperador { get; set; }
        [Required]
        public string Senha { get; set; }
        [Required]
        public int Situacao { get; set; }
        [Required]
        public string token_FoneCel { get; set; }
        [Required]
        public string token { get; set; }
    }

    /// <summary>
    /// Login, Token and SessaoEmMinutos are optional. An omitted SessaoEmMinutos reads as 0.
    /// </summary>
    public class PosConfig
    {
        [Required]
        public int Atm_Id { get; set; }
        public string Serial { get; set; }
        [Required]
        public bool Situacao { get; set; }
        [Required]
        public bool TelaSempreLigada { get; set; }
        [Required]
        public bool ImprimeReciboCliente { get; set; }
        [Required]
        public bool UsuarioAutonomo { get; set; }
        public string Login { get; set; }
        public string Token { get; set; }
        public int SessaoEmMinutos { get; set; }
    }
}
