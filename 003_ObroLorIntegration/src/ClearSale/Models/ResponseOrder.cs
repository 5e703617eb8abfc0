/*
 * Fraud review reply: a list of orders, each with its code, status text and an optional score.
 */
using System.Collections.Generic;

namespace ObroLor.Integration.ClearSale.Models
{
    public class ResponseOrder
    {
        public List<Order> orders { get; set; }
    }

    public class Order
    {
        public string code { get; set; }
        public string status { get; set; }
        public decimal? score { get; set; }
    }
}
