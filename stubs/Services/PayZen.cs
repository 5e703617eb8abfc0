// Stand-in for PayZen's SOAP v5 web service (card payments; client: 003 PayZenAPI): any POST under /payzen/ carrying a SOAP
// envelope (UTF-8 or UTF-16) with createPayment, createToken, findPayments or getPaymentDetails in its Body. The reply is
// <soap:Envelope xmlns:soap="http://www.w3.org/2003/05/soap-envelope"><soap:Body><ns2:{op}Response xmlns:ns2="http://v5.ws.vads.lyra.com/">
// with unqualified children, the exact literals PayZenAPI strips before deserialising.
// A header without shopId in the namespace http://v5.ws.vads.lyra.com/Header/ -> responseCode 1. createPayment: amount <= 0 -> paymentError 6; card number failing the Luhn check ->
// paymentError 26; otherwise billing: REFUSED with paymentError 36 unless POST /_stub/payzen/paid was called before, each such call
// letting the next createPayment be AUTHORISED with an authorisation number. Every createPayment is kept as kind "payzen".
// createToken: a token computed from the card (Luhn failure -> responseCode 2). findPayments by orderId and getPaymentDetails
// by uuid answer the kept payment (transactionStatusLabel, authorisation); unknown -> responseCode 10.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ObroLor.Stubs
{
    public static class PayZen
    {
        class Pagamento { public string Uuid, TransactionId, OrderId, Status, Autorizacao; public long Amount; public int Currency, Error; public DateTime Date; }

        static int pagosAutorizados;
        static int ultimaTransacao = 100000;
        static readonly List<Pagamento> pagamentos = new List<Pagamento>();

        public static int SetPaid()
        {
            lock (Store.Sync) return ++pagosAutorizados;
        }

        public static Resp Handle(Req r)
        {
            if (r.Method != "POST") return Resp.Json(405, new { error = "POST a SOAP envelope" });
            var doc = new XmlDocument();
            using (var ms = new MemoryStream(r.Body)) doc.Load(ms);
            XmlElement body = Child(doc.DocumentElement, "Body");
            XmlElement op = body?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (op == null) return Resp.Json(400, new { error = "no operation in the SOAP Body" });

            XmlElement shopId = Child(Child(doc.DocumentElement, "Header"), "shopId");
            // Only the presence of shopId in the header namespace is checked here: any non-empty
            // value passes, and no other header element is read, so no credential is verified,
            // unlike PayZen's live service, which authenticates each request.
            if (string.IsNullOrEmpty(shopId?.InnerText) || shopId.NamespaceURI != "http://v5.ws.vads.lyra.com/Header/")
                return Reply(op.LocalName, Result(op.LocalName, Common(1, null)));

            switch (op.LocalName)
            {
                case "createPayment": return CreatePayment(op);
                case "createToken": return CreateToken(op);
                case "findPayments": return FindPayments(op);
                case "getPaymentDetails": return GetPaymentDetails(op);
            }
            return Resp.Json(400, new { error = "operation " + op.LocalName + " is not stood in for" });
        }

        static Resp CreatePayment(XmlElement op)
        {
            long amount;
            long.TryParse(Text(op, "paymentRequest", "amount"), out amount);
            string numero = Text(op, "cardRequest", "number") ?? "";
            var p = new Pagamento
            {
                Uuid = Guid.NewGuid().ToString("N"),
                OrderId = Text(op, "orderRequest", "orderId"),
                Amount = amount,
                Currency = int.TryParse(Text(op, "paymentRequest", "currency"), out int currency) ? currency : 986,
                Date = DateTime.UtcNow,
                Status = "REFUSED"
            };
            lock (Store.Sync)
            {
                p.TransactionId = (++ultimaTransacao % 900000 + 100000).ToString();
                if (amount <= 0) p.Error = 6;
                else if (!Luhn(numero)) p.Error = 26;
                else if (pagosAutorizados == 0) p.Error = 36;
                else
                {
                    pagosAutorizados--;
                    p.Status = "AUTHORISED";
                    p.Autorizacao = (BitConverter.ToUInt32(Hash(p.Uuid), 0) % 1000000).ToString("D6");
                }
                pagamentos.Add(p);
            }
            Store.Keep("payzen", new
            {
                uuid = p.Uuid,
                transactionId = p.TransactionId,
                orderId = p.OrderId,
                amount = p.Amount,
                currency = p.Currency,
                card = numero.Length >= 10 ? numero.Substring(0, 6) + "******" + numero.Substring(numero.Length - 4) : numero,
                cardHolderName = Text(op, "cardRequest", "cardHolderName"),
                status = p.Status,
                paymentError = p.Error,
                authorization = p.Autorizacao
            });
            return Reply("createPayment", Result("createPayment", Common(0, p.Status), PaymentResponse(p), Order(p), Authorization(p)));
        }

        static Resp CreateToken(XmlElement op)
        {
            string numero = Text(op, "cardRequest", "number") ?? "";
            if (!Luhn(numero)) return Reply("createToken", Result("createToken", Common(2, null)));
            string token = BitConverter.ToString(Hash(numero + "|" + Text(op, "cardRequest", "expiryMonth") + "|" + Text(op, "cardRequest", "expiryYear"))).Replace("-", "").Substring(0, 32).ToLowerInvariant();
            XElement common = Common(0, "CREATED");
            common.Add(new XElement("paymentToken", token));
            return Reply("createToken", Result("createToken", common));
        }

        static Resp FindPayments(XmlElement op)
        {
            string orderId = Text(op, "queryRequest", "orderId");
            Pagamento p;
            lock (Store.Sync) p = pagamentos.LastOrDefault(x => x.OrderId == orderId);
            if (p == null) return Reply("findPayments", Result("findPayments", Common(10, null)));
            return Reply("findPayments", Result("findPayments", Common(0, null), Order(p),
                new XElement("transactionItem",
                    new XElement("transactionUuid", p.Uuid),
                    new XElement("transactionStatusLabel", p.Status),
                    new XElement("amount", p.Amount),
                    new XElement("currency", p.Currency))));
        }

        static Resp GetPaymentDetails(XmlElement op)
        {
            string uuid = Text(op, "queryRequest", "uuid");
            Pagamento p;
            lock (Store.Sync) p = pagamentos.LastOrDefault(x => x.Uuid == uuid);
            if (p == null) return Reply("getPaymentDetails", Result("getPaymentDetails", Common(10, null)));
            return Reply("getPaymentDetails", Result("getPaymentDetails", Common(0, p.Status), PaymentResponse(p), Order(p), Authorization(p)));
        }

        static XElement Common(int responseCode, string status)
        {
            return new XElement("commonResponse",
                new XElement("responseCode", responseCode),
                status == null ? null : new XElement("transactionStatusLabel", status),
                new XElement("submissionDate", DateTime.UtcNow));
        }

        static XElement PaymentResponse(Pagamento p)
        {
            return new XElement("paymentResponse",
                new XElement("transactionUuid", p.Uuid),
                new XElement("transactionId", p.TransactionId),
                new XElement("amount", p.Amount),
                new XElement("currency", p.Currency),
                new XElement("creationDate", p.Date),
                new XElement("paymentError", p.Error));
        }

        static XElement Order(Pagamento p)
        {
            return new XElement("orderResponse", new XElement("orderId", p.OrderId));
        }

        static XElement Authorization(Pagamento p)
        {
            return new XElement("authorizationResponse",
                new XElement("amount", p.Amount),
                new XElement("currency", p.Currency),
                new XElement("date", p.Date),
                p.Autorizacao == null ? null : new XElement("number", p.Autorizacao),
                new XElement("result", p.Autorizacao == null ? 5 : 0));
        }

        static XElement Result(string op, params XElement[] parts)
        {
            return new XElement(op + "Result", parts);
        }

        static Resp Reply(string op, XElement result)
        {
            return Resp.Xml("<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body>"
                + "<ns2:" + op + "Response xmlns:ns2=\"http://v5.ws.vads.lyra.com/\">" + result.ToString(SaveOptions.DisableFormatting)
                + "</ns2:" + op + "Response></soap:Body></soap:Envelope>");
        }

        static XmlElement Child(XmlElement e, string localName)
        {
            return e?.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == localName);
        }

        static string Text(XmlElement e, params string[] path)
        {
            foreach (string name in path) e = Child(e, name);
            return e?.InnerText;
        }

        static bool Luhn(string numero)
        {
            if (numero.Length < 12 || !numero.All(char.IsDigit)) return false;
            int soma = 0;
            for (int i = 0; i < numero.Length; i++)
            {
                int d = numero[numero.Length - 1 - i] - '0';
                if (i % 2 == 1) { d *= 2; if (d > 9) d -= 9; }
                soma += d;
            }
            return soma % 10 == 0;
        }

        static byte[] Hash(string s)
        {
            using (var sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(s));
        }
    }
}
