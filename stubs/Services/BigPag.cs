// Stand-in for BigPag (Pix QR codes; client: 003 BigPag.BigPagApi). Every route needs Authorization: Bearer <any token> (else 401 {title}).
// POST /bigpag/qrcode with a QrCodeImediateResquest {expiration, deviceSerialNumber, value, message, webhookUrl, ...}
// -> 200 {txid, integration_id, expiration, original_value, emv_payload, image_base64, created_at}: emv_payload is a static Pix BR Code
// (key PixKey below, the value, txid, CRC16-CCITT) and image_base64 a PNG of its QR code (byte mode, level M, mask 0);
// value <= 0 -> 400 {title, errors:[...]}. GET /bigpag/qrcode/{integration_id} -> {data{id,status,status_description,integration_id,
// value,end2end_id,txid,pix_key,payer}, integration_id, device_serial_number}, status "PENDING" until paid, then "PAID"; unknown -> 404 {title}.
// Billing: a QR code is paid only through POST /_stub/bigpag/paid[?integration_id=X] (X, or else the next QR code created); when it
// becomes paid and has a webhookUrl, the same PAID payload is POSTed to it (after 1 s, so the caller has stored the QR code).
// Kept as kind "bigpag": events created, paid and webhook.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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
            string imagem = Convert.ToBase64String(Png(Qr.Encode(Encoding.UTF8.GetBytes(emv))));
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

        // Grey PNG, 4 pixels a module, 4 modules of quiet zone.
        static byte[] Png(bool[,] m)
        {
            int n = m.GetLength(0), w = (n + 8) * 4;
            byte[] raw = new byte[w * (w + 1)];
            for (int y = 0; y < w; y++)
                for (int x = 0; x < w; x++)
                {
                    int my = y / 4 - 4, mx = x / 4 - 4;
                    raw[y * (w + 1) + 1 + x] = my >= 0 && my < n && mx >= 0 && mx < n && m[my, mx] ? (byte)0 : (byte)255;
                }
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(raw, 0, raw.Length);
            uint a = 1, b = 0;
            foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
            z.Write(BigEndian(b << 16 | a), 0, 4);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian((uint)w).Concat(BigEndian((uint)w)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte x in td)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            s.Write(BigEndian((uint)data.Length), 0, 4);
            s.Write(td, 0, td.Length);
            s.Write(BigEndian(~crc), 0, 4);
        }

        static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        // QR code (ISO/IEC 18004) of bytes: byte mode, error correction level M, the smallest version that holds them, mask 0.
        static class Qr
        {
            static readonly int[] EccPorBloco = { 0, 10, 16, 26, 18, 24, 16, 18, 22, 22, 26, 30, 22, 22, 24, 24, 28, 28, 26, 26, 26, 26, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28 };
            static readonly int[] Blocos = { 0, 1, 1, 1, 2, 2, 4, 4, 4, 5, 5, 5, 8, 9, 9, 10, 10, 11, 13, 14, 16, 17, 17, 18, 20, 21, 23, 25, 26, 28, 29, 31, 33, 35, 37, 38, 40, 43, 45, 47, 49 };

            static int Brutos(int v)
            {
                int r = (16 * v + 128) * v + 64;
                if (v >= 2) { int na = v / 7 + 2; r -= (25 * na - 10) * na - 55; if (v >= 7) r -= 36; }
                return r / 8;
            }

            static int Dados(int v) { return Brutos(v) - EccPorBloco[v] * Blocos[v]; }

            public static bool[,] Encode(byte[] texto)
            {
                int v = 1;
                while (4 + (v <= 9 ? 8 : 16) + texto.Length * 8 > Dados(v) * 8)
                    if (++v > 40) throw new ArgumentException("texto grande demais para um QR code");
                var bits = new List<bool>();
                Action<int, int> add = (val, n) => { for (int i = n - 1; i >= 0; i--) bits.Add(((val >> i) & 1) != 0); };
                add(4, 4);
                add(texto.Length, v <= 9 ? 8 : 16);
                foreach (byte b in texto) add(b, 8);
                int cap = Dados(v) * 8;
                add(0, Math.Min(4, cap - bits.Count));
                add(0, (8 - bits.Count % 8) % 8);
                for (int pad = 0xEC; bits.Count < cap; pad ^= 0xEC ^ 0x11) add(pad, 8);
                byte[] dados = new byte[cap / 8];
                for (int i = 0; i < bits.Count; i++) if (bits[i]) dados[i >> 3] |= (byte)(0x80 >> (i & 7));
                byte[] palavras = Intercalar(dados, v);

                int size = v * 4 + 17;
                var mod = new bool[size, size];
                var fn = new bool[size, size];
                Action<int, int, bool> set = (x, y, dark) => { mod[y, x] = dark; fn[y, x] = true; };
                for (int i = 0; i < size; i++) { set(6, i, i % 2 == 0); set(i, 6, i % 2 == 0); }
                foreach (var c in new[] { new[] { 3, 3 }, new[] { size - 4, 3 }, new[] { 3, size - 4 } })
                    for (int dy = -4; dy <= 4; dy++)
                        for (int dx = -4; dx <= 4; dx++)
                        {
                            int x = c[0] + dx, y = c[1] + dy, dist = Math.Max(Math.Abs(dx), Math.Abs(dy));
                            if (x >= 0 && x < size && y >= 0 && y < size) set(x, y, dist != 2 && dist != 4);
                        }
                int[] al = Alinhamento(v, size);
                for (int i = 0; i < al.Length; i++)
                    for (int j = 0; j < al.Length; j++)
                    {
                        if ((i == 0 && j == 0) || (i == 0 && j == al.Length - 1) || (i == al.Length - 1 && j == 0)) continue;
                        for (int dy = -2; dy <= 2; dy++)
                            for (int dx = -2; dx <= 2; dx++) set(al[i] + dx, al[j] + dy, Math.Max(Math.Abs(dx), Math.Abs(dy)) != 1);
                    }
                // Format bits of level M (00) and mask 0: their BCH(15,5) remainder is 0, so only the 0x5412 XOR is left.
                int fmt = 0x5412;
                Func<int, bool> fb = i => ((fmt >> i) & 1) != 0;
                for (int i = 0; i <= 5; i++) set(8, i, fb(i));
                set(8, 7, fb(6)); set(8, 8, fb(7)); set(7, 8, fb(8));
                for (int i = 9; i < 15; i++) set(14 - i, 8, fb(i));
                for (int i = 0; i < 8; i++) set(size - 1 - i, 8, fb(i));
                for (int i = 8; i < 15; i++) set(8, size - 15 + i, fb(i));
                set(8, size - 8, true);
                if (v >= 7)
                {
                    int r = v;
                    for (int i = 0; i < 12; i++) r = (r << 1) ^ ((r >> 11) * 0x1F25);
                    int vb = v << 12 | r;
                    for (int i = 0; i < 18; i++)
                    {
                        bool bit = ((vb >> i) & 1) != 0;
                        set(size - 11 + i % 3, i / 3, bit);
                        set(i / 3, size - 11 + i % 3, bit);
                    }
                }
                int k = 0;
                for (int right = size - 1; right >= 1; right -= 2)
                {
                    if (right == 6) right = 5;
                    for (int vert = 0; vert < size; vert++)
                        for (int j = 0; j < 2; j++)
                        {
                            int x = right - j, y = ((right + 1) & 2) == 0 ? size - 1 - vert : vert;
                            if (fn[y, x]) continue;
                            bool bit = k < palavras.Length * 8 && ((palavras[k >> 3] >> (7 - (k & 7))) & 1) != 0;
                            k++;
                            mod[y, x] = bit ^ ((x + y) % 2 == 0);
                        }
                }
                return mod;
            }

            static int[] Alinhamento(int v, int size)
            {
                if (v == 1) return new int[0];
                int na = v / 7 + 2, step = (v * 8 + na * 3 + 5) / (na * 4 - 4) * 2;
                var r = new int[na];
                r[0] = 6;
                for (int i = na - 1, pos = size - 7; i >= 1; i--, pos -= step) r[i] = pos;
                return r;
            }

            static byte[] Intercalar(byte[] dados, int v)
            {
                int nb = Blocos[v], ecc = EccPorBloco[v], brutos = Brutos(v), curtos = nb - brutos % nb, tam = brutos / nb;
                byte[] gerador = Divisor(ecc);
                var blocos = new List<byte[]>();
                for (int i = 0, k = 0; i < nb; i++)
                {
                    int n = tam - ecc + (i < curtos ? 0 : 1);
                    byte[] d = dados.Skip(k).Take(n).ToArray();
                    k += n;
                    byte[] bloco = new byte[tam + 1];
                    Array.Copy(d, bloco, n);
                    Array.Copy(Resto(d, gerador), 0, bloco, tam + 1 - ecc, ecc);
                    blocos.Add(bloco);
                }
                var r = new List<byte>();
                for (int i = 0; i <= tam; i++)
                    for (int j = 0; j < nb; j++)
                        if (i != tam - ecc || j >= curtos) r.Add(blocos[j][i]);
                return r.ToArray();
            }

            static int Mul(int x, int y)
            {
                int z = 0;
                for (int i = 7; i >= 0; i--) { z = (z << 1) ^ ((z >> 7) * 0x11D); z ^= ((y >> i) & 1) * x; }
                return z;
            }

            static byte[] Divisor(int grau)
            {
                var r = new byte[grau];
                r[grau - 1] = 1;
                int raiz = 1;
                for (int i = 0; i < grau; i++)
                {
                    for (int j = 0; j < grau; j++)
                    {
                        r[j] = (byte)Mul(r[j], raiz);
                        if (j + 1 < grau) r[j] ^= r[j + 1];
                    }
                    raiz = Mul(raiz, 0x02);
                }
                return r;
            }

            static byte[] Resto(byte[] dados, byte[] divisor)
            {
                var r = new byte[divisor.Length];
                foreach (byte b in dados)
                {
                    int f = b ^ r[0];
                    Array.Copy(r, 1, r, 0, r.Length - 1);
                    r[r.Length - 1] = 0;
                    for (int i = 0; i < r.Length; i++) r[i] ^= (byte)Mul(divisor[i], f);
                }
                return r;
            }
        }
    }
}
