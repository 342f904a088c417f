/*
 * Encrypts strings with Triple DES in ECB mode without built-in padding, encrypts a padded block
 * with an RSA public key given as a hex modulus and exponent, hashes with SHA-256 and converts
 * between bytes and hex text. Keys and ciphertext travel as hex strings: GetHexadecimalData turns
 * hex into bytes on the way in, and ConvertToHex turns bytes into lowercase hex on the way out.
 * AddPadding pads Triple DES input with a 0x80 marker and zeros, which TripleDesDecrypt strips
 * again. The two methods therefore work as a pair with the same hex key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Numerics;
using System.Linq;
using System.Globalization;

namespace XamarinFormsLibrary.Services
{
	public class EncryptionService
	{
		private const string PADING_ZERO = "0";
		private const string FORMATING = "{0}{1}";
		private const string PADING_EIGHT = "8";
		private const string PADING_F = "F";
		private const string ASTERISK = "*";

		public String TripleDesEncrypt(String toEncrypt, String key)
		{
			// The key is decoded from hex, so it needs 32 or 48 hex digits to give the 16 or 24
			// bytes that Triple DES accepts.
			byte[] keyArray;
			// AddPadding always appends at least one byte, so the length becomes a whole number of
			// 8-byte blocks, as the None padding mode requires; e.g. 5 bytes become 8 and 8 bytes
			// become 16.
			byte[] toEncryptArray = AddPadding(Encoding.UTF8.GetBytes(toEncrypt));
			//Set the secret key for the tripleDES algorithm
            keyArray = GetHexadecimalData(key);
                                                //Create the ECB(mode) Cipher Object for the Encryption
			var tdes = new TripleDESCryptoServiceProvider
			{
				Key = keyArray,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.None,
			};

			ICryptoTransform cTransform = tdes.CreateEncryptor();
			//Transform the byte array of information  
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			//Release resources held by TripleDes Encryptor                
			tdes.Clear();
			//Return the encrypted data in the form of string
			return ConvertToHex(resultArray);
		}

		public String TripleDesDecrypt(String cipherString, String key)
		{
			// The input must be hex whose byte length is a multiple of 8, as TripleDesEncrypt
			// produces; since no padding mode is set, other lengths fail in the decryptor.
			byte[] toEncryptArray = GetHexadecimalData(cipherString);
			//Set the secret key for the tripleDES algorithm
			var tdes = new TripleDESCryptoServiceProvider
			{
				Key = GetHexadecimalData(key),
				Mode = CipherMode.ECB,
				Padding = PaddingMode.None
			};

			ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			tdes.Clear();
			//Drop the 0x80 and zeros that AddPadding appended
			int length = Array.LastIndexOf(resultArray, (byte)0x80);
			// Only zeros follow the marker, so the last 0x80 is the marker even when the UTF-8
			// text itself holds 0x80 bytes; with no marker the whole buffer is decoded.
			String utf8String = System.Text.Encoding.UTF8.GetString(resultArray, 0, length < 0 ? resultArray.Length : length);
			return utf8String;
		}

		public String RsaEncrypt(String inputData, String rsaModulus, String rsaExponent)
		{
			// keySize is the modulus length in bytes, halved, since each byte takes two hex
			// digits. E.g. a 256-digit modulus gives 64, and AddSpaces then fills the text to 128
			// characters, the modulus length in bytes. A null modulus, or one shorter than four
			// digits, gives 0, and the modulo in Padding then divides by zero.
			int keySize = ((rsaModulus?.Length ?? 0) / 4);
			// The appended asterisk marks where the input ends, so AddSpaces can turn the fill
			// after it into spaces.
			byte[] retString = System.Text.Encoding.UTF8.GetBytes(AddSpaces(inputData + ASTERISK, keySize));

			var rsa = new RSACryptoServiceProvider();
			var rsaKeyInfo = new RSAParameters
			{
				Modulus = GetHexadecimalData(rsaModulus),
				Exponent = GetHexadecimalData(rsaExponent)
			};
			//Set RSAKeyInfo to the RSA object
			rsa.ImportParameters(rsaKeyInfo);
			byte[] resultArray = rsa.EncryptValue(retString);
															 //Return the encrypted data in the form of string
			return ConvertToHex(resultArray);
		}

		public string GetHash(string strinData, Encoding encoding)
		{
			// A null encoding falls back to UTF-8; the digest is 32 bytes, so the result is 64
			// lowercase hex digits.
			byte[] bytes = (encoding ?? Encoding.UTF8).GetBytes(strinData);
			var objSHA_256 = new SHA256Managed();

			byte[] resultGet = objSHA_256.ComputeHash(bytes);

			return ByteArrayToString(resultGet).ToLower();
		}

		public MemoryStream GetStreamFromBase64(string str)
		{
			// Text that is not valid Base64 makes Convert.FromBase64String throw.
			return new MemoryStream(Convert.FromBase64String(str));
		}

		#region Helpers

		public string ConvertToHex(byte[] encryptedData)
		{
			string stringEncryptedData = "";

			foreach (byte b in encryptedData)
			{
				// Each byte becomes two hex digits, high nibble first; e.g. 0xA7 gives "a7", and
				// 0x05 keeps its leading zero as "05".
				int msb = (b & 0xF0) / 16;
				int lsb = b & 0x0F;
				stringEncryptedData += msb.ToString("X") + lsb.ToString("X");
			}

			return stringEncryptedData.ToLower();
		}

		public string XorHex(string str1, string str2)
		{
			// NumberStyles.HexNumber reads a leading digit from 8 to F as a sign bit, so such
			// strings parse as negative. E.g. "0F" xor "01" gives 0E, padded with zeros to at
			// least 32 uppercase digits.
			var num1 = BigInteger.Parse(str1, NumberStyles.HexNumber);
			var num2 = BigInteger.Parse(str2, NumberStyles.HexNumber);

			return (num1 ^ num2).ToString("X32");
		}

		private string ByteArrayToString(byte[] ba)
		{
			// BitConverter output is uppercase with dashes; removing them leaves two digits per
			// byte.
			return BitConverter.ToString(ba).Replace("-", "");
		}

		private byte[] GetHexadecimalData(string prettyData)
		{
			// Characters are grouped into pairs by index, with counter/2 in integer division, and
			// each pair becomes one byte; e.g. "1f2a" gives 0x1F, 0x2A. An odd length leaves a
			// one-character last group with no slot left in retArray.
			byte[] retArray = new byte[prettyData.Length / 2];
			int counter = 0;
			var sources = prettyData.ToLookup(c => Math.Floor((double)(counter++ / 2)))
				.Select(e => new string(e.ToArray()));
			counter = 0;
			foreach (string strHex in sources)
			{
				int msb = int.Parse(strHex.First().ToString(), NumberStyles.HexNumber);
				int lsb = int.Parse(strHex.Last().ToString(), NumberStyles.HexNumber);
				int hexValue = (msb * 16) + lsb;
				retArray[counter++] = (byte)hexValue;
			}
			return retArray;
		}

		private byte[] AddPadding(byte[] val)
		{
			// The fill is 1 to 8 bytes and never 0, so the 0x80 marker always has room; e.g. 13
			// bytes get 3 and 16 bytes get 8.
			int bytes = 8 - (val.Length % 8);
			int index = val.Length + bytes;
			var arrayResult = new byte[index];

			val.CopyTo(arrayResult, 0);
			index = val.Length;
			arrayResult[index] = 0x80;
			index++;

			while (index < arrayResult.Length)
			{
				arrayResult[index] = 0x00;
				index++;
			}
			return arrayResult;
		}

		private static string AddSpaces(string text, int leng)
		{
			string resultText = Padding(text, CrytoMethod.Padding1, leng);
			// Every '0' after the first asterisk becomes a space, including any zeros the input
			// itself holds after an asterisk; text before the first asterisk is kept as is.
			resultText = resultText.Substring(0, resultText.IndexOf(ASTERISK[0]) + 1) + resultText.Substring(resultText.IndexOf(ASTERISK[0]) + 1).Replace(PADING_ZERO, " ");

			return resultText;
		}

		private static string Padding(string sCadena, CrytoMethod iMetodo, int iBytesTamanoBloque)
		{
			// The block length is counted in characters, twice the byte count. Each mode appends
			// until the length is a multiple of it: Padding1 adds zeros, Padding2 an '8' followed
			// by zeros, and Padding3 'F' characters.
			int iTamanoBlque = iBytesTamanoBloque * 2;

			switch (iMetodo)
			{
				case CrytoMethod.Padding1:
					while (sCadena.Length % iTamanoBlque != 0)
					{
						sCadena = string.Format(FORMATING, sCadena, PADING_ZERO);
					}
					break;

				case CrytoMethod.Padding2:
					bool bPrimero = true;
					while (sCadena.Length % iTamanoBlque != 0)
					{
						if (bPrimero)
						{
							sCadena = string.Format(FORMATING, sCadena, PADING_EIGHT);
							bPrimero = false;
						}
						else
						{
							sCadena = string.Format(FORMATING, sCadena, PADING_ZERO);
						}
					}
					break;

				case CrytoMethod.Padding3:
					while (sCadena.Length % iTamanoBlque != 0)
					{
						sCadena = string.Format(FORMATING, sCadena, PADING_F);
					}
					break;
			}

			return sCadena;
		}

		#endregion
	}
}
