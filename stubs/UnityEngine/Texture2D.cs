// Stand-in for the Unity engine: the 2D texture, only the members the game calls. It keeps its pixels
// (rows from the bottom up, as the engine gives them); SkiaSharp encodes them as PNG or JPG and reads image files.
using System;
using SkiaSharp;

namespace UnityEngine {
	public enum TextureFormat {
		ARGB32 = 5
	}

	public sealed class Texture2D : Texture {
		private Color[] myPixels;

		// A PNG loaded by Resources: its pixels are read from it when they are first used.
		internal byte[] myFileData;

		public Texture2D(int width, int height) {
			resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			resize(width, height);
		}

		private void resize(int width, int height) {
			this.width = width;
			this.height = height;
			myPixels = new Color[width * height];
		}

		// Uploads to the graphics card in the engine; nothing to do here.
		public void Apply() {
		}

		public Color[] GetPixels() {
			return (Color[])pixels().Clone();
		}

		private Color[] pixels() {
			if (myFileData != null) {
				byte[] data = myFileData;
				myFileData = null;
				LoadImage(data);
			}
			return myPixels;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			pixels();
			for (int row = 0; row < blockHeight; row++) {
				Array.Copy(colors, row * blockWidth, myPixels, (y + row) * width + x, blockWidth);
			}
		}

		public byte[] EncodeToPNG() {
			return encode(SKEncodedImageFormat.Png, 100);
		}

		public byte[] EncodeToJPG(int quality) {
			return encode(SKEncodedImageFormat.Jpeg, quality);
		}

		// An image's rows go from the top down.
		private byte[] encode(SKEncodedImageFormat format, int quality) {
			Color[] colors = pixels();
			byte[] bytes = new byte[width * height * 4];
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					Color c = colors[(height - 1 - y) * width + x];
					int i = (y * width + x) * 4;
					bytes[i] = toByte(c.r);
					bytes[i + 1] = toByte(c.g);
					bytes[i + 2] = toByte(c.b);
					bytes[i + 3] = toByte(c.a);
				}
			}
			SKImageInfo info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
			using (SKImage image = SKImage.FromPixelCopy(info, bytes))
			using (SKData data = image.Encode(format, quality)) {
				return data.ToArray();
			}
		}

		private static byte toByte(float value) {
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}

		// Takes the size and pixels of the image; the texture is left as it was when the data cannot be read.
		public bool LoadImage(byte[] data) {
			using (SKCodec codec = SKCodec.Create(new SKMemoryStream(data))) {
				if (codec == null) {
					return false;
				}
				SKImageInfo info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
				using (SKBitmap bitmap = SKBitmap.Decode(codec, info)) {
					if (bitmap == null) {
						return false;
					}
					byte[] bytes = bitmap.Bytes;
					width = info.Width;
					height = info.Height;
					myPixels = new Color[width * height];
					for (int y = 0; y < height; y++) {
						for (int x = 0; x < width; x++) {
							int i = (y * width + x) * 4;
							myPixels[(height - 1 - y) * width + x] = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f, bytes[i + 3] / 255f);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Packs the textures in rows, tallest first, into the smallest square power-of-two atlas that
		/// holds them, at most maximumAtlasSize wide; when they do not fit even then, they are halved
		/// until they do. This texture becomes the atlas; the rects come back normalized, in the order
		/// of the textures.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) {
			int scale = 1;
			int size = 1;
			RectInt[] places = null;
			while (places == null) {
				places = place(textures, padding, size, scale);
				if (places == null) {
					if (size < maximumAtlasSize) {
						size *= 2;
					} else {
						scale *= 2;
					}
				}
			}
			myFileData = null;
			resize(size, size);
			Rect[] rects = new Rect[textures.Length];
			for (int i = 0; i < textures.Length; i++) {
				Texture2D t = textures[i];
				RectInt r = places[i];
				for (int y = 0; y < r.h; y++) {
					for (int x = 0; x < r.w; x++) {
						myPixels[(r.y + y) * size + r.x + x] = t.pixels()[(y * scale) * t.width + x * scale];
					}
				}
				rects[i] = new Rect((float)r.x / size, (float)r.y / size, (float)r.w / size, (float)r.h / size);
			}
			return rects;
		}

		private struct RectInt {
			public int x, y, w, h;
		}

		private static RectInt[] place(Texture2D[] textures, int padding, int size, int scale) {
			int[] order = new int[textures.Length];
			for (int i = 0; i < order.Length; i++) {
				order[i] = i;
			}
			Array.Sort(order, (a, b) => textures[b].height.CompareTo(textures[a].height));
			RectInt[] places = new RectInt[textures.Length];
			int x = 0, y = 0, rowHeight = 0;
			foreach (int i in order) {
				int w = Math.Max(1, textures[i].width / scale);
				int h = Math.Max(1, textures[i].height / scale);
				if (w > size) {
					return null;
				}
				if (x + w > size) {
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				if (y + h > size) {
					return null;
				}
				places[i] = new RectInt { x = x, y = y, w = w, h = h };
				x += w + padding;
				rowHeight = Math.Max(rowHeight, h);
			}
			return places;
		}
	}
}
