/*
 * Exception carrying the partner's numeric return code alongside its message;
 * RecargaParceiroAPI.TratarRetorno throws it for every nonzero code.
 */
using System;

namespace ObroLor.Integration.RecargaParceiro.Exceptions
{
    public class RecargaParceiroException : Exception
    {
        public int Code { get; set; }

        public RecargaParceiroException(int code, string message) : base(message) => Code = code;
    }
}
