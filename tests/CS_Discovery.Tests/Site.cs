/*
 * Starts the site by running serve with bash from the nearest ancestor directory that contains it,
 * on a free loopback port passed in PORT, and waits until it answers. Dispose sends SIGTERM and
 * waits for the process.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace CS_Discovery.Tests
{
	/// <summary>
	/// 用 serve 在一个空闲的端口上启动站点，测试结束后停止
	/// </summary>
	public class Site : IDisposable
	{
		private Process myProcess;
		private string strRoot;

		public Site()
		{
			string strDir = AppDomain.CurrentDomain.BaseDirectory;
			// The walk up from the test output directory needs serve in some ancestor directory.
			while( !File.Exists( Path.Combine( strDir , "serve" ) ) )
				strDir = Path.GetDirectoryName( strDir.TrimEnd( '/' ) );
			// Port 0 lets the system pick a free port, which is released again before serve binds
			// it.
			TcpListener listener = new TcpListener( IPAddress.Loopback , 0 );
			listener.Start();
			int port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
			listener.Stop();
			strRoot = "http://127.0.0.1:" + port + "/";

			ProcessStartInfo info = new ProcessStartInfo( "bash" , "serve" );
			info.WorkingDirectory = strDir;
			info.UseShellExecute = false;
			info.EnvironmentVariables["PORT"] = port.ToString();
			myProcess = Process.Start( info );
			// Up to 121 tries half a second apart, about a minute; after the last one the
			// WebException is rethrown.
			for( int i = 0 ; ; i++ )
			{
				try
				{
					Get( "TreeViewNodeXml.aspx" );
					return;
				}
				catch( WebException )
				{
					if( i == 120 )
						throw;
					Thread.Sleep( 500 );
				}
			}
		}

		public string Get( string url )
		{
			WebClient client = new WebClient();
			client.Encoding = Encoding.UTF8;
			return client.DownloadString( strRoot + url );
		}

		public string Post( string url , NameValueCollection values )
		{
			return Encoding.UTF8.GetString( new WebClient().UploadValues( strRoot + url , values ) );
		}

		public XmlDocument GetXml( string url )
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( strRoot + url );
			return doc;
		}

		public void Dispose()
		{
			Process.Start( "kill" , "-TERM " + myProcess.Id ).WaitForExit();
			// Waits at most ten seconds for the site to exit.
			myProcess.WaitForExit( 10000 );
		}
	}
}
