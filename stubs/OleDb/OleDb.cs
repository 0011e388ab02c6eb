// 替身：Microsoft Jet OLE DB 提供程序（System.Data.OleDb）的替身。
// Mono 没有 OLE DB 和 Jet，本文件只提供页面调用到的成员，
// 把 Access SQL 交给 SQLite（Mono.Data.Sqlite）执行。
// Data Source 指定的数据库从同名的 .sql 脚本读入内存中的 SQLite 数据库。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// 参数的数据类型
	/// </summary>
	public enum OleDbType
	{
		Integer = 3
	}

	/// <summary>
	/// 命令参数
	/// </summary>
	public class OleDbParameter
	{
		internal OleDbType myType;
		private object myValue;

		internal OleDbParameter( OleDbType type , object value )
		{
			myType = type ;
			myValue = value ;
		}

		public object Value
		{
			get { return myValue; }
			set { myValue = value; }
		}
	}

	/// <summary>
	/// 命令参数集合，按添加的顺序绑定 SQL 中的 ? 参数
	/// </summary>
	public class OleDbParameterCollection : List<OleDbParameter>
	{
		public OleDbParameter Add( string name , OleDbType type )
		{
			OleDbParameter p = new OleDbParameter( type , null );
			Add( p );
			return p ;
		}

		public OleDbParameter AddWithValue( string name , object value )
		{
			OleDbParameter p = new OleDbParameter( default( OleDbType ) , value );
			Add( p );
			return p ;
		}
	}

	/// <summary>
	/// 数据库连接
	/// </summary>
	public class OleDbConnection
	{
		private string strConnectionString = null;
		private SqliteConnection myConnection = null;

		public string ConnectionString
		{
			get { return strConnectionString; }
			set { strConnectionString = value; }
		}

		/// <summary>
		/// 打开连接：把 Data Source 同名的 .sql 脚本载入内存数据库
		/// </summary>
		public void Open()
		{
			string strDataSource = null;
			foreach( string item in strConnectionString.Split( ';' ) )
			{
				int index = item.IndexOf( '=' );
				if( index > 0 && item.Substring( 0 , index ).Trim().ToLower() == "data source" )
					strDataSource = item.Substring( index + 1 ).Trim();
			}
			string strScript = File.ReadAllText( Path.ChangeExtension( strDataSource , ".sql" ) );
			myConnection = new SqliteConnection( "Data Source=:memory:" );
			myConnection.Open();
			using( SqliteCommand cmd = myConnection.CreateCommand() )
			{
				cmd.CommandText = strScript ;
				cmd.ExecuteNonQuery();
			}
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand( myConnection );
		}

		public void Close()
		{
			if( myConnection != null )
				myConnection.Close();
			myConnection = null;
		}
	}

	/// <summary>
	/// 数据库命令
	/// </summary>
	public class OleDbCommand : IDisposable
	{
		private SqliteConnection myConnection;
		private string strCommandText = null;
		private OleDbParameterCollection myParameters = new OleDbParameterCollection();

		internal OleDbCommand( SqliteConnection connection )
		{
			myConnection = connection ;
		}

		public string CommandText
		{
			get { return strCommandText; }
			set { strCommandText = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return myParameters; }
		}

		/// <summary>
		/// 执行查询：Access 的 &amp; 和 chr( 改为 SQLite 的 || 和 char(，
		/// OleDbType.Integer 参数的值像 Jet 那样转换为整数
		/// </summary>
		public IDataReader ExecuteReader()
		{
			SqliteCommand cmd = myConnection.CreateCommand();
			// Every & and chr( in the text, even inside string literals, is rewritten; the real
			// provider passes the command text to Jet unchanged.
			cmd.CommandText = strCommandText.Replace( "&" , "||" ).Replace( "chr(" , "char(" );
			foreach( OleDbParameter p in myParameters )
			{
				SqliteParameter sp = cmd.CreateParameter();
				sp.Value = p.myType == OleDbType.Integer ? Convert.ToInt32( p.Value ) : p.Value ;
				cmd.Parameters.Add( sp );
			}
			return cmd.ExecuteReader();
		}

		/// <summary>
		/// Empty here; the real OleDbCommand releases its resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
