/*
 * Sits in the SOAP pipeline of web methods marked with myextensionattribute and moves each message
 * between the network and an in-memory buffer by hand. ChainStream swaps in the buffer.
 * BeforeDeserialize copies the incoming request into it and logs it, and AfterSerialize sends the
 * serialized response on as deflated Base64 text. Both steps write one shared log file under a
 * lock: the request step starts the file afresh and the response step adds to it.
 */
using System;
using System.Web.Services.Protocols;
using System.IO;
using System.Web.Services;
namespace ServerSoapExtension
{
    public class myextension : SoapExtension
    {
        /// <summary>
        /// Set by ChainStream before any stage runs: networkStream is the stream the runtime handed
        /// in, and newStream is the buffer the serializer uses instead.
        /// </summary>
        Stream networkStream;
        Stream newStream;
        // Concurrent requests share the one log file: each writes it whole under this lock, as a
        // second open while another request holds it fails.
        static readonly object logLock = new object();
        
        public override object GetInitializer (LogicalMethodInfo ByValmethodInfo, 
 			SoapExtensionAttribute attribute)
        {
            return DBNull.Value;
        }
        public override object GetInitializer (Type ByValWebServiceType)
        {
            return DBNull.Value;
        }
        public override void  Initialize(object initializer)
        {
        }

        /// <summary>
        /// Work is done only after the response is serialized and before the request is
        /// deserialized; an unknown stage throws.
        /// </summary>
        public override void ProcessMessage (SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    break;
                case SoapMessageStage.AfterSerialize:
                    AfterSerialize(message);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    BeforeDeserialize(message);
                    break;
                case SoapMessageStage.AfterDeserialize:
                    break;
                default:
                    throw new Exception("invalid stage");
            }
        }
        public override Stream ChainStream( Stream stream )
        {
            networkStream = stream;
            newStream = new MemoryStream();
            return newStream;
        }
        
        public void AfterSerialize(SoapMessage message)
        {
            newStream.Position = 0;
            lock (logLock)
            {
                // Append puts the response after the request that BeforeDeserialize logged with
                // Create, which empties the file each time.
                FileStream fs = new FileStream(@"c:\temp\server_soap.txt", FileMode.Append, FileAccess.Write);
                StreamWriter w = new StreamWriter(fs);
                w.WriteLine("-----Response at " + DateTime.Now.ToString());
                w.Flush();
                Comp(newStream, fs);
                w.Close();
            }
            // Comp read the buffer to its end for the log, so without this rewind the network
            // would get the compressed form of an empty text.
            newStream.Position = 0;
            Comp(newStream, networkStream);
        }
        public void BeforeDeserialize(SoapMessage message)
        {
            // WriteLine leaves a line break after the request text in the buffer.
            Copy(networkStream, newStream);
            lock (logLock)
            {
                FileStream fs = new FileStream(@"c:\temp\server_soap.txt", FileMode.Create, FileAccess.Write);
                StreamWriter w = new StreamWriter(fs);
                w.WriteLine("----- Request at " + DateTime.Now.ToString());
                w.Flush();
                newStream.Position = 0;
                Copy(newStream, fs);
                w.Close();
            }
            // Rewound so the deserializer reads the request from its start.
            newStream.Position = 0;
        }
        void Copy(Stream fromStream, Stream toStream)
        {
            StreamReader sr = new StreamReader(fromStream);
            StreamWriter sw = new StreamWriter(toStream);
            sw.WriteLine(sr.ReadToEnd());
            sw.Flush();
        }

		void Comp(Stream fromStream, Stream toStream)
		{
			StreamReader sr = new StreamReader(fromStream);
			StreamWriter sw = new StreamWriter(toStream);
			string t = sr.ReadToEnd();
			// Compress deflates the UTF-8 bytes and returns Base64, so a single ASCII line is
			// written.
			string x = Compressor.Compress(t);							
			sw.WriteLine(x);
			sw.Flush();
		}
    }
    [AttributeUsage(AttributeTargets.Method)]
    public class myextensionattribute : SoapExtensionAttribute
    {
        public override System.Type ExtensionType
        {
            get { return typeof(myextension); }
        }
        public override int Priority
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }
    }
}
