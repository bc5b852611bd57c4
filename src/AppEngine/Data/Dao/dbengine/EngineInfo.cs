/*
 * Thin wrappers that run SELECT on SQL Server @@ system functions through
 * SQLOperations.GetUniqueValue and cast the single value returned.
 */
using System;

namespace AppEngine.Data.Dao.dbengine
{
		public static class EngineInfo
		{
				public static string Version()
				{
						return (string)SQLOperations.GetUniqueValue("SELECT @@VERSION;");
				}
				public static int TextSize()
				{
						return (int)SQLOperations.GetUniqueValue("SELECT @@TEXTSIZE;");
				}
				public static int SPID()
				{
						// @@SPID is a smallint, so the boxed value is unboxed as short before
						// widening to int.
						return (short)SQLOperations.GetUniqueValue("SELECT @@SPID;");
				}
				public static string ServiceName()
				{
						return (string)SQLOperations.GetUniqueValue("SELECT @@SERVICENAME;");
				}
				public static string ServerName()
				{
						return (string)SQLOperations.GetUniqueValue("SELECT @@SERVERNAME;");
				}
				public static int MaxConnections()
				{
						return (int)SQLOperations.GetUniqueValue("SELECT @@MAX_CONNECTIONS;");
				}
		}
}
