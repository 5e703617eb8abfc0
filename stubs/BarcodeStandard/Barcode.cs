// Stand-in for the BarcodeLib package (namespace BarcodeStandard), which is not served here:
// only the members PosCaixaController calls. Encodes Code 39 (start/stop '*', narrow:wide 1:3)
// and draws the bars with SkiaSharp.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace BarcodeStandard
{
    /// <summary>
    /// Only Code 39 is declared here, whereas BarcodeLib's Type enum lists many symbologies.
    /// </summary>
    public enum Type
    {
        Code39
    }

    public class Barcode
    {
        // 9 elements per character (bar, space, bar, ...), 1 = wide
        private static readonly Dictionary<char, string> Code39 = new Dictionary<char, string>
        {
            ['0'] = "000110100", ['1'] = "100100001", ['2'] = "001100001", ['3'] = "101100000",
            ['4'] = "000110001", ['5'] = "100110000", ['6'] = "001110000", ['7'] = "000100101",
            ['8'] = "100100100", ['9'] = "001100100", ['A'] = "100001001", ['B'] = "001001001",
            ['C'] = "101001000", ['D'] = "000011001", ['E'] = "100011000", ['F'] = "001011000",
            ['G'] = "000001101", ['H'] = "100001100", ['I'] = "001001100", ['J'] = "000011100",
            ['K'] = "100000011", ['L'] = "001000011", ['M'] = "101000010", ['N'] = "000010011",
            ['O'] = "100010010", ['P'] = "001010010", ['Q'] = "000000111", ['R'] = "100000110",
            ['S'] = "001000110", ['T'] = "000010110", ['U'] = "110000001", ['V'] = "011000001",
            ['W'] = "111000000", ['X'] = "010010001", ['Y'] = "110010000", ['Z'] = "011010000",
            ['-'] = "010000101", ['.'] = "110000100", [' '] = "011000100", ['$'] = "010101000",
            ['/'] = "010100010", ['+'] = "010001010", ['%'] = "000101010", ['*'] = "010010100",
        };

        public SKImage Encode(Type type, string data, int width, int height)
        {
            // módulos: cada elemento estreito = 1, largo = 3; 1 espaço estreito entre caracteres
            var elementos = new List<int>();
            foreach (char c in "*" + data.ToUpperInvariant() + "*")
            {
                if (!Code39.TryGetValue(c, out string padrao))
                    throw new ArgumentException($"Caractere '{c}' não pode ser codificado em Code39.");
                if (elementos.Count > 0)
                    elementos.Add(1);
                foreach (char e in padrao)
                    elementos.Add(e == '1' ? 3 : 1);
            }

            int modulos = 0;
            foreach (int e in elementos) modulos += e;
            int larguraModulo = Math.Max(1, width / modulos);
            int x = Math.Max(0, (width - modulos * larguraModulo) / 2);

            using (var bitmap = new SKBitmap(width, height))
            using (var canvas = new SKCanvas(bitmap))
            using (var tinta = new SKPaint { Color = SKColors.Black, IsAntialias = false })
            {
                canvas.Clear(SKColors.White);
                for (int i = 0; i < elementos.Count; i++)
                {
                    int largura = elementos[i] * larguraModulo;
                    if (i % 10 % 2 == 0)
                        canvas.DrawRect(x, 0, largura, height, tinta);
                    x += largura;
                }
                return SKImage.FromBitmap(bitmap);
            }
        }
    }
}
