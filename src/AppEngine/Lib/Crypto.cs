/*
 * Static helpers for reversible encryption, hashing and short codes. Encrypt and Decrypt use
 * TripleDES in ECB mode with KEY, the MD5 of the static key set in the static constructor.
 * SecureEncrypt and SecureDecrypt use AES-256 in CBC mode with a fresh salt per message and a
 * PBKDF2 key built from that same static key plus a caller secret. The RSA helpers exchange Base64
 * CSP blobs made by RSAKeyGenerator. qCipherEnc and qCipherDec substitute letters for hex digits.
 * The GetHash methods fold MD5 or SHA1 hex into short codes. Failures are logged through
 * Log.RegisterEvent and usually answered with null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AppEngine.Lib
{
	/// <summary>
	/// Encryption class.
	/// </summary>
	public static class Crypto
	{
		/// <summary>
		/// Each instance makes one new 2048-bit key pair and keeps both halves as Base64 CSP blobs.
		/// PublicKey is meant for RSAEncrypt and Privatekey for RSADecrypt.
		/// </summary>
		public class RSAKeyGenerator
		{
			string _private_key;
            string _public_key;

			public static RSACryptoServiceProvider GetServiceProvider()
			{
				// ProviderType 1 selects the full RSA provider type. Every call returns a provider
				// holding a new random key, so callers that need a specific key must import a
				// blob.
				CspParameters csp_parameter = new CspParameters { ProviderType = 1 };
				return new RSACryptoServiceProvider(2048, csp_parameter);
			}

			public RSAKeyGenerator()
			{
				var rsa = GetServiceProvider();

				// ExportCspBlob(true) includes the private parameters, while ExportCspBlob(false)
				// holds only the public modulus and exponent.
				_private_key = Convert.ToBase64String(rsa.ExportCspBlob(true));
				_public_key = Convert.ToBase64String(rsa.ExportCspBlob(false));
			}

			public string Privatekey
			{
				get { return _private_key; }
			}

			public string PublicKey
			{
				get
				{
					return _public_key;
				}
			}
		}

		/// <summary>
		/// Define los caractéres a utilizar en Hash8
		/// </summary>
		private const string _SHORT_HASH_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		/// <summary>
		/// Inicializa el objeto <seealso cref="AppEngine.Lib.Crypto"/>
		/// </summary>
		static Crypto()
		{
			// key must be assigned before KEY is computed from it. GetSecureKey reads the same
			// static key string later.
			key = "<ENCRYPTION_KEY>";

			using (var md5_hash = new MD5CryptoServiceProvider())
			{
				KEY = md5_hash.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
			}
		}

		static string key;
		/// <summary>
		/// The 16-byte MD5 digest of key, used as the TripleDES key by Encrypt and Decrypt.
		/// </summary>
		static byte[] KEY;

		/// <summary>
		/// Realiza una encriptación de los datos suministrados en la cadena utilizando la clave por defecto.
		/// Algoritmo de cifrado: TripleDES.
		/// </summary>
		/// <returns>The encrypt.</returns>
		/// <param name="data">Datos a encriptar.</param>
		public static string Encrypt(this string data)
		{
			// Null or empty input gives an empty string rather than null, and Decrypt does the
			// same, so empty values round-trip.
			if (string.IsNullOrEmpty(data))
				return string.Empty;

			var bytes = UTF8Encoding.UTF8.GetBytes(data);
			byte[] result;

			using (var tDes = new TripleDESCryptoServiceProvider())
			{
				tDes.Key = KEY;
				// ECB uses no IV, so the same text with the same KEY always gives the same Base64
				// output.
				tDes.Mode = CipherMode.ECB;
				tDes.Padding = PaddingMode.PKCS7;

				ICryptoTransform cryptoTransform;

				try
				{
					cryptoTransform = tDes.CreateEncryptor();
				}
				catch (CryptographicException ex)
				{
					Log.RegisterEvent("Problemas al encriptar información. " + ex.Message, Log.RegisterEventType.Critical);
					// null is returned only when the encryptor cannot be created. This keeps it
					// distinct from the empty string returned for empty input.
					return null;
				}

				// PKCS7 pads to the 8-byte TripleDES block. A 5-byte input becomes 8 bytes (12
				// Base64 chars), and an 8-byte input gets a full extra block, giving 16 bytes (24
				// chars).
				result = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
				tDes.Clear();
			}

            return Convert.ToBase64String(result, 0, result.Length);
		}

		/// <summary>
		/// Realiza una desencriptación de la cadena pasada como parámetro.
		/// </summary>
		/// <returns>String desencriptado</returns>
		/// <param name="data">Cadena que desea desencriptar.</param>
		public static string Decrypt(this string data)
		{
			if (string.IsNullOrEmpty(data))
				return string.Empty;

			// Invalid Base64 makes FromBase64String throw here. A padding failure in
			// TransformFinalBlock also throws, because the try block covers only CreateDecryptor.
			var bytes = Convert.FromBase64String(data);
			byte[] result;

			using (var tDes = new TripleDESCryptoServiceProvider())
			{
				tDes.Key = KEY;
				tDes.Mode = CipherMode.ECB;
				tDes.Padding = PaddingMode.PKCS7;

				ICryptoTransform cryptoTransform;

				try
				{
					cryptoTransform = tDes.CreateDecryptor();
				}
				catch (Exception Ex)
				{
					Log.RegisterEvent("Error en Crypto.Decrypt. " + Ex.Message, Log.RegisterEventType.Critical);
					return null;
				}

				result = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
				tDes.Clear();
			}

            return UTF8Encoding.UTF8.GetString(result);
		}

        /// <summary>
        /// Cifra un texto plano sustituyendo sus dígitos hexadecimales con una clave aleatoria
        /// que se antepone al resultado.
        /// </summary>
        public static string qCipherEnc(string data)
        {
            // Example: "Ab" has bytes 41 62, reversed to "6241". If the random key maps 6→K, 2→H,
            // 4→M and 1→G, the body is "KHMG". The result is the reversed 16-letter key followed
            // by that body, all lowercased.
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            char[] hexadecimals = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            List<char> list_of_letter = new List<char>(19);
            List<char> new_hexadecimal = new List<char>();
            Random rnd = new Random();

            // Characters 71 to 90 are the 20 letters 'G' to 'Z', none of which is a hex digit.
            // Because of this, the later chained Replace calls never substitute a character that
            // was already replaced.
            for (int i = 71; i <= 90; i++)
                list_of_letter.Add((char)i);

            for (int i = 0; i <= 15; i++)
            {
                int rnd_index = rnd.Next(0, list_of_letter.Count);
                new_hexadecimal.Add(list_of_letter[rnd_index]);
                // Removing each picked letter keeps all 16 substitutes distinct, which makes the
                // mapping reversible.
                list_of_letter.RemoveAt(rnd_index);
            }

            List<string> splited_data = new List<string>();
            // BitConverter yields text such as "41-62". Splitting on '-' and reversing reorders
            // whole bytes, not the nibbles inside them.
            splited_data.AddRange(BitConverter.ToString(Encoding.UTF8.GetBytes(data)).ToUpper().Split('-'));
            splited_data.Reverse();

            string replaced = string.Join("", splited_data);

            for (int i = 0; i <= 15; i++)
            {
                replaced = replaced.Replace(hexadecimals[i], new_hexadecimal[i]);
            }

            // The key is stored reversed, so qCipherDec finds the letter for digit i at position
            // 15 - i.
            new_hexadecimal.Reverse();

            return (string.Join("", new_hexadecimal) + replaced).ToLower();
        }

        /// <summary>
        /// Descifra un texto cifrado con <see cref="qCipherEnc"/>.
        /// </summary>
        public static string qCipherDec(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            StringBuilder _combinacion = new StringBuilder();

            // The first 16 characters are the key and the rest is the body. A non-empty input
            // shorter than 16 characters makes Substring throw.
            string _pseudoKey = data.Substring(0, 16).ToUpper();
            string hexadecimal_string = data.Substring(16).ToUpper();
            char[] hexadecimales = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            _combinacion.Append(hexadecimal_string);

            for (int i = 0; i < 16; i++)
            {
                // Each key letter turns back into its hex digit. Since the key letters are never
                // hex digits, the order of the replacements cannot cause collisions.
                _combinacion.Replace(_pseudoKey[15 - i], hexadecimales[i]);
            }

            // The restored hex goes to Text.HexToByte and is decoded as UTF-8. Text.ReverseString
            // then reverses it, matching the byte reversal done in qCipherEnc.
            return Text.ReverseString(Encoding.UTF8.GetString(Text.HexToByte(_combinacion.ToString())));
        }

		public static string Base64Encode(this string data)
		{
			if (string.IsNullOrEmpty(data))
				return string.Empty;

			// Null or empty gives an empty string, and any other text is encoded from its UTF-8
			// bytes.
			var bytes = UTF8Encoding.UTF8.GetBytes(data);
			return Convert.ToBase64String(bytes);
		}

		public static string Base64Decode(this string data)
		{
			if (string.IsNullOrEmpty(data))
				return string.Empty;

			// Text that is not valid Base64 makes FromBase64String throw, and callers such as the
			// login handlers do not catch it.
			var bytes = Convert.FromBase64String(data);
			return UTF8Encoding.UTF8.GetString(bytes);
		}

        /// <summary>
        /// Obtiene la clave secreta a partir del hash de la clave interna y la clave suministrada.
        /// </summary>
        /// <returns>The secret key.</returns>
        private static byte[] GetSecureKey(string secret_key)
        {
            // The PBKDF2 password is the UTF-8 bytes of the 32-character lowercase MD5 hex of
            // "APPENGINE~key~secret_key". Changing any of these parts makes earlier SecureEncrypt
            // output unreadable.
            return Encoding.UTF8.GetBytes(GetMD5(string.Join("~", "APPENGINE", key, secret_key)));
        }

        /// <summary>
        /// Encripta las suministrada como parámetro usando el criptos AES 256 con una interación de miles de cadenas
        /// adicionales para generar la clave propia con cada mensaje encriptado.
        /// </summary>
        /// <returns>The encrypt.</returns>
        /// <param name="data">Data.</param>
        public static string SecureEncrypt(string data, string secret_key)
        {
            // Empty input gives null here, unlike Encrypt, which returns an empty string.
            if (string.IsNullOrEmpty(data))
                return null;

            byte[] encryptedBytes;
            byte[] DataArray = UTF8Encoding.UTF8.GetBytes(data);
            // A new 8-byte random salt per call makes the same text encrypt differently every
            // time.
            byte[] Salt = new byte[8];

            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(Salt);

            byte[] passwordBytes = GetSecureKey(secret_key);

            using (MemoryStream memory_stream = new MemoryStream())
            {
                // The output layout is salt first, then ciphertext. SecureDecrypt reads the salt
                // back from the first 8 bytes.
                memory_stream.Write(Salt, 0, Salt.Length);

                using (RijndaelManaged crypto_key = new RijndaelManaged())
                {
                    crypto_key.KeySize = 256;
                    crypto_key.BlockSize = 128;

                    // PBKDF2 runs 1000 iterations. The first 32 bytes become the key and the next
                    // 16 bytes the IV, and SecureDecrypt must draw them in the same order. Because
                    // the IV also comes from the salt, each message gets its own IV.
                    using (Rfc2898DeriveBytes hash_bytes = new Rfc2898DeriveBytes(passwordBytes, Salt, 1000))
                    {
                        crypto_key.Key = hash_bytes.GetBytes(crypto_key.KeySize / 8);
                        crypto_key.IV = hash_bytes.GetBytes(crypto_key.BlockSize / 8);
                    }

                    crypto_key.Mode = CipherMode.CBC;

                    using (var stream = new CryptoStream(memory_stream, crypto_key.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        stream.Write(DataArray, 0, DataArray.Length);
                        // Closing the CryptoStream writes the final padded block and closes
                        // memory_stream. MemoryStream.ToArray still works after the stream is
                        // closed.
                        stream.Close();
                    }

                    encryptedBytes = memory_stream.ToArray();
                }
            }

            // Example: a 5-byte text gives one 16-byte AES block plus the 8-byte salt, which is 24
            // bytes or 32 Base64 characters.
            return Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);
        }

        /// <summary>
        /// Desencripta datos cifrados con <see cref="SecureEncrypt"/>.
        /// </summary>
        /// <returns>The decrypt.</returns>
        /// <param name="data">Data.</param>
        public static string SecureDecrypt(string data, string secret_key)
        {
            if (string.IsNullOrEmpty(data))
                return null;

            byte[] DataArray = Convert.FromBase64String(data);
            byte[] decryptedBytes;
            byte[] passwordBytes = GetSecureKey(secret_key);
            // The first 8 bytes are the salt written by SecureEncrypt. The ciphertext starts right
            // after them.
            byte[] Salt = DataArray.Take(8).ToArray();

            using (MemoryStream memory_stream = new MemoryStream())
            {
                using (RijndaelManaged crypto_key = new RijndaelManaged())
                {
                    crypto_key.KeySize = 256;
                    crypto_key.BlockSize = 128;

                    using (Rfc2898DeriveBytes hash_bytes = new Rfc2898DeriveBytes(passwordBytes, Salt, 1000))
                    {
                        crypto_key.Key = hash_bytes.GetBytes(crypto_key.KeySize / 8);
                        crypto_key.IV = hash_bytes.GetBytes(crypto_key.BlockSize / 8);
                    }

                    crypto_key.Mode = CipherMode.CBC;

                    using (var stream = new CryptoStream(memory_stream, crypto_key.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // A different secret_key derives a different key and IV. The padding check
                        // at Close then typically throws, and nothing here catches it.
                        stream.Write(DataArray, Salt.Length, DataArray.Length - Salt.Length);
                        stream.Close();
                    }

                    decryptedBytes = memory_stream.ToArray();
                }
            }

            return UTF8Encoding.UTF8.GetString(decryptedBytes);
        }

        /// <param name="public_key">RSA public key</param>
        public static string RSAEncrypt(string data, string public_key)
        {
            // The provider starts with a throwaway key, which ImportCspBlob replaces. Encrypt with
            // false uses PKCS#1 v1.5 padding, so a 2048-bit key accepts at most 245 bytes of UTF-8
            // text.
            var csp_service = RSAKeyGenerator.GetServiceProvider();

            csp_service.ImportCspBlob(Convert.FromBase64String(public_key));

            return Convert.ToBase64String(csp_service.Encrypt(Encoding.UTF8.GetBytes(data), false));
        }


        public static string RSADecrypt(string data, string private_key)
        {
            var csp_service = RSAKeyGenerator.GetServiceProvider();

            // This needs the private blob, and the padding flag must match the one used in
            // RSAEncrypt.
            csp_service.ImportCspBlob(Convert.FromBase64String(private_key));

            return Encoding.UTF8.GetString(csp_service.Decrypt(Convert.FromBase64String(data), false));
        }

        /// <summary>
        /// Obtiene el hash con SHA1 de la información suministrada como parámetro.
        /// </summary>
        /// <returns>The sh a1.</returns>
        /// <param name="data">Data.</param>
        public static string GetSHA1(string data)
        {
            // The text is hashed as ASCII, so non-ASCII characters become '?' before hashing. A
            // null input throws inside the try and is answered with null after logging.
            try
            {
                var sha = SHA1.Create();
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] temp;
                StringBuilder builder = new StringBuilder();

                temp = sha.ComputeHash(asciiEncoding.GetBytes(data));

                for (int i = 0; i < temp.Length; i++)
                {
                    // The format gives two lowercase hex digits per byte, 40 characters for SHA1.
                    // The GetHash methods depend on this lowercase form.
                    builder.AppendFormat("{0:x2}", temp[i]);
                }

                string result = builder.ToString();

                sha.Clear();
                sha.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                Log.RegisterEvent("Error en Crypto.GetSHA1. " + ex.Message, Log.RegisterEventType.Critical);
                return null;
            }
        }

        /// <summary>
        /// Obtiene el hash con MD5 de la información suministrada como parámetro.
        /// </summary>
        /// <returns>The M d5.</returns>
        /// <param name="data">Data.</param>
        public static string GetMD5(string data)
        {
            try
            {
                // The result is 32 lowercase hex characters from the ASCII bytes of data. Errors,
                // including null input, are logged and give null.
                var md5 = MD5.Create();
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] temp;
                StringBuilder builder = new StringBuilder();

                temp = md5.ComputeHash(asciiEncoding.GetBytes(data));

                for (int i = 0; i < temp.Length; i++)
                {
                    builder.AppendFormat("{0:x2}", temp[i]);
                }

                string result = builder.ToString();

                md5.Clear();
                md5.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                Log.RegisterEvent("Error en Crypto.GetMD5. " + ex.Message, Log.RegisterEventType.Critical);
                return null;
            }
        }

        /// <summary>
        /// Retorna una cadena HASH de 8 caracteres hexadecimal
        /// </summary>
        /// <returns>The hash8.</returns>
        /// <param name="data">Data.</param>
        public static string GetHash8(string data)
        {
            // The 32 MD5 characters are used in groups of four: the first sets p_hash, then AND,
            // XOR and OR, and the fourth emits a character, giving 8 in all. Example: "1a3f" gives
            // 1, then 1&10=0, 0^3=3, 3|15=15, which emits 'F'. Every value stays within 0 to 15,
            // so only the characters 0 to F can appear.
            string hash = GetMD5(data);
            char[] result_hash = new char[8];

            var j = 0;
            var op_level = 1;
            var p_hash = 0;
            int _temp;

            foreach (var c in hash)
            {
                // '0' to '9' minus 48 gives 0 to 9, and 'a' to 'f' minus 87 gives 10 to 15.
                _temp = char.IsNumber(c) ? c - 48 : c - 87; //get decimal for char 


                //select and op level functions AND, OR, XOR
                p_hash = (op_level == 3) ? p_hash ^ _temp : (op_level == 2) ? p_hash & _temp : (op_level == 1) ? _temp : p_hash | _temp;

                // The test reads op_level before it is incremented, so a character is emitted when
                // op_level was 4. Resetting it to 1 starts the next group.
                if (op_level++ % 4 == 0)
                {
                    if (p_hash >= 36)
                        p_hash %= 36;

                    result_hash[j++] = _SHORT_HASH_CHARS[p_hash];
                    op_level = 1;
                }
            }

            return new string(result_hash);
        }

        /// <summary>
        /// Retorna una cadena HASH de 6 caracteres hexadecimal
        /// </summary>
        /// <returns>The hash6.</returns>
        /// <param name="data">Data.</param>
        public static string GetHash6(string data)
        {
            // SHA1 (40 characters) plus MD5 (32 characters) makes 72 characters, and one character
            // is emitted every 12, giving 6. Within each four-step cycle the first step overwrites
            // p_hash, so each emitted character depends only on the last four characters of its
            // group of 12.
            string hash = GetSHA1(data) + GetMD5(data);
            char[] result_hash = new char[6];

            var j = 0;
            var count = 1;
            var op_level0 = 1;
            var p_hash = 0;
            int _temp;

            foreach (var c in hash)
            {
                _temp = char.IsNumber(c) ? c - 48 : c - 87; //get decimal for char

                //select and op level functions AND, OR, XOR
                p_hash = (op_level0 == 3) ? p_hash ^ _temp : (op_level0 == 2) ? p_hash & _temp : (op_level0 == 1) ? _temp : p_hash | _temp;

                // op_level0 cycles 1, 2, 3, 4 and back to 1.
                if (op_level0++ >= 4)
                    op_level0 = 1;

                if (count++ % 12 == 0)
                {
                    if (p_hash >= 36)
                        p_hash %= 36;

                    result_hash[j++] = _SHORT_HASH_CHARS[p_hash];
                    // Both counters restart together so every 12-character group begins with the
                    // overwrite step.
                    count = op_level0 = 1;
                }
            }

            return new string(result_hash);
        }

        /// <summary>
        /// Retorna una cadena HASH de 5 caracteres hexadecimal
        /// </summary>
        /// <returns>The hash5.</returns>
        /// <param name="data">Data.</param>
        public static string GetHash5(string data)
        {
            // Forty SHA1 characters in groups of 8 give 5 output characters. Each output depends
            // only on characters 5 to 8 of its group.
            string hash = GetSHA1(data);
            char[] result_hash = new char[5];

            var j = 0;
            var count = 1;
            var op_level0 = 1;
            var p_hash = 0;
            int _temp;

            foreach (var c in hash)
            {
                _temp = char.IsNumber(c) ? c - 48 : c - 87; //get decimal for char

                //select and op level functions AND, OR, XOR
                p_hash = (op_level0 == 3) ? p_hash ^ _temp : (op_level0 == 2) ? p_hash & _temp : (op_level0 == 1) ? _temp : p_hash | _temp;

                if (op_level0++ >= 4)
                    op_level0 = 1;

                if (count++ % 8 == 0)
                {
                    if (p_hash >= 36)
                        p_hash %= 36;

                    result_hash[j++] = _SHORT_HASH_CHARS[p_hash];
                    count = op_level0 = 1;
                }
            }

            return new string(result_hash);
        }

        /// <summary>
        /// Retorna una cadena HASH de 4 caracteres hexadecimal
        /// </summary>
        /// <returns>The hash4.</returns>
        /// <param name="data">Data.</param>
        public static string GetHash4(string data)
        {
            // Thirty-two MD5 characters in groups of 8 give 4 output characters. op_level is not
            // reset when a character is emitted, but 8 is a multiple of 4, so the cycles stay
            // aligned with the groups.
            string hash = GetMD5(data);

            char[] result_hash = new char[4];

            var j = 0;
            var count = 1;
            var op_level = 1;
            var p_hash = 0;
            int _temp;

            foreach (var c in hash)
            {
                _temp = char.IsNumber(c) ? c - 48 : c - 87; //get decimal for char

                //select and op level functions AND, OR, XOR
                p_hash = (op_level == 3) ? p_hash ^ _temp : (op_level == 2) ? p_hash & _temp : (op_level == 1) ? _temp : p_hash | _temp;

                if (op_level++ >= 4)
                    op_level = 1;

                if (count++ % 8 == 0)
                {
                    if (p_hash >= 36)
                        p_hash %= 36;

                    result_hash[j++] = _SHORT_HASH_CHARS[p_hash];
                    count = 1;
                }
            }

            return new string(result_hash);
        }       
    }
}
