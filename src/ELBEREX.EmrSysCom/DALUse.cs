/*
 * Wraps PostgreSQL access through Npgsql. Every public call opens its own connection from the
 * EMR_DB environment variable and disposes it when done, so calls share no connection or
 * transaction. Query, GetSingle and ExecuteSql take SQL with positional placeholders $1, $2 and
 * bind their extra arguments in order through CreateCommand. ExecuteSqlTran runs plain statements
 * inside one transaction.
 */
namespace ELBEREX.EmrSysDAL
{
	using System;
	using System.Data;
	using Npgsql;

	/// <summary>
	/// 数据库访问类：连接串取自环境变量 EMR_DB
	/// </summary>
	public class DALUse
	{
		/// <summary>
		/// Each value becomes an unnamed parameter, so the first value binds $1 and the second
		/// binds $2. A null value is sent as SQL NULL through DBNull.Value.
		/// </summary>
		private static NpgsqlCommand CreateCommand(NpgsqlConnection conn, string strSql, object[] objValues)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
			// 参数按位置对应 $1,$2...
			foreach (object objValue in objValues)
			{
				cmd.Parameters.Add(new NpgsqlParameter { Value = objValue ?? DBNull.Value });
			}
			return cmd;
		}

		private static NpgsqlConnection OpenConnection()
		{
			NpgsqlConnection conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("EMR_DB"));
			conn.Open();
			return conn;
		}

		/// <summary>
		/// 执行查询，返回结果集
		/// </summary>
		public static DataSet Query(string strSql, params object[] objValues)
		{
			using (NpgsqlConnection conn = OpenConnection())
			{
				DataSet ds = new DataSet();
				// Fill loads every result set into ds; the callers shown here read only Tables[0].
				new NpgsqlDataAdapter(CreateCommand(conn, strSql, objValues)).Fill(ds);
				return ds;
			}
		}

		/// <summary>
		/// 返回第一行第一列，无记录或为空时返回null
		/// </summary>
		public static object GetSingle(string strSql, params object[] objValues)
		{
			using (NpgsqlConnection conn = OpenConnection())
			{
				object objResult = CreateCommand(conn, strSql, objValues).ExecuteScalar();
				// ExecuteScalar gives null when there is no row and DBNull.Value when the first
				// column is NULL. Both cases come out as null.
				return objResult == DBNull.Value ? null : objResult;
			}
		}

		/// <summary>
		/// 执行SQL，返回影响的行数
		/// </summary>
		public static int ExecuteSql(string strSql, params object[] objValues)
		{
			using (NpgsqlConnection conn = OpenConnection())
			{
				return CreateCommand(conn, strSql, objValues).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// 在一个事务中执行多条SQL，返回是否提交
		/// </summary>
		public static bool ExecuteSqlTran(string[] strSqlList)
		{
			// These statements are not parameterized. On an NpgsqlException the loop stops at the
			// failing statement, the earlier ones are rolled back and false is returned. Other
			// exception types are not caught here.
			using (NpgsqlConnection conn = OpenConnection())
			using (NpgsqlTransaction tran = conn.BeginTransaction())
			{
				try
				{
					foreach (string strSql in strSqlList)
					{
						new NpgsqlCommand(strSql, conn, tran).ExecuteNonQuery();
					}
					tran.Commit();
					return true;
				}
				catch (NpgsqlException)
				{
					tran.Rollback();
					return false;
				}
			}
		}
	}
}
