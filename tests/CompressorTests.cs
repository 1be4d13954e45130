/*
 * Round-trips text through Compressor.Compress and DeCompress for ASCII, mixed-script XML with an
 * emoji, and a long run of euro signs, and checks that empty text still compresses to a non-empty
 * string.
 */
using Xunit;

public class CompressorTests
{
	[Theory]
	[InlineData("plain text", 1)]
	[InlineData("<a b=\"1\">ünïcödé € 日本 😀</a>\r\n", 1)]
	// 9000 bytes, so characters straddle DeCompress's 4096-byte reads.
	[InlineData("€", 3000)]
	public void DeCompressGivesBackWhatCompressWasGiven(string piece, int times)
	{
		string text = string.Concat(System.Linq.Enumerable.Repeat(piece, times));
		Assert.Equal(text, Compressor.DeCompress(Compressor.Compress(text)));
	}

	[Fact]
	public void EmptyTextCompressesToHeaderAndBack()
	{
		string compressed = Compressor.Compress("");
		Assert.NotEqual("", compressed);
		Assert.Equal("", Compressor.DeCompress(compressed));
	}
}
