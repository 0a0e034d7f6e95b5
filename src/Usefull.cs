/*
 * Static helpers for number and time formatting, string checks, symmetric encryption of strings
 * and bytes with Base64 wrapping, random password generation and directory creation. The crypto
 * methods all build a cipher through GetCTransform from a key phrase chosen by ECryptoKey. Any
 * exception they meet is caught and returned as null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Usefull
{
	/// <summary>
	/// One suffix per division by 1000, in order: the first pass uses k, the second M.
	/// </summary>
	private static char[] incPrefixes = { 'k', 'M', 'G', 'T', 'P', 'E', 'Z', 'Y' };

	public static string FormatCurrencyString(int currencyValue, int maxCharactersAllowed)
	{

		string resString = currencyValue.ToString();

		// The plain number already fits, so it is returned unchanged.
		if (maxCharactersAllowed >= resString.Length)
			return resString;

		int prefixedValue = currencyValue;

		int incNumber = 0;

		// Each pass divides the already divided value again and moves to the next suffix: 1234567
		// with a limit of 4 gives "1234k" (5 characters), then "1M".
		while (maxCharactersAllowed < resString.Length)
		{
			prefixedValue = prefixedValue/1000;
			resString = prefixedValue.ToString() + incPrefixes[incNumber];
			incNumber++;
		}

		return resString;
	}

	public static bool IsNullOrWhiteSpace(string value)
	{
		if (string.IsNullOrEmpty(value))
			return true;

		// Trimming catches strings made only of whitespace, e.g. "  " becomes empty.
		return string.IsNullOrEmpty(value.Trim());
	}
	public static string CapitalizeFirstLetter(string s)
	{
		if (string.IsNullOrEmpty(s))
			return string.Empty;

		// Leaves the rest untouched, e.g. "hELLO" becomes "HELLO".
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	/// <summary>
	/// Builds HH:MM:SS with each part zero-padded to two digits; only the Hours component is used,
	/// so whole days are dropped: 1 day 2 h 3 min 4 s gives "02:03:04".
	/// </summary>
	public static string FormatTimeSpan(TimeSpan time)
	{
		string resulString = string.Empty;
		if (time.Hours < 10)
		{
			resulString += "0" + time.Hours + ":";
		}
		else
		{
			resulString += time.Hours + ":";
		}

		if (time.Minutes < 10)
		{
			resulString += "0" + time.Minutes + ":";
		}
		else
		{
			resulString += time.Minutes + ":";
		}
		
		if (time.Seconds < 10)
		{
			resulString += "0" + time.Seconds;
		}
		else
		{
			resulString += time.Seconds;
		}
		
		return resulString;
	}
	public class Crypto
	{
		public enum ECryptoKey
		{
			DEFAULT_KEY = 0,
			COMMUNITY_KEY = 1,
			COMMUNITY_CACHE_KEY = 2,
			S3_FILES_KEY = 3,
			NO_ENCRYPTION = 4
		}

		/// <summary>
		/// Indexed by ECryptoKey values 0 to 3; NO_ENCRYPTION (4) has no entry, so every caller
		/// returns before reaching GetCTransform with it.
		/// </summary>
		static string[] phrases = {
		  "PLACEHOLDER_KEY_0000000000000001",
		  "PLACEHOLDER_KEY_0000000000000002",
		  "PLACEHOLDER_KEY_0000000000000003",
		  "PLACEHOLDER_KEY_0000000000000004"};

	    public static string EncryptToBase64String(string toEncrypt)
		{
				return EncryptToBase64String (toEncrypt, ECryptoKey.DEFAULT_KEY);
		}

		public static string EncryptToBase64String(string toEncrypt, ECryptoKey key)
		{
		
			// NO_ENCRYPTION hands back the input as is, whereas the byte methods return null for
			// it.
			if (key == ECryptoKey.NO_ENCRYPTION)
				return toEncrypt;

			try
			{
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

                var tdes = GetCTransform(key);

                var cTransform = tdes.CreateEncryptor();
                // Encrypts the UTF-8 bytes in one call; PKCS7 padding fills the output to whole
                // 16-byte blocks, e.g. 5 bytes in give 16 out.
                var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

				return Convert.ToBase64String(resultArray, 0, resultArray.Length);
			}
			catch
			{
				// Any exception during encoding or encryption, including a null input, yields
				// null.
				return null;
			}
		}

        public static System.Security.Cryptography.RijndaelManaged GetCTransform(ECryptoKey i)
        {
            // The key bytes are the UTF-8 bytes of the chosen phrase, so the phrase's byte length
            // sets the key size; each call returns a new cipher object.
            byte[] key = Encoding.UTF8.GetBytes(phrases[(int)i]);

            var tdes = new RijndaelManaged();        
            tdes.Key = key;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            return tdes;
        }

		public static string DecryptFromBase64String(string toDecrypt)
		{
			return DecryptFromBase64String (toDecrypt, ECryptoKey.DEFAULT_KEY);
		}

        public static string DecryptFromBase64String(string toDecrypt, ECryptoKey key)
        {
            if (key == ECryptoKey.NO_ENCRYPTION)
                return toDecrypt;

            try
            {
                // The input must be valid Base64; bad text, a wrong key or bad padding are caught
                // below and give null.
                byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

                var tdes = GetCTransform(key);

                var cTransform = tdes.CreateDecryptor();
                var resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

                return UTF8Encoding.UTF8.GetString(resultArray);
            }
            catch
            {
                return null;
            }
        }

		public static bool TryDecryptFromBase64String(string toDecrypt, out string outDecrypted)
		{
			return TryDecryptFromBase64String (toDecrypt, ECryptoKey.DEFAULT_KEY, out outDecrypted);
		}

        public static bool TryDecryptFromBase64String(string toDecrypt, ECryptoKey key, out string outDecrypted)
        {
            // Starts as the input, so text that fails the Base64 check is passed back unchanged
            // and counts as success when non-empty.
            outDecrypted = toDecrypt;

            if (key == ECryptoKey.NO_ENCRYPTION)
                return true;

            if (IsBase64String(toDecrypt))
            {
                outDecrypted = DecryptFromBase64String(toDecrypt, key);
            }

            // Reports failure for empty input or when decryption returned null.
            return !string.IsNullOrEmpty(outDecrypted);
        }

        public static bool IsBase64String(string s)
		{
			// Requires a non-null string; trimming lets surrounding whitespace pass.
			s = s.Trim();

			// Checks that the length is a multiple of 4 and the characters fit the alphabet with
			// up to three trailing '=' signs; plain words such as "abcd" also pass, and the
			// decryption that follows then decides.
			return (s.Length % 4 == 0) && Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
		}

		public static byte[] TryDecryptBytes(byte[] ecryptedBytes)
		{
			return TryDecryptBytes (ecryptedBytes, ECryptoKey.DEFAULT_KEY);
		}

        public static byte[] TryDecryptBytes(byte[] ecryptedBytes, ECryptoKey key)
        {
            // Unlike the string methods, NO_ENCRYPTION gives null here rather than passing the
            // data through.
            if (key == ECryptoKey.NO_ENCRYPTION)
                return null;

            try
            {
                var tdes = GetCTransform(key);

                var cTransform = tdes.CreateDecryptor();
                var resultArray = cTransform.TransformFinalBlock(ecryptedBytes, 0, ecryptedBytes.Length);

                return resultArray;
            }
            catch
            {
                return null;
            }
        }

        public static byte[] EncryptToBytes(byte[] toEncrypt)
		{
			return EncryptToBytes (toEncrypt, ECryptoKey.DEFAULT_KEY);
		}

        public static byte[] EncryptToBytes(byte[] toEncrypt, ECryptoKey key)
        {
            // NO_ENCRYPTION returns null here too, so callers must treat null as no result.
            if (key == ECryptoKey.NO_ENCRYPTION)
                return null;

            try
            {
                var toEncryptArray = toEncrypt;

                var tdes = GetCTransform(key);

                var cTransform = tdes.CreateEncryptor();
                var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                return resultArray;
            }
            catch
            {
                return null;
            }
        }

		public static class PasswordGenerator
		{
			/// <summary>
			/// The three sets hold 42 letters, 8 digits and 13 symbols, 63 characters in all.
			/// </summary>
			static string passwordAllowedCharacters = "abcdefghjkmnpqrstwxyzABCDEFGHJKMNPQRSTWXYZ";
			static string passwordAllowedDigits = "23456789";
			static string passwordAllowedSpecials = "*$-+?_&=!%{}/";
			static string passwordAlphaNumerics = passwordAllowedCharacters + passwordAllowedDigits;
			static string passwordAllAllowedCharacters = passwordAlphaNumerics + passwordAllowedSpecials;

			public static string Generate(int length = 16)
			{
				return Generate(length, passwordAllAllowedCharacters);
			}

			private static string Generate(int length, string allowedCharacters)
			{
				// Draws one cryptographic random byte per output character.
				RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();
				byte[] data = new byte[length];
				crypto.GetBytes(data);

				StringBuilder result = new StringBuilder(length);
				for (int i = 0; i < length; i++)
				{
					// Maps a byte to a character by remainder: with the 63-character set, byte 200
					// gives 200 % 63 = 11, the letter 'n'.
					int valueIndex = (int)data[i] % allowedCharacters.Length;
					char value = allowedCharacters[valueIndex];
					result.Append(value);
				}

				return result.ToString();
			}
		}
	}

	public static class Directory
	{
		public static void CreateDirectory(string directory)
		{

			// Checks first, so calling this for an existing directory does nothing.
			if (!System.IO.Directory.Exists(directory))
			{
				System.IO.Directory.CreateDirectory(directory);
			}
		}
	}
}
