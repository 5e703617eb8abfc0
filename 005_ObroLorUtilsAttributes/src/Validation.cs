using System;
using System.Linq;

namespace ObroLor.Utils
{
	public enum TipoCartao
	{
		CartaoTransporte
	}

	public static class Validation
	{
		public static bool ValidarCPF(String cpf)
		{
			if (cpf == null || cpf.Length != 11 || !cpf.All(Char.IsDigit) || cpf.Distinct().Count() == 1)
				return false;
			return Digito(cpf, 9, 10) == cpf[9] - '0' && Digito(cpf, 10, 11) == cpf[10] - '0';
		}

		public static bool ValidarCnpj(String cnpj)
		{
			if (cnpj == null || cnpj.Length != 14 || !cnpj.All(Char.IsDigit) || cnpj.Distinct().Count() == 1)
				return false;
			return Digito(cnpj, 12, 9) == cnpj[12] - '0' && Digito(cnpj, 13, 9) == cnpj[13] - '0';
		}

		/// <summary>
		/// A transport card number is the 13 digits of "##.##.########-#".
		/// </summary>
		public static bool ValidaCartaoTransporte(TipoCartao tipo, String numero)
		{
			return numero != null && numero.Length == 13 && numero.All(Char.IsDigit);
		}

		// Modulo 11 check digit of the first "length" digits; weights rise from 2 at the right up to "maxWeight",
		// then start again at 2 (CPF: 10 and 11 without restart, CNPJ: 2..9 cycling).
		static int Digito(String value, int length, int maxWeight)
		{
			int sum = 0, weight = 2;
			for (int i = length - 1; i >= 0; i--)
			{
				sum += (value[i] - '0') * weight;
				weight = weight == maxWeight ? 2 : weight + 1;
			}
			int rest = sum % 11;
			return rest < 2 ? 0 : 11 - rest;
		}
	}
}
