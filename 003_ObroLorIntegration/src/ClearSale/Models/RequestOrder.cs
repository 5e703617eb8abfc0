/*
 * Data classes for an order sent to fraud review. RequestOrder holds the order-level values and
 * nests one Billing with its Phone list, a list of Payment, each with an optional Card, and a list
 * of Item.
 */
using System;
using System.Collections.Generic;
using ObroLor.Integration.ClearSale.enums;

namespace ObroLor.Integration.ClearSale.Models
{
    public class RequestOrder
    {
        public string code { get; set; }
        public string sessionID { get; set; }
        public DateTime date { get; set; }
        public string email { get; set; }
        public string b2bB2c { get; set; }
        /// <summary>
        /// itemValue and totalValue are set independently; nothing here keeps them in step with
        /// items or payments.
        /// </summary>
        public decimal itemValue { get; set; }
        public decimal totalValue { get; set; }
        public int numberOfInstallments { get; set; }
        public string ip { get; set; }
        public string giftMessage { get; set; }
        public string observation { get; set; }
        public int product { get; set; }
        /// <summary>
        /// Typed as the Status enum from ClearSale.enums, not as text.
        /// </summary>
        public Status status { get; set; }
        public string origin { get; set; }
        public string channelID { get; set; }
        public Billing billing { get; set; }
        public List<Payment> payments { get; set; }
        public List<Item> items { get; set; }
    }

    public class Billing
    {
        public string clientID { get; set; }
        public int type { get; set; }
        public string primaryDocument { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Nullable, so an unknown birth date can stay null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? birthDate { get; set; }
        public string email { get; set; }
        public string gender { get; set; }
        public List<Phone> phones { get; set; }
    }

    public class Phone
    {
        public int type { get; set; }
        public int ddi { get; set; }
        public int ddd { get; set; }
        /// <summary>
        /// int tops out at 2,147,483,647, so the area code (ddd) and number are kept in separate
        /// fields and an 11-digit value would not fit here.
        /// </summary>
        public int number { get; set; }
    }

    public class Payment
    {
        public int sequential { get; set; }
        public decimal value { get; set; }
        public int type { get; set; }
        public int installments { get; set; }
        public DateTime date { get; set; }
        public Card card { get; set; }
    }

    public class Card
    {
        /// <summary>
        /// Card bin and last digits are strings so that leading zeros, as in "0123", are kept.
        /// </summary>
        public string bin { get; set; }
        public string end { get; set; }
        public string ownerName { get; set; }
        public string validityDate { get; set; }
        /// <summary>
        /// Nullable, so a payment card can leave its type unset.
        /// </summary>
        public int? type { get; set; }
    }

    public class Item
    {
        public string name { get; set; }
        public decimal value { get; set; }
        /// <summary>
        /// amount is a whole quantity; value is held separately as a decimal.
        /// </summary>
        public int amount { get; set; }
        public string categoryName { get; set; }
    }
}
