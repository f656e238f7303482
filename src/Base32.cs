/*
 * Converts byte arrays to and from text over a 32-character alphabet, 5 bits per character. Bits
 * are packed from the least significant end of each byte, so the encoder and decoder must stay
 * exact mirrors of each other.
 */
using System;
using System.Text;

public sealed class Base32 {
	private static string mBase32CharSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

	public static string ToBase32String(byte[] bytes) {
		StringBuilder sb = new StringBuilder();
		byte b;
		// index marks the bit just past the current 5-bit group in bytes[digit], and above 8 the
		// group spills into the next byte. A single byte 0xFF encodes as '7' (low 5 bits, 31) then
		// 'H' (top 3 bits, 7).
		int index = 5;
		int digit = 0;
		while (digit < bytes.Length) {
			if (index > 8) {
				b = (byte)(bytes[digit++] >> (index - 5));
				if (digit != bytes.Length) {
					b =(byte)( (byte)(bytes[digit] << (16 - index)) >> 3 | b);
				}
				index -= 3;
			}
			else if (index == 8) {
				b = (byte)(bytes[digit++] >> 3);
				index -= 3;
			}
			else {
				b = (byte)((byte)(bytes[digit] << (8 - index)) >> 3);
				index += 5;
			}
			sb.Append(mBase32CharSet[b]);
		}
		return sb.ToString();
	}

	public static byte[] FromBase32String(string str) {
		if (str == null || str.Length < 2) {
			return new byte[0];
		}

		// Leftover bits that don't fill a byte are dropped: "7H" gives 2*5/8 = 1 byte, 31 | 7<<5 =
		// 255.
		int numBytes = str.Length * 5 / 8;
		byte[] bytes = new Byte[numBytes];

		// all UPPERCASE chars
		str = str.ToUpper();

		if (str.Length < 3) {
			bytes[0] = (byte) (mBase32CharSet.IndexOf(str[0]) | mBase32CharSet.IndexOf(str[1]) << 5);
			return bytes;
		}

		int buffer = mBase32CharSet.IndexOf(str[0]) | mBase32CharSet.IndexOf(str[1]) << 5;
		int next = 10;
		int digit = 2;
		for (int i = 0; i < bytes.Length; i++) {
			bytes[i] = (byte) buffer;
			buffer >>= 8;
			next -= 8;
			// Refills the buffer 5 bits at a time until it holds a full byte or the input runs
			// out.
			for (; next < 8 && digit < str.Length; next += 5) {
				buffer |= mBase32CharSet.IndexOf(str[digit++]) << next;
			}
		}

		return bytes;
	}
}
