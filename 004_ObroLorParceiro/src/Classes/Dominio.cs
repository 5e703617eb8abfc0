/*
 * Holds the code domains used across the partner service as enums, and turns any of them into an
 * array of ListItem entries for web list controls. Those entries use the numeric value as Value
 * and the member name, with underscores replaced by spaces, as Text.
 */
using System;
using System.Web.UI.WebControls;

namespace ObroLor.Parceiro.Classes
{
    public static class Dominio
    {
        /// <summary>
        /// One entry per enum below; BuscaConteudoDominio maps each entry to its enum type.
        /// </summary>
        public enum Dominios
        {
            DomCodigoRetorno, DomCanal, DomTipoCartao, DomSituacaoRecarga, DomCodigoMotivoCancelar, DomAcao, DomMetodo
        }

        /// <summary>
        /// Any Dominios value outside the listed cases, for example one cast from an out-of-range
        /// integer, falls back to DomCodigoRetorno.
        /// </summary>
        private static Type BuscaConteudoDominio(Dominios dominio)
        {
            switch (dominio)
            {
                case Dominios.DomCodigoRetorno:
                    return typeof(DomCodigoRetorno);
                case Dominios.DomCanal:
                    return typeof(DomCanal);
                case Dominios.DomTipoCartao:
                    return typeof(DomTipoCartao);
                case Dominios.DomSituacaoRecarga:
                    return typeof(DomSituacaoRecarga);
                case Dominios.DomCodigoMotivoCancelar:
                    return typeof(DomCodigoMotivoCancelar);
                case Dominios.DomAcao:
                    return typeof(DomAcao);
                case Dominios.DomMetodo:
                    return typeof(DomMetodo);
                default:
                    return typeof(DomCodigoRetorno);
            }
        }

        public static ListItem[] GetDominio(Dominios dominio)
        {
            Type type = BuscaConteudoDominio(dominio);
            // The cast to Int32[] relies on every listed enum having int as its underlying type.
            // Enum.GetValues returns the members in ascending value order, so the list follows
            // numeric order, not declaration order.
            Int32[] values = (Int32[])Enum.GetValues(type);
            ListItem[] lista = new ListItem[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var Item = new ListItem();
                Item.Value = values[i].ToString();
                // For example, Usuario_nao_informado, with value 1, becomes Text "Usuario nao
                // informado" and Value "1".
                Item.Text = (Enum.GetName(type, values[i])).Replace('_', ' ');
                // A member named EmBranco is turned into an empty entry, with both text and value
                // set to "".
                if (Item.Text == "EmBranco")
                {
                    Item.Text = "";
                    Item.Value = "";
                }
                lista.SetValue(Item, i);
            }
            return lista;
        }

        /// <summary>
        /// Confirmacao and ConsultaSaldo cast these values straight from the procedures' vRETORNO
        /// output, so each number here is the code the database returns.
        /// </summary>
        public enum DomCodigoRetorno
        {
            Sucesso = 0,
            Usuario_nao_informado = 1,
            Usuario_invalido = 2,
            Senha_parceiro_nao_informada = 3,
            Senha_parceiro_invalida = 4,
            Data_Hora_nao_informada = 5,
            Parceiro_inativo = 6,
            UUid_nao_informada = 7,
            UUid_ja_existente_para_esse_parceiro = 8,
            Codigo_cartao_nao_informado = 9,
            Codigo_cartao_nao_corresponde_cartao_existente = 10,
            Cartao_nao_contemplado_neste_programa_recarga = 11,
            Cartao_em_lista_negra = 12,
            Cartao_inativo = 13,
            Cartao_em_confeccao = 14,
            UUid_inexistente = 15,
            UUid_com_situação_invalida_para_esse_metodo = 16,
            Valor_recarga_menor_minimo_permitido = 17,
            Valor_recarga_maior_maximo_permitido = 18,
            Canal_nao_informado = 19,
            Canal_invalido = 20,
            Acao_nao_informada = 21,
            Acao_invalida = 22,
            Limite_recarga_cartao_excedido = 23,
            Limite_numero_recargas_periodo_excedido = 24,
            Limite_valor_recarga_periodo_excedido = 25,
            Erro_verificacao_limites_cartao = 26,
            Valor_recarga_invalido = 27,
            Erro_liberacao_recarga = 98,
            Retorno_nao_catalogado = 99,
        }
        public enum DomCanal
        {
            APP = 1,
            USSD = 2,
            POS = 3,
            AUTORIZADOR = 4,
            SITE = 5,
            ATM = 6
        }
        public enum DomTipoCartao
        {
            COMUM = 0,
            FACIL = 1,
            ESCOLAR = 2
        }
        public enum DomSituacaoRecarga
        {
            PENDENTE = 0,
            LIBERADA = 1,
            CANCELADA = 2
        }
        public enum DomCodigoMotivoCancelar
        {
            Nao_catalogado = 0, Erro_sistema_parceiro = 1
        }
        /// <summary>
        /// Confirmacao sends a Prodata confirmation only for the value 1; every other value, not
        /// only 0, is treated as a cancellation.
        /// </summary>
        public enum DomAcao
        {
            CANCELAR = 0, CONFIRMAR = 1
        }
        public enum DomMetodo
        {
            VALIDACAO = 1, REALIZACAO = 2, CONFIRMACAO = 3, CONSULTASALDO = 4
        }
    }

}
