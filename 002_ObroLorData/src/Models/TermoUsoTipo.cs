namespace ObroLor.Data.Models
{
    /// <summary>
    /// Enum do Tipo de Documento do Termo de Aceite
    /// </summary>
    public enum TermoUsoTipo
    {
        /// <summary>
        /// The numbers are fixed values, so existing members should not be renumbered.
        /// </summary>
        Termo = 1,
        FormaPagamento = 2,
        CanaisAtendimento = 3
    }
}
