// Stand-in for the NZlib library, which no registry serves: the two NZlib.Streams classes and the one
// constructor of each that Compressor calls, handing the zlib deflate and inflate on to SharpZipLib.
using System.IO;

namespace NZlib.Streams
{
	public class DeflaterOutputStream : ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream
	{
		public DeflaterOutputStream(Stream baseOutputStream) : base(baseOutputStream) { }
	}

	public class InflaterInputStream : ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream
	{
		public InflaterInputStream(Stream baseInputStream) : base(baseInputStream) { }
	}
}
