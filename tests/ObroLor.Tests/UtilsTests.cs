/*
 * Unit tests for the utility helpers, run without the API or the database. They cover SQL literal
 * quoting, CPF and CNPJ check-digit validation, and mask filling. They also test how Load maps a
 * data reader row onto model properties, including type conversion, skipped columns and null
 * handling.
 */
using System;
using System.Data;
using ObroLor.Data.Enums;
using ObroLor.Data.Models;
using ObroLor.Utils;
using Xunit;

namespace ObroLor.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ToQuote_WritesNullAndDoublesQuotes()
        {
            Assert.Equal("NULL", QuoteInject.ToQuote((string)null));
            // The apostrophe is doubled and the whole value is wrapped in single quotes, while a
            // null string becomes the bare keyword.
            Assert.Equal("'D''Ávila'", "D'Ávila".ToQuote());
            Assert.Equal("NULL", ((decimal?)null).ToQuote());
            // Decimals are written unquoted with a point as the separator.
            Assert.Equal("1234.56", 1234.56m.ToQuote());
        }

        [Fact]
        public void ValidarCPF_And_Cnpj_CheckTheDigits()
        {
            Assert.True(Validation.ValidarCPF("52998224725"));
            // Changing only the last check digit (5 to 6) must make the number fail.
            Assert.False(Validation.ValidarCPF("52998224726"));
            // All-ones passes the digit arithmetic: 54 mod 11 is 10, giving 1, and 65 mod 11 is
            // 10, giving 1 again. The validator must therefore reject repeated digits separately.
            Assert.False(Validation.ValidarCPF("11111111111"));
            Assert.True(Validation.ValidarCnpj("11222333000181"));
            Assert.False(Validation.ValidarCnpj("11222333000182"));
        }

        [Fact]
        public void Mask_FillsEachSharpInOrder()
        {
            // The mask has 2+2+8+1 = 13 sharps for 13 digits, and each digit replaces the next
            // sharp, left to right.
            Assert.Equal("71.06.12345678-1", Function.Mask("##.##.########-#", "7106123456781"));
        }

        [Fact]
        public void Load_ConvertsNumbersAndSkipsMissingColumnsAndNulls()
        {
            var table = new DataTable();
            table.Columns.Add("PERCCRED", typeof(decimal));
            table.Columns.Add("IDPARCEIRO", typeof(decimal));
            table.Columns.Add("PERCDIN", typeof(decimal));
            table.Columns.Add("EXTRA", typeof(string));
            // EXTRA matches no property and must be ignored without an error, and the DBNull in
            // PERCDIN must leave the preset value.
            table.Rows.Add(2.5m, 7m, DBNull.Value, "x");
            var comissao = new AtmComissaoConfigModel { PercDin = 9m };
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                comissao.Load(reader);
            }
            Assert.Equal(2.5m, comissao.PercCred);
            // A decimal column is converted to the integer property.
            Assert.Equal(7, comissao.IdParceiro);
            // The value 9 set before Load survives because null cells are skipped.
            Assert.Equal(9m, comissao.PercDin);

            var usuarios = new DataTable();
            usuarios.Columns.Add("SEXO", typeof(decimal));
            usuarios.Columns.Add("ATIVO", typeof(decimal));
            usuarios.Rows.Add(DBNull.Value, 1m);
            var usuario = new UsuarioModel();
            using (var reader = usuarios.CreateDataReader())
            {
                reader.Read();
                usuario.Load(reader);
            }
            Assert.Null(usuario.Sexo);
            // The decimal 1 is converted to true for a boolean property.
            Assert.True(usuario.Ativo);

            var recargas = new DataTable();
            recargas.Columns.Add("BOLETO", typeof(decimal));
            recargas.Rows.Add(1m);
            var recarga = new RecargaModel();
            using (var reader = recargas.CreateDataReader())
            {
                reader.Read();
                recarga.Load(reader);
            }
            // The numeric column is converted to the enum member the property expects.
            Assert.Equal(RecargaTipo.Boleto, recarga.Boleto);
        }
    }
}
