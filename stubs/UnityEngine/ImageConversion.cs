// Stand-in for the Unity engine: PNG and JPG coding for Texture2D, only what the game calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	internal static class ImageConversion {
		private static readonly byte[] PNG_SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] ourCrcTable;

		// 8-bit RGBA, no interlace, each row with filter 0.
		internal static byte[] encodeToPNG(int width, int height, Color[] pixels) {
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
				byte[] row = new byte[1 + width * 4];
				for (int y = height - 1; y >= 0; y--) {
					for (int x = 0; x < width; x++) {
						Color c = pixels[y * width + x];
						row[1 + x * 4] = toByte(c.r);
						row[2 + x * 4] = toByte(c.g);
						row[3 + x * 4] = toByte(c.b);
						row[4 + x * 4] = toByte(c.a);
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(PNG_SIGNATURE, 0, PNG_SIGNATURE.Length);
			byte[] header = new byte[13];
			writeInt(header, 0, width);
			writeInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			writeChunk(png, "IHDR", header);
			writeChunk(png, "IDAT", raw.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>
		/// Reads 8-bit grey, grey-alpha, RGB and RGBA non-interlaced PNGs. Other PNGs give their size
		/// with blank pixels; data that is no PNG gives null.
		/// </summary>
		internal static Color[] decodePNG(byte[] data, out int width, out int height) {
			width = height = 0;
			if (data == null || data.Length < 33) {
				return null;
			}
			for (int i = 0; i < PNG_SIGNATURE.Length; i++) {
				if (data[i] != PNG_SIGNATURE[i]) {
					return null;
				}
			}
			int depth = 0, colorType = 0, interlace = 0;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length) {
				int length = readInt(data, pos);
				string type = Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (type == "IHDR") {
					width = readInt(data, start);
					height = readInt(data, start + 4);
					depth = data[start + 8];
					colorType = data[start + 9];
					interlace = data[start + 12];
				} else if (type == "IDAT") {
					idat.Write(data, start, length);
				} else if (type == "IEND") {
					break;
				}
				pos = start + length + 4;
			}
			Color[] pixels = new Color[width * height];
			int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
			if (depth != 8 || interlace != 0 || channels == 0) {
				return pixels;
			}
			int stride = width * channels;
			byte[] image = new byte[height * (stride + 1)];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) {
				int read = 0, n;
				while (read < image.Length && (n = z.Read(image, read, image.Length - read)) > 0) {
					read += n;
				}
			}
			byte[] prev = new byte[stride];
			byte[] cur = new byte[stride];
			for (int y = 0; y < height; y++) {
				int filter = image[y * (stride + 1)];
				Array.Copy(image, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++) {
					int a = i >= channels ? cur[i - channels] : 0;
					int b = prev[i];
					int c = i >= channels ? prev[i - channels] : 0;
					int add = 0;
					switch (filter) {
						case 1: add = a; break;
						case 2: add = b; break;
						case 3: add = (a + b) / 2; break;
						case 4: add = paeth(a, b, c); break;
					}
					cur[i] = (byte)(cur[i] + add);
				}
				int row = (height - 1 - y) * width;
				for (int x = 0; x < width; x++) {
					int p = x * channels;
					Color color;
					if (channels < 3) {
						float g = cur[p] / 255f;
						color = new Color(g, g, g, channels == 2 ? cur[p + 1] / 255f : 1f);
					} else {
						color = new Color(cur[p] / 255f, cur[p + 1] / 255f, cur[p + 2] / 255f, channels == 4 ? cur[p + 3] / 255f : 1f);
					}
					pixels[row + x] = color;
				}
				byte[] t = prev;
				prev = cur;
				cur = t;
			}
			return pixels;
		}

		private static int paeth(int a, int b, int c) {
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc) {
				return a;
			}
			return pb <= pc ? b : c;
		}

		private static void writeChunk(Stream s, string type, byte[] body) {
			byte[] head = new byte[8];
			writeInt(head, 0, body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = crc32(crc32(0xFFFFFFFF, head, 4, 4), body, 0, body.Length) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			writeInt(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		private static uint crc32(uint crc, byte[] data, int offset, int count) {
			if (ourCrcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				ourCrcTable = table;
			}
			for (int i = offset; i < offset + count; i++) {
				crc = ourCrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}

		private static void writeInt(byte[] b, int offset, int value) {
			b[offset] = (byte)(value >> 24);
			b[offset + 1] = (byte)(value >> 16);
			b[offset + 2] = (byte)(value >> 8);
			b[offset + 3] = (byte)value;
		}

		private static int readInt(byte[] b, int offset) {
			return (b[offset] << 24) | (b[offset + 1] << 16) | (b[offset + 2] << 8) | b[offset + 3];
		}

		private static byte toByte(float f) {
			return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
		}

		/// <summary>
		/// Baseline JPEG, 4:4:4 YCbCr, one flat quantization table scaled by quality, and Huffman
		/// tables of fixed-length codes: 4 bits for a DC size, 8 bits for an AC run and size.
		/// </summary>
		internal static byte[] encodeToJPG(int width, int height, Color[] pixels, int quality) {
			quality = Math.Clamp(quality, 1, 100);
			int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
			int q = Math.Clamp((16 * scale + 50) / 100, 1, 255);

			int[] zigzag = new int[64];
			int n = 0;
			for (int s = 0; s < 15; s++) {
				int lo = Math.Max(0, s - 7), hi = Math.Min(s, 7);
				for (int k = 0; k <= hi - lo; k++) {
					int row = s % 2 == 0 ? hi - k : lo + k;
					zigzag[n++] = row * 8 + (s - row);
				}
			}
			byte[] acSymbols = new byte[162];
			acSymbols[0] = 0x00;
			acSymbols[1] = 0xF0;
			int[] acCode = new int[256];
			acCode[0x00] = 0;
			acCode[0xF0] = 1;
			n = 2;
			for (int run = 0; run < 16; run++) {
				for (int size = 1; size <= 10; size++) {
					acSymbols[n] = (byte)((run << 4) | size);
					acCode[(run << 4) | size] = n++;
				}
			}

			MemoryStream jpg = new MemoryStream();
			jpg.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
			jpg.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 });
			for (int i = 0; i < 64; i++) {
				jpg.WriteByte((byte)q);
			}
			jpg.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3,
				1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0 });
			jpg.Write(new byte[] { 0xFF, 0xC4, 0, (byte)(2 + 1 + 16 + 12 + 1 + 16 + 162), 0x00 });
			jpg.Write(new byte[] { 0, 0, 0, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
			for (int i = 0; i < 12; i++) {
				jpg.WriteByte((byte)i);
			}
			jpg.WriteByte(0x10);
			jpg.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0, 162, 0, 0, 0, 0, 0, 0, 0, 0 });
			jpg.Write(acSymbols);
			jpg.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x00, 3, 0x00, 0, 63, 0 });

			BitWriter bits = new BitWriter(jpg);
			int[] predictors = new int[3];
			float[] block = new float[64];
			float[] coefficients = new float[64];
			for (int by = 0; by < height; by += 8) {
				for (int bx = 0; bx < width; bx += 8) {
					for (int component = 0; component < 3; component++) {
						for (int y = 0; y < 8; y++) {
							// JPEG rows run from the top; the texture's from the bottom.
							int py = height - 1 - Math.Min(by + y, height - 1);
							for (int x = 0; x < 8; x++) {
								Color c = pixels[py * width + Math.Min(bx + x, width - 1)];
								float r = toByte(c.r), g = toByte(c.g), b = toByte(c.b);
								float v;
								if (component == 0) {
									v = 0.299f * r + 0.587f * g + 0.114f * b - 128f;
								} else if (component == 1) {
									v = -0.168736f * r - 0.331264f * g + 0.5f * b;
								} else {
									v = 0.5f * r - 0.418688f * g - 0.081312f * b;
								}
								block[y * 8 + x] = v;
							}
						}
						forwardDct(block, coefficients);
						int dc = (int)Math.Round(coefficients[0] / q);
						int diff = dc - predictors[component];
						predictors[component] = dc;
						int dcSize = bitSize(diff);
						bits.write(dcSize, 4);
						bits.write(magnitudeBits(diff, dcSize), dcSize);
						int zeros = 0;
						for (int i = 1; i < 64; i++) {
							int ac = Math.Clamp((int)Math.Round(coefficients[zigzag[i]] / q), -1023, 1023);
							if (ac == 0) {
								zeros++;
								continue;
							}
							while (zeros > 15) {
								bits.write(acCode[0xF0], 8);
								zeros -= 16;
							}
							int size = bitSize(ac);
							bits.write(acCode[(zeros << 4) | size], 8);
							bits.write(magnitudeBits(ac, size), size);
							zeros = 0;
						}
						if (zeros > 0) {
							bits.write(acCode[0x00], 8);
						}
					}
				}
			}
			bits.flush();
			jpg.Write(new byte[] { 0xFF, 0xD9 });
			return jpg.ToArray();
		}

		private static void forwardDct(float[] input, float[] output) {
			float[] temp = new float[64];
			for (int u = 0; u < 8; u++) {
				float cu = u == 0 ? (float)Math.Sqrt(0.5) : 1f;
				for (int y = 0; y < 8; y++) {
					float sum = 0f;
					for (int x = 0; x < 8; x++) {
						sum += input[y * 8 + x] * (float)Math.Cos((2 * x + 1) * u * Math.PI / 16);
					}
					temp[y * 8 + u] = sum * cu / 2f;
				}
			}
			for (int v = 0; v < 8; v++) {
				float cv = v == 0 ? (float)Math.Sqrt(0.5) : 1f;
				for (int u = 0; u < 8; u++) {
					float sum = 0f;
					for (int y = 0; y < 8; y++) {
						sum += temp[y * 8 + u] * (float)Math.Cos((2 * y + 1) * v * Math.PI / 16);
					}
					output[v * 8 + u] = sum * cv / 2f;
				}
			}
		}

		private static int bitSize(int value) {
			int size = 0;
			for (int a = Math.Abs(value); a > 0; a >>= 1) {
				size++;
			}
			return size;
		}

		private static int magnitudeBits(int value, int size) {
			return value >= 0 ? value : value + (1 << size) - 1;
		}

		private class BitWriter {
			private Stream myStream;
			private int myBuffer;
			private int myCount;

			public BitWriter(Stream stream) {
				myStream = stream;
			}

			public void write(int value, int count) {
				for (int i = count - 1; i >= 0; i--) {
					myBuffer = (myBuffer << 1) | ((value >> i) & 1);
					if (++myCount == 8) {
						emit();
					}
				}
			}

			public void flush() {
				while (myCount != 0) {
					write(1, 1);
				}
			}

			private void emit() {
				myStream.WriteByte((byte)myBuffer);
				if (myBuffer == 0xFF) {
					myStream.WriteByte(0);
				}
				myBuffer = 0;
				myCount = 0;
			}
		}
	}
}
