/*
 * Data holder for opening a cash session: POS id, opening date and password.
 */
using System;

namespace ObroLor.Api.ViewModels
{
    public class AbrirCaixaViewModel
    {
        public decimal PosId { get; set; }
        public DateTime DataAbertura { get; set; }
        public string Senha { get; set; }
    }
}
