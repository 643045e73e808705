// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Decoder: hands the work on to SharpCompress's LZMA decoder.
using System.IO;

namespace SevenZip.Compression.LZMA
{
	public class Decoder
	{
		SharpCompress.Compressors.LZMA.Decoder _decoder = new SharpCompress.Compressors.LZMA.Decoder();

		public void SetDecoderProperties(byte[] properties)
		{
			_decoder.SetDecoderProperties(properties);
		}

		// Decodes until outSize bytes have been written to outStream.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress)
		{
			_decoder.Code(inStream, outStream, inSize, outSize, null);
		}
	}
}
