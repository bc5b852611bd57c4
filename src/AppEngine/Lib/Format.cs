/*
 * Converts IPv4 addresses to and from a single integer, inserts separators into phone numbers, and
 * splits decimal latitude or longitude into degrees, minutes, seconds and a hemisphere letter.
 */
using System;
using System.Net;

namespace AppEngine.Lib
{
	/// <summary>
	/// Provee de metodos para formatear las distintas formas de datos
	/// </summary>
	public static class Format
	{
		/// <summary>
		/// Convierte una dirección IP a su valor numérico.
		/// </summary>
		/// <returns>The address to decimal number.</returns>
		public static long IPAddressToDecimalNum(string IP)
		{
			return IPAddressToDecimalNum(System.Net.IPAddress.Parse(IP));
		}

		public static long IPAddressToDecimalNum(IPAddress IP)
		{
			long num = 0;
			byte[] bytes = IP.GetAddressBytes();

			for (int i = bytes.Length - 1; i >= 0; i--)
			{
				num += (long)(bytes[i] * Math.Pow(256, (3 - i)));
			}
			return num;
		}


		public static IPAddress IPAddressFromDecimalNum(long IP)
		{
			byte[] values = new byte[4];

			// Inverse of the conversion above: 167772161 / 16777216 is 10, and the lower bytes
			// come from dividing by 65536 and 256 and taking remainders.
			values[0] = (byte)((IP / 16777216) % 256);
			values[1] = (byte)((IP / 65536) % 256);
			values[2] = (byte)((IP / 256) % 256);

			values[3] = (byte)(IP % 256);

			return new System.Net.IPAddress(values);
		}

		/// <summary>
		/// Realiza el formato de un numero de telefono con separadores
		/// </summary>
		/// <returns>The phone.</returns>
		/// <param name="phone_text">Phone text.</param>
		public static string Phone(string phone_text)
		{
			if (string.IsNullOrEmpty(phone_text))
				return phone_text;

			char[] original = phone_text.ToCharArray();
			// Twice the input length leaves room for every separator; unused slots stay spaces and
			// are trimmed away.
			char[] item = new char[original.Length * 2];
			char separator;
			bool keeptagged;

			for (int i = 0; i < item.Length; i++)
				item[i] = ' ';
			
			separator = '-';
			keeptagged = false;

			try
			{
				// The text is scanned from the right, and n counts the digits placed so far.
				int j = item.Length - 1;
				int k = original.Length - 1;
				int n = 0;

				while (k >= 0)
				{
					char b = original[k];

					/* Read ')' */
					if (b == ')')
					{
						// A closing parenthesis gets the current separator before it, and
						// everything up to the matching "(" is copied unchanged.
						item[j--] = separator;
						keeptagged = true;
					}
					if (b == '(')
					{
						keeptagged = false;
						item[j] = b;
					}
					else if (keeptagged)
					{
						item[j] = b;
					}
					else if (!char.IsNumber(b) && b != '+')
					{
						// Other non-digit characters are dropped: j and n are moved back here so
						// the steps at the end of the loop leave them unchanged.
						j++;
						n--;
					}
					else
					{
						// "3001234567" becomes "300 123-4567": a dash goes before the last four
						// digits, then a space every three digits while more than two characters
						// remain.
						if (n == 4)
						{
							item[j--] = separator;
							separator = ' ';
						}
						else if (n > 4 && (n - 1) % 3 == 0 && k > 1)
						{
							item[j--] = separator;
						}
						item[j] = b;
					}
					k--;
					j--;
					n++;                    
				}

				return new string(item).Trim();
			}
			catch
			{
				// Any indexing error returns the input unchanged.
				return phone_text;
			}
		}

		public struct Coordinates
		{
			public int Degress;
			public int Minutes;
			public double Seconds;
			public string Geo;
		}
		/// <summary>
		/// Convert Latitud in DMS Format
		/// </summary>
		public static Coordinates LatitudToDegMinSec(double position)
		{
			return ConvertToDegMinSec(position, false);
		}
		/// <summary>
		/// Convert Longitud in DMS Format
		/// </summary>
		public static Coordinates LongitudToDegMinSec(double position)
		{
			return ConvertToDegMinSec(position, true);
		}
		/// <summary>
		/// Convert Latitud or Longitud to DMS Format
		/// </summary>
		private static Coordinates ConvertToDegMinSec(double position, bool isLongitude)
		{
			Coordinates dsm;
			dsm = new Coordinates();

			// Sign to determine indicator
			int sign = Math.Sign(position);

			// Work with absolute value
			position = Math.Abs(position);

			// Extract values
			int degrees = (int)position;
			// The decimal part times 60 gives minutes, and the remainder of that times 60 gives
			// seconds. For example, -74.5 as a longitude gives 74, 30, 0 and "W".
			double fraction = (position - degrees) * 60;
			double seconds = (fraction - (int)fraction) * 60;

			dsm.Degress = degrees;
			dsm.Minutes = (int)fraction;
			dsm.Seconds = seconds;
			// Return indicator
			dsm.Geo = isLongitude ? (sign > 0 ? "E" : "W") : (sign > 0 ? "N" : "S");
			return dsm;
		}
	}
}
