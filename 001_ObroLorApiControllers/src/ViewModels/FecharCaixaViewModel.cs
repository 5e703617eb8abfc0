/*
 * Data holder for closing: POS id, closing date and FchAut.
 */
using System;

namespace ObroLor.Api.ViewModels
{
    public class FecharCaixaViewModel
    {
        public decimal PosId { get; set; }
        public DateTime DataFch { get; set; }
        public int FchAut { get; set; }
    }
}
