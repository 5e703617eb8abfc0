/*
 * Each property of this BaseModel is an auto-property tagged with BaseColumn, which pairs it with
 * the upper-case name in the attribute. No member computes or checks anything, so values keep
 * whatever types and ranges the code that fills them supplies.
 */
using System;

namespace ObroLor.Data.Models
{
    public class AtmCartaoModel : Utils.BaseModel
    {
        [Utils.Attributes.BaseColumn("ATMCARTAO_ID")]
        public decimal AtmCartao_Id { get; set; }
        [Utils.Attributes.BaseColumn("IDPARCEIRO")]
        public int IdParceiro { get; set; }
        [Utils.Attributes.BaseColumn("NMOPERADOR")]
        public string NmOperador { get; set; }
        [Utils.Attributes.BaseColumn("SENHA")]
        public string Senha { get; set; }
        [Utils.Attributes.BaseColumn("SITUACAO")]
        public int Situacao { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN_REQ")]
        public int Token_Req { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN_FONECEL")]
        public string Token_FoneCel { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN_NUMERO")]
        public string Token_Numero { get; set; }
        [Utils.Attributes.BaseColumn("TOKEN_DATAVAL")]
        public DateTime? Token_DataVal { get; set; }
        [Utils.Attributes.BaseColumn("GERBOLSANGRIA")]
        public int GerBolSangria { get; set; }
    }
}
