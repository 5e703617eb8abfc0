// Stand-in for BigPag (Pix QR codes; client: 003 BigPag.BigPagApi). Every route needs Authorization: Bearer <any token> (else 401 {title}).
// POST /bigpag/qrcode with a QrCodeImediateResquest {expiration, deviceSerialNumber, value, message, webhookUrl, ...}
// -> 200 {txid, integration_id, expiration, original_value, emv_payload, image_base64, created_at}: emv_payload is a static Pix BR Code
// (key PixKey below, the value, txid, CRC16-CCITT) and image_base64 a PNG of its QR code (QRCoder, level M);
// value <= 0 -> 400 {title, errors:[...]}. GET /bigpag/qrcode/{integration_id} -> {data{id,status,status_description,integration_id,
// value,end2end_id,txid,pix_key,payer}, integration_id, device_serial_number}, status "PENDING" until paid, then "PAID"; unknown -> 404 {title}.
// Billing: a QR code is paid only through POST /_stub/bigpag/paid[?integration_id=X] (X, or else the next QR code created); when it
// becomes paid and has a webhookUrl, the same PAID payload is POSTed to it (after 1 s, so the caller has stored the QR code).
// Kept as kind "bigpag": events created, paid and webhook.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace ObroLor.Stubs
{
    public static class BigPag
    {
        const string PixKey = "pix@obrolor.example", Recebedor = "OBROLOR", Cidade = "CUIABA";

        class QrCode { public string Id, IntegrationId, Txid, Serial, Webhook, EndToEnd; public decimal Valor; public DateTime Criado; public bool Pago; }

        static readonly Dictionary<string, QrCode> qrcodes = new Dictionary<string, QrCode>();
        static int pagarProximos;

        public static Resp Handle(Req r)
        {
            if (r.Bearer() == null) return Resp.Json(401, new { title = "Unauthorized", status = 401 });
            string route = r.Path.ToLowerInvariant();
            if (r.Method == "POST" && route == "qrcode") return Criar(r);
            if (r.Method == "GET" && route.StartsWith("qrcode/"))
            {
                QrCode q;
                lock (Store.Sync) qrcodes.TryGetValue(r.Path.Substring(7), out q);
                return q == null ? Resp.Json(404, new { title = "QR Code não encontrado.", status = 404 }) : Resp.Json(200, Situacao(q));
            }
            return Resp.Json(404, new { title = "unknown route", status = 404 });
        }

        static Resp Criar(Req r)
        {
            JObject req = r.Json();
            decimal valor = (decimal?)req?["value"] ?? 0m;
            if (valor <= 0) return Resp.Json(400, new { title = "One or more validation errors occurred.", status = 400, errors = new[] { "O valor deve ser maior que zero." } });

            var q = new QrCode
            {
                Id = Guid.NewGuid().ToString(),
                IntegrationId = Guid.NewGuid().ToString(),
                Txid = Guid.NewGuid().ToString("N").Substring(0, 25).ToUpperInvariant(),
                Serial = (string)req["deviceSerialNumber"],
                Webhook = (string)req["webhookUrl"],
                Valor = valor,
                Criado = DateTime.Now
            };
            string emv = Emv(valor, q.Txid);
            string imagem = Convert.ToBase64String(new PngByteQRCode(new QRCodeGenerator().CreateQrCode(emv, QRCodeGenerator.ECCLevel.M)).GetGraphic(4));
            bool pago;
            lock (Store.Sync)
            {
                qrcodes[q.IntegrationId] = q;
                pago = pagarProximos > 0;
                if (pago) pagarProximos--;
            }
            Store.Keep("bigpag", new { @event = "created", integration_id = q.IntegrationId, txid = q.Txid, value = valor, deviceSerialNumber = q.Serial, webhookUrl = q.Webhook, emv_payload = emv });
            if (pago) Pagar(q, 1000);
            return Resp.Json(200, new
            {
                txid = q.Txid,
                integration_id = q.IntegrationId,
                expiration = (int?)req["expiration"] ?? 0,
                original_value = valor,
                emv_payload = emv,
                image_base64 = imagem,
                created_at = q.Criado
            });
        }

        // POST /_stub/bigpag/paid[?integration_id=X]
        public static Resp SetPaid(string integrationId)
        {
            QrCode q = null;
            lock (Store.Sync)
            {
                if (string.IsNullOrEmpty(integrationId)) return Resp.Json(200, new { paidNext = ++pagarProximos });
                qrcodes.TryGetValue(integrationId, out q);
            }
            if (q == null) return Resp.Json(404, new { title = "QR Code não encontrado.", status = 404 });
            Pagar(q, 0);
            return Resp.Json(200, Situacao(q));
        }

        static void Pagar(QrCode q, int atrasoMs)
        {
            lock (Store.Sync)
            {
                if (q.Pago) return;
                q.Pago = true;
                q.EndToEnd = "E00000000" + DateTime.UtcNow.ToString("yyyyMMddHHmm") + q.Txid.Substring(0, 11);
            }
            Store.Keep("bigpag", new { @event = "paid", integration_id = q.IntegrationId });
            if (string.IsNullOrEmpty(q.Webhook)) return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(atrasoMs);
                string status;
                try
                {
                    using (var wc = new WebClient())
                    {
                        wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                        wc.Encoding = Encoding.UTF8;
                        status = "200 " + wc.UploadString(q.Webhook, JsonConvert.SerializeObject(Situacao(q)));
                    }
                }
                catch (Exception ex) { status = ex.Message; }
                Store.Keep("bigpag", new { @event = "webhook", integration_id = q.IntegrationId, url = q.Webhook, status });
            });
        }

        static object Situacao(QrCode q)
        {
            return new
            {
                data = new
                {
                    id = q.Id,
                    status = q.Pago ? "PAID" : "PENDING",
                    status_description = q.Pago ? "Pago" : "Aguardando pagamento",
                    integration_id = q.IntegrationId,
                    value = q.Valor,
                    end2end_id = q.EndToEnd,
                    txid = q.Txid,
                    pix_key = PixKey,
                    payer = (object)null
                },
                integration_id = q.IntegrationId,
                device_serial_number = q.Serial
            };
        }

        static string Campo(string id, string valor) { return id + valor.Length.ToString("D2") + valor; }

        static string Emv(decimal valor, string txid)
        {
            string s = Campo("00", "01") + Campo("26", Campo("00", "br.gov.bcb.pix") + Campo("01", PixKey)) + Campo("52", "0000") + Campo("53", "986")
                + Campo("54", valor.ToString("0.00", CultureInfo.InvariantCulture)) + Campo("58", "BR") + Campo("59", Recebedor) + Campo("60", Cidade)
                + Campo("62", Campo("05", txid)) + "6304";
            int crc = 0xFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return s + crc.ToString("X4");
        }

    }
}
