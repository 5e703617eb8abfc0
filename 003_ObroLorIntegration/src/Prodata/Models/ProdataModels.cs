/*
 * Request and response shapes for a recharge service. Request types receive every value through
 * their constructor and keep private setters, so nothing outside them changes them after creation.
 * Response types expose public setters for a deserializer or caller to fill, and three of them
 * declare no members at all.
 */
using System;

namespace ObroLor.Integration.Prodata.Models
{
    /// <summary>
    /// CardNumber is kept as a string, while CreditType, Product and Value are ints passed through
    /// unchanged.
    /// </summary>
    public class RequestRechargeOrder 
    {
        public string CardNumber { get; private set; }
        public int CreditType { get; private set; }
        public int Product { get; private set; }
        public int Value { get; private set; }
        public RequestRechargeOrder(string cardNumber, int creditType, int product, int value)
        {
          CardNumber = cardNumber;
          CreditType = creditType;
          Product = product;
          Value = value;
        }
    }
    public class RequestTarget
    {
        public int Consumer { get; private set; }
        public string Token { get; private set; }


        public RequestTarget(int consumer, string token)
        {
            Consumer = consumer;
            Token = token;
        }
    }
    public class RequestTransactionStatus
    {
        public int Nsu { get; private set; }

        public RequestTransactionStatus(int nsu)
        {
            Nsu = nsu;
        }
    }
    /// <summary>
    /// Declares no members, so any payload returned for it carries nothing readable.
    /// </summary>
    public class ResponseCancelRechargeOrder 
    {
    }
    public class ResponseConfirmRechargeOrder 
    {
        public DateTime Date { get; set; }
        public int Status { get; set; }
    }
    public class ResponseConfirmRechargeOrderWithToken 
    {
    }
    public class ResponseProducts 
    {
        /// <summary>
        /// The property shares its name with its element type, CreditTypes, which is declared
        /// outside this namespace.
        /// </summary>
        public CreditTypes[] CreditTypes { get; set; }
    }
    public class ResponseRechargeOrder 
    {
        public DateTime Date { get; set; }
        public int Status { get; set; }
        public int HmNsu { get; set; }
    }
    public class ResponseTarget 
    {
        public int Code { get ; set ; }
        public string Name { get ; set ; }
    }
    public class ResponseToken 
    {
        public string Token { get; set; }
    }
    /// <summary>
    /// The password is stored as given in a plain string and is readable through the public getter.
    /// </summary>
    public class RequestToken
    {
        public int Consumer { get;  private set; }
        public string Password { get;  private set; }

        public RequestToken(int consumer, string password)
        {
            Consumer = consumer;
            Password = password;
        }
    }
    /// <summary>
    /// Code and Desc are strings, while Nsu is an int like the one in RequestTransactionStatus.
    /// </summary>
    public class ResponseTransactionStatus
    {
        public int Nsu { get; set; }
        public string Code { get; set; }
        public string Desc { get; set; }
    }
}
