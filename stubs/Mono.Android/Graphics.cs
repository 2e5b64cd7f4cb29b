// Stand-in for Mono.Android's Android.Graphics: bitmaps, their decoding, turning and JPEG compression are SkiaSharp's.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public enum Format
	{
		Rgb565 = 4
	}

	public enum ImageFormatType
	{
		Jpeg = 256
	}

	public class Matrix
	{
		internal SKMatrix Value = SKMatrix.Identity;

		public void PostRotate(float degrees) => Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));

		public void PostScale(float sx, float sy) => Value = Value.PostConcat(SKMatrix.CreateScale(sx, sy));
	}

	public class Bitmap : IDisposable
	{
		private readonly SKBitmap _pixels;

		internal Bitmap(SKBitmap pixels)
		{
			_pixels = pixels;
		}

		public enum CompressFormat
		{
			Jpeg
		}

		public int Width => _pixels.Width;
		public int Height => _pixels.Height;

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
			=> new Bitmap(src._pixels.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(SKFilterMode.Linear)));

		// the part of source, turned by the matrix, in a bitmap that just holds it
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var bounds = m.Value.MapRect(SKRect.Create(width, height));
			var pixels = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
			using (var canvas = new SKCanvas(pixels))
			{
				canvas.Translate(-bounds.Left, -bounds.Top);
				canvas.Concat(m.Value);
				canvas.DrawBitmap(source._pixels, SKRect.Create(x, y, width, height), SKRect.Create(width, height));
			}
			return new Bitmap(pixels);
		}

		/// <summary>
		/// The format is ignored: this stub always writes JPEG.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream) => _pixels.Encode(stream, SKEncodedImageFormat.Jpeg, quality);

		public void Recycle() => _pixels.Dispose();

		public void Dispose() => _pixels.Dispose();
	}

	public static class BitmapFactory
	{
		public class Options
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		// bounds only, or the picture decoded down by the sample size
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			var bytes = new ReadOnlySpan<byte>(data, offset, length);
			var info = SKBitmap.DecodeBounds(bytes);
			var sampleSize = Math.Max(1, opts.InSampleSize);
			// Unlike Android, which rounds the sample size down to a power of two and reports
			// unscaled bounds when only bounds are asked for, this stub divides by the given size
			// in both cases.
			opts.OutWidth = info.Width / sampleSize;
			opts.OutHeight = info.Height / sampleSize;
			if (opts.InJustDecodeBounds)
				return null;

			var bitmap = new Bitmap(SKBitmap.Decode(bytes));
			return sampleSize == 1 ? bitmap : Bitmap.CreateScaledBitmap(bitmap, opts.OutWidth, opts.OutHeight, true);
		}
	}
}
