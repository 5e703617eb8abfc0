/*
 * Numbers run 1 to 4, so default(TransacaoLogTipo), which is 0, matches no named member.
 */
namespace ObroLor.Data.Enums
{
    public enum TransacaoLogTipo
    {
        Informativo = 1,
        Aviso = 2,
        Debug = 3, 
        Erro = 4,
    }
}
