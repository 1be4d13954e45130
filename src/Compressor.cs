using System;
using System.Text;
using NZlib.Streams;
using System.IO;

public class Compressor
{
	/// <summary>
	/// Returns UTF-8 text deflated and Base64-encoded; an empty string still yields a non-empty
	/// result holding the deflate header.
	/// </summary>
	public static string Compress(string uncompressedString)
	{			
		byte [] toBeCompressed = UTF8Encoding.UTF8.GetBytes(uncompressedString);			
		MemoryStream stream = new MemoryStream();
		Stream output = new NZlib.Streams.DeflaterOutputStream(stream);
		output.Write(toBeCompressed, 0, toBeCompressed.Length);
		// Closing finishes the deflate stream, so ToArray is only complete after this.
		output.Close();
		byte [] Compressed = stream.ToArray();		
		string compressedString = Convert.ToBase64String(Compressed,0,Compressed.Length);
		return compressedString;
	}

	public static string DeCompress(string compressedString)
	{			
		string outString = "";
		int totalCount = 0;
		byte[] toDecompress = System.Convert.FromBase64String(compressedString);
		byte[] readFromStream = new byte[4096];			
		Stream decompress = new InflaterInputStream(new MemoryStream(toDecompress));	
		MemoryStream decompressed = new MemoryStream();
		while (true)
		{
			// A read of 0 marks the end of the data; the bytes are gathered and decoded as one
			// text, so a multi-byte UTF-8 character split across two reads stays whole.
			int bytesRead = decompress.Read(readFromStream, 0, readFromStream.Length);
			if (bytesRead > 0)
			{						
				totalCount += bytesRead;
				decompressed.Write(readFromStream,0,bytesRead);
			}		
			else
			{
				break;
			}
		}					
		decompress.Close();
		outString = System.Text.Encoding.UTF8.GetString(decompressed.ToArray());
		return outString;
	}
}
