// Stands in for the C# port of LibLZF (Lzf.LZF): LZF compression in the LibLZF block format.
using System;

namespace Lzf
{
	// Format: a control byte below 32 starts a run of (control + 1) literal bytes; otherwise its top
	// 3 bits hold (match length - 2) (7 means one more length byte follows), its low 5 bits and the
	// next byte hold (distance - 1) back into the output.
	public class LZF
	{
		const int HashLog = 14;
		const int MaxLiteral = 1 << 5;
		const int MaxOffset = 1 << 13;
		const int MaxMatch = (1 << 8) + (1 << 3); // (length - 2 - 7) must fit one byte

		// Returns the compressed length, or 0 when output (outputLength bytes) is too small.
		public int Compress(byte[] input, int inputLength, byte[] output, int outputLength)
		{
			if (outputLength < 1)
				return 0;
			var table = new int[1 << HashLog]; // position + 1 of the last 3 bytes with this hash
			int ip = 0, op = 1, lit = 0; // output[op - lit - 1] is the open literal run's control byte

			while (ip < inputLength)
			{
				if (ip + 2 < inputLength)
				{
					int h = Hash(input, ip);
					int r = table[h] - 1;
					table[h] = ip + 1;
					int off = ip - r - 1;
					if (r >= 0 && off < MaxOffset
						&& input[r] == input[ip] && input[r + 1] == input[ip + 1] && input[r + 2] == input[ip + 2])
					{
						int max = Math.Min(MaxMatch, inputLength - ip);
						int len = 3;
						while (len < max && input[r + len] == input[ip + len]) len++;

						if (op + 4 > outputLength)
							return 0;
						if (lit == 0) op--; // drop the empty run's control byte
						else output[op - lit - 1] = (byte)(lit - 1);

						int l = len - 2;
						if (l < 7)
							output[op++] = (byte)((l << 5) + (off >> 8));
						else
						{
							output[op++] = (byte)((7 << 5) + (off >> 8));
							output[op++] = (byte)(l - 7);
						}
						output[op++] = (byte)off;
						lit = 0;
						op++;

						for (int k = ip + 1; k < ip + len && k + 2 < inputLength; k++)
							table[Hash(input, k)] = k + 1;
						ip += len;
						continue;
					}
				}

				if (op >= outputLength)
					return 0;
				output[op++] = input[ip++];
				if (++lit == MaxLiteral)
				{
					output[op - lit - 1] = MaxLiteral - 1;
					lit = 0;
					op++;
				}
			}

			if (lit == 0) op--;
			else output[op - lit - 1] = (byte)(lit - 1);
			return op;
		}

		// Returns the decompressed length, or 0 when output (outputLength bytes) is too small.
		// Data that is not LZF throws.
		public int Decompress(byte[] input, int inputLength, byte[] output, int outputLength)
		{
			int ip = 0, op = 0;
			while (ip < inputLength)
			{
				int ctrl = input[ip++];
				if (ctrl < MaxLiteral)
				{
					int len = ctrl + 1;
					if (ip + len > inputLength)
						throw new ArgumentException("LZF data is corrupted.");
					if (op + len > outputLength)
						return 0;
					Buffer.BlockCopy(input, ip, output, op, len);
					ip += len;
					op += len;
				}
				else
				{
					int len = ctrl >> 5;
					if (len == 7)
					{
						if (ip >= inputLength)
							throw new ArgumentException("LZF data is corrupted.");
						len += input[ip++];
					}
					if (ip >= inputLength)
						throw new ArgumentException("LZF data is corrupted.");
					int r = op - ((ctrl & 0x1f) << 8) - 1 - input[ip++];
					len += 2;
					if (r < 0)
						throw new ArgumentException("LZF data is corrupted.");
					if (op + len > outputLength)
						return 0;
					for (int i = 0; i < len; i++)
						output[op++] = output[r++];
				}
			}
			return op;
		}

		static int Hash(byte[] b, int i)
		{
			uint v = (uint)((b[i] << 16) | (b[i + 1] << 8) | b[i + 2]);
			return (int)((v * 2654435761u) >> (32 - HashLog));
		}
	}
}
