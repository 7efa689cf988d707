using System;
using System.Security.Cryptography;

namespace ni.algo.crypto {
	/// <summary>
	/// AES in ECB mode with PKCS7 padding, done by System.Security.Cryptography.Aes. Each
	/// processBytes call is one whole message: encrypting pads it to full 16-byte blocks, and
	/// decrypting strips the padding and returns the length of the plain text. A wrong key or a
	/// damaged text throws CryptographicException.
	/// </summary>
	public class AESEngine {
		private const int BLOCK_SIZE = 16;

		private Aes myAes;
		private bool myForEncryption;

		/// <summary>
		/// Aes expands the round keys itself, the same for both directions, so the working key is
		/// the cipher key (16, 24 or 32 bytes) as one row of big-endian 32-bit words.
		/// </summary>
		public static int[][] generateWorkingKey(byte[] key, bool forEncryption) {
			int[] words = new int[key.Length / 4];
			for (int i = 0; i < words.Length; i++) {
				words[i] = (key[i * 4] << 24) | (key[i * 4 + 1] << 16) | (key[i * 4 + 2] << 8) | key[i * 4 + 3];
			}
			return new int[][] { words };
		}

		public void init(bool forEncryption, int[][] workingKey) {
			int[] words = workingKey[0];
			byte[] key = new byte[words.Length * 4];
			for (int i = 0; i < words.Length; i++) {
				key[i * 4] = (byte)(words[i] >> 24);
				key[i * 4 + 1] = (byte)(words[i] >> 16);
				key[i * 4 + 2] = (byte)(words[i] >> 8);
				key[i * 4 + 3] = (byte)words[i];
			}
			myAes = Aes.Create();
			myAes.Key = key;
			myForEncryption = forEncryption;
		}

		/// <summary>
		/// Encrypting always adds padding, up to one whole block; decrypting needs at most the
		/// input length.
		/// </summary>
		public int getOutputSize(int length) {
			if (myForEncryption) {
				return (length / BLOCK_SIZE + 1) * BLOCK_SIZE;
			}
			return length;
		}

		public int processBytes(byte[] input, int inOff, int length, byte[] output, int outOff) {
			ReadOnlySpan<byte> source = new ReadOnlySpan<byte>(input, inOff, length);
			Span<byte> destination = new Span<byte>(output, outOff, output.Length - outOff);
			if (myForEncryption) {
				return myAes.EncryptEcb(source, destination, PaddingMode.PKCS7);
			}
			return myAes.DecryptEcb(source, destination, PaddingMode.PKCS7);
		}
	}
}
