/*
 * Turns a text payload into barcode image bytes using a ZXing writer. Setup must run first: it
 * picks the ZXing format and creates a matching options object, and the setters then change that
 * object in place. Each render reads from those shared options and the stored contents, so
 * settings carry over between renders. The fit-to-box path renders twice: once at natural size to
 * measure, then again at a whole-number multiple of that size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using BrasaTec.Common.Imaging;
using BrasaTec.Common.Utils;

using ZXing;
using ZXing.Common;
using ZXing.OneD;
using ZXing.PDF417;
using ZXing.PDF417.Internal;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Datamatrix;
using ZXing.Aztec;

namespace BrasaTec.Server.Barcode
{
	public class DNBarcode
	{
		/// <summary>
		/// Stays null until Setup runs; every public method except SetPDF417Compact checks it and
		/// throws ArgumentException when it is null.
		/// </summary>
		BarcodeWriter _barcodeWriter = null;
		/// <summary>
		/// Decides which options type the setters cast to. A setter that casts without checking
		/// this will throw InvalidCastException if Setup chose a different format.
		/// </summary>
		BarcodeFormat _barcodeFormat;
		string _contents;

		public byte[] GetBarcodeImage(int widthMax, int heightMax) 
		{
			return GetBarcodeImageFormat(widthMax, heightMax, DNEnumImageFormat.DNEnumImageFormatPNG);
		}

		public byte[] GetBarcodeImageFormat(int widthMax, int heightMax, DNEnumImageFormat imageFormat) 
		{
			// Width and height of 0 keep the option sizes already set, so on a fresh writer this
			// gives the smallest size the encoder produces.
			Bitmap bmp = GetBarcodeBitmap(0,0);
			if (bmp == null) {
				return null;
			}
			// determine a nice size to give back
			int h = bmp.Height;
			int w = bmp.Width;
			bmp.Dispose();
			// Integer division gives a whole scale factor. For example, a 50x50 natural image with
			// limits 230x120 gives wm=4 and hm=2, so m=2 and the result is 100x100. A limit of 0,
			// or a natural side of 1 pixel or less, counts as 1 on that axis.
			int wm = widthMax == 0 ? 1 : w > 1 ? widthMax / w : 1;
			int hm = heightMax == 0 ? 1 : h > 1 ? heightMax / h : 1;
			double m = Math.Min(wm, hm);
			// A limit smaller than the natural size makes the factor 0. Clamping it to 1 returns
			// the natural size, which can then be larger than the requested maximum.
			if (m < 1) {	// no scale down! only scale up!
				m = 1;
			}
			int width = (int) (Math.Floor(w * m));
			int height = (int) (Math.Floor(h * m));
			return GetBarcodeImageManualFormat(width, height, imageFormat);
		}

		public byte[] GetBarcodeImageManual(int width, int height) 
		{
			return GetBarcodeImageManualFormat(width, height, DNEnumImageFormat.DNEnumImageFormatPNG);
		}

		public byte[] GetBarcodeImageManualFormat(int width, int height, DNEnumImageFormat imageFormat) 
		{
			Bitmap bmp = GetBarcodeBitmap(width, height);
			if (bmp == null) {
				return null;
			}
			// Bmp is mapped here directly, and every other enum value goes through ToImageFormat.
			ImageFormat imageFormatOut = ImageFormat.Bmp;
			if (imageFormat != DNEnumImageFormat.DNEnumImageFormatBmp)
				imageFormatOut = imageFormat.ToImageFormat();
			using (bmp)
			using (MemoryStream stream = new MemoryStream()) {
				bmp.Save(stream, imageFormatOut);
				// An empty encoded stream is reported as null, the same way as a failed render.
				if (stream.Length <= 0) 
                {
					return null;
				}
				return stream.ToArray();
			}
		}

		#region Barcode Specific Values
		/// <summary>
		/// Casts without checking the format, so this only works after Setup with AZTEC.
		/// </summary>
		public void SetAztecLayers(int layers)
		{
			AztecEncodingOptions aztecEncodingOptions;

			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			aztecEncodingOptions = (AztecEncodingOptions) _barcodeWriter.Options;
			aztecEncodingOptions.Layers = layers;
		}

		/// <summary>
		/// Only QR_CODE accepts a character set. For other formats, or for a null or empty name,
		/// nothing changes and the method returns false.
		/// </summary>
		public bool SetCharacterSet(string characterSet)
		{
			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			if (String.IsNullOrEmpty(characterSet))
				return false;
			switch (_barcodeFormat) 
			{
				case BarcodeFormat.QR_CODE:
					QrCodeEncodingOptions qrEncodingOptions = (QrCodeEncodingOptions) _barcodeWriter.Options;
					qrEncodingOptions.CharacterSet = characterSet;
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Casts without checking the format, so this only works after Setup with DATA_MATRIX.
		/// Values outside 0..5 are rejected before any option changes.
		/// </summary>
		public void SetDatamatrixEncodation(int encodation)
		{
			DatamatrixEncodingOptions datamatrixEncodingOptions;

			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			if (encodation < 0 || encodation > 5)
			{
				throw new ArgumentException("Encodation is required to be between 0 and 5");
			}
			datamatrixEncodingOptions = (DatamatrixEncodingOptions) _barcodeWriter.Options;
			datamatrixEncodingOptions.DefaultEncodation = encodation;
		}
			
		/// <summary>
		/// Writes the flag both to the raw hint and to the typed option so the two cannot disagree.
		/// Only PDF_417 and QR_CODE take it; other formats return false.
		/// </summary>
		public bool SetDisableECI(bool disableECI)
		{
			PDF417EncodingOptions pdf417EncodingOptions;
			QrCodeEncodingOptions qrEncodingOptions;

			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			switch (_barcodeFormat) 
			{
				case BarcodeFormat.PDF_417:
					_barcodeWriter.Options.Hints[EncodeHintType.DISABLE_ECI] = disableECI;
					pdf417EncodingOptions = (PDF417EncodingOptions) _barcodeWriter.Options;
					pdf417EncodingOptions.DisableECI = disableECI;
					return true;
				case BarcodeFormat.QR_CODE:
					_barcodeWriter.Options.Hints[EncodeHintType.DISABLE_ECI] = disableECI;
					qrEncodingOptions = (QrCodeEncodingOptions) _barcodeWriter.Options;
					qrEncodingOptions.DisableECI = disableECI;
					return true;
			}
			return false;
		}

		/// <summary>
		/// For QR_CODE this has the same effect as SetCharacterSet.
		/// </summary>
		public bool SetEncoding(string encoding)
		{
			QrCodeEncodingOptions qrEncodingOptions;

			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			if (String.IsNullOrEmpty(encoding))
				return false;
			switch (_barcodeFormat) 
			{
				case BarcodeFormat.QR_CODE:
					qrEncodingOptions = (QrCodeEncodingOptions) _barcodeWriter.Options;
					qrEncodingOptions.CharacterSet = encoding;
					return true;
			}
			return false;
		}

		public bool SetErrorCorrectionLevel(int level)
		{
			AztecEncodingOptions aztecEncodingOptions;
			ErrorCorrectionLevel errorCorrectionLevel;
			PDF417EncodingOptions pdf417EncodingOptions;
			QrCodeEncodingOptions qrEncodingOptions;

			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			switch (_barcodeFormat) 
			{
				// Aztec accepts any non-negative level without an upper bound.
				case BarcodeFormat.AZTEC:
					if (level < 0)
						return false;
					aztecEncodingOptions = (AztecEncodingOptions) _barcodeWriter.Options;
					aztecEncodingOptions.ErrorCorrection = level;
					return true;
				case BarcodeFormat.PDF_417:
					// An out-of-range PDF417 level still changes state: the hint is reset to AUTO
					// even though the method reports false.
					if (level < 0 || level > 8) 
					{
						_barcodeWriter.Options.Hints[EncodeHintType.ERROR_CORRECTION] = PDF417ErrorCorrectionLevel.AUTO;
						return false;
					}
					_barcodeWriter.Options.Hints[EncodeHintType.ERROR_CORRECTION] = level;
					pdf417EncodingOptions = (PDF417EncodingOptions) _barcodeWriter.Options;
					// Enum.Parse accepts a numeric string as the enum's underlying value, so level
					// 3 becomes the member whose value is 3.
					pdf417EncodingOptions.ErrorCorrection = (PDF417ErrorCorrectionLevel) Enum.Parse(typeof(PDF417ErrorCorrectionLevel), $"{level}".Trim(), true);
					return true;
				case BarcodeFormat.QR_CODE:
					if (level < 0 || level > 3)
						return false;
					// Maps 0..3 to L, M, Q and H, the QR levels in order of rising redundancy.
					switch (level) 
					{
						case 0:
							errorCorrectionLevel = ErrorCorrectionLevel.L;
							break;
						case 1:
							errorCorrectionLevel = ErrorCorrectionLevel.M;
							break;
						case 2:
							errorCorrectionLevel = ErrorCorrectionLevel.Q;
							break;
						case 3:
							errorCorrectionLevel = ErrorCorrectionLevel.H;
							break;
						default:
							return false;
					}
					if (errorCorrectionLevel == null)
						return false;
					_barcodeWriter.Options.Hints[EncodeHintType.ERROR_CORRECTION] = errorCorrectionLevel;
					qrEncodingOptions = (QrCodeEncodingOptions) _barcodeWriter.Options;
					qrEncodingOptions.ErrorCorrection = errorCorrectionLevel;
					return true;
				default:
					// Formats without a typed options class only get the raw integer hint and
					// always report success.
					_barcodeWriter.Options.Hints[EncodeHintType.ERROR_CORRECTION] = level;
					return true;
			}
		}
			
		/// <summary>
		/// Does not check for null or for the format, so it needs Setup to have run. It sets only
		/// the hint.
		/// </summary>
		public void SetPDF417Compact(bool compact)
		{
			_barcodeWriter.Options.Hints[EncodeHintType.PDF417_COMPACT] = compact;
		}
		#endregion
		
		public bool Setup(DNEnumBarcodeFormat format, string contents)
		{
			_contents = contents;
			// Maps the project enum to ZXing's enum by member name, ignoring case. A name that
			// ZXing does not define makes Enum.Parse throw.
			_barcodeFormat = (BarcodeFormat) Enum.Parse(typeof(BarcodeFormat), $"{format}".Trim(), true);
			// Replaces any earlier writer, so settings made before this call are lost.
			_barcodeWriter = new BarcodeWriter() {Format = _barcodeFormat};
			switch (_barcodeFormat) 
			{
				case BarcodeFormat.AZTEC:
					_barcodeWriter.Options = new AztecEncodingOptions();
					break;
				case BarcodeFormat.DATA_MATRIX:
                    _barcodeWriter.Options = new DatamatrixEncodingOptions();
					break;
				case BarcodeFormat.PDF_417:
					_barcodeWriter.Options = new PDF417EncodingOptions();
					break;
				case BarcodeFormat.QR_CODE:
					_barcodeWriter.Options = new QrCodeEncodingOptions();
					break;
				case BarcodeFormat.CODE_128:
					_barcodeWriter.Options = new Code128EncodingOptions();
					break;
				default:
					_barcodeWriter.Options = new EncodingOptions();
					break;
			}
			// Always returns true; a failure shows up as an exception instead.
			return true;
		}

		Bitmap GetBarcodeBitmap(int width, int height)
		{
			if (_barcodeWriter == null) 
			{
				throw new ArgumentException("barcodeWriter == null. Setup has not been called");
			}
			// Only positive sizes overwrite the options, so a later call with 0 reuses the last
			// size that was set.
			if (height > 0)
				_barcodeWriter.Options.Height = height;
			if (width > 0)
				_barcodeWriter.Options.Width = width;
			// Forces a zero quiet-zone margin on every render, overriding any margin hint set
			// earlier.
			_barcodeWriter.Options.Hints[EncodeHintType.MARGIN] = 0;
			return _barcodeWriter.Write(_contents);
		}
	}
}
