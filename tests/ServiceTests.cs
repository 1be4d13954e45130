/*
 * Starts the host with serve.sh from the repository root, posts hand-built SOAP Echo envelopes to
 * it, and checks the responses and the log file. Each response arrives as a raw body that
 * Compressor.DeCompress must unpack before EchoResult can be found. The server gets SIGTERM and is
 * awaited in finally, even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Four directories above the test binary, used as serve.sh's working directory and as the base
	/// of the log path.
	/// </summary>
	static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

	static string Echo(string text)
	{
		WebClient client = new WebClient();
		client.Encoding = Encoding.UTF8;
		client.Headers["Content-Type"] = "text/xml; charset=utf-8";
		client.Headers["SOAPAction"] = "\"http://tempuri.org/Echo\"";
		return client.UploadString("http://127.0.0.1:8080/Service.asmx",
			"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
			"<soap:Body><Echo xmlns=\"http://tempuri.org/\"><text>" + text + "</text></Echo></soap:Body></soap:Envelope>");
	}

	[Fact]
	public void EchoThroughTheHostIsLoggedAndSentCompressed()
	{
		Process server = Process.Start(new ProcessStartInfo("bash", "serve.sh") { WorkingDirectory = Root, UseShellExecute = false });
		try
		{
			string first = null;
			// Retries every two seconds while the host starts; after 90 caught failures, the next
			// WebException escapes and fails the test.
			for (int tries = 0; first == null; tries++)
			{
				try { first = Echo("first text"); }
				catch (WebException) when (tries < 90) { Thread.Sleep(2000); }
			}
			// Concurrent requests each open the one log file.
			ServicePointManager.DefaultConnectionLimit = 10;
			Parallel.For(0, 10, i => Assert.Contains("<EchoResult>text " + i + "</EchoResult>", Compressor.DeCompress(Echo("text " + i))));
			string second = Echo("second text");
			Assert.Contains("<EchoResponse xmlns=\"http://tempuri.org/\"><EchoResult>first text</EchoResult></EchoResponse>", Compressor.DeCompress(first));
			Assert.Contains("<EchoResponse xmlns=\"http://tempuri.org/\"><EchoResult>second text</EchoResult></EchoResponse>", Compressor.DeCompress(second));

			string log = File.ReadAllText(Path.Combine(Root, @"c:\temp\server_soap.txt"));
			Assert.StartsWith("----- Request at", log);
			// The log holds the second request but not the first, its response comes after that
			// request, and the log ends with exactly the body the client received.
			Assert.DoesNotContain("first text", log);
			int request = log.IndexOf("<text>second text</text>");
			Assert.True(request > 0 && log.IndexOf("-----Response at") > request);
			Assert.EndsWith(second, log);
		}
		finally
		{
			Process.Start("kill", "-TERM " + server.Id).WaitForExit();
			server.WaitForExit();
		}
	}
}
