/*
 * Exception type that carries only a message, passed straight to Exception.
 */
using System;

namespace ObroLor.Integration.BancoBrasil.Exceptions
{
    public class BancoBrasilException : Exception
    {
        public BancoBrasilException(string message) : base(message)
        {
        }
    }
}
