// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Encoder: hands the work on to SharpCompress's LZMA encoder.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		LzmaEncoderProperties _properties = LzmaEncoderProperties.Default;

		// The five property bytes (lc/lp/pb and the dictionary size) that Decoder.SetDecoderProperties reads back.
		public void WriteCoderProperties(Stream outStream)
		{
			using (LzmaStream probe = new LzmaStream(_properties, false, new MemoryStream())) {
				byte[] properties = probe.Properties;
				outStream.Write(properties, 0, properties.Length);
			}
		}

		// Writes the raw LZMA stream of inSize bytes (or of the whole input when inSize is -1) after what is already in outStream.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress)
		{
			using (LzmaStream lzma = new LzmaStream(_properties, false, outStream)) {
				byte[] buffer = new byte[81920];
				long left = inSize < 0 ? long.MaxValue : inSize;
				while (left > 0) {
					int read = inStream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, left));
					if (read <= 0) {
						break;
					}
					lzma.Write(buffer, 0, read);
					left -= read;
				}
			}
		}
	}
}
