/*
 * Shared helpers that combine DALUse queries with session values from EmrSysPubVar. Single-value
 * lookups go through DALUse.GetSingle. The code pickers load a DataTable through DALUse.Query and
 * hand it to frmCodeInput, which blocks as a modal dialog until the user closes it, then returns
 * the chosen code and name.
 */
namespace ELBEREX.EmrSysCom
{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using ELBEREX.EmrSysDAL;

	/// <summary>
	/// 公共函数
	/// </summary>
	public class EmrSysPubFunction
	{
		/// <summary>
		/// 取数据库服务器的当前时间
		/// </summary>
		public static DateTime getServerNow()
		{
			// localtimestamp(0) is the server's local time with no time zone, rounded to whole
			// seconds, so the client's clock plays no part.
			return Convert.ToDateTime(DALUse.GetSingle("select localtimestamp(0)"));
		}

		/// <summary>
		/// 当前用户的审签级别：1医师，2上级医师，9主任医师
		/// </summary>
		public static int getUserAuthority()
		{
			return getUserAuthority(EmrSysPubVar.getDbUser());
		}

		public static int getUserAuthority(string strUserID)
		{
			// When no staff_dict row matches, GetSingle returns null and Convert.ToInt32 turns it
			// into 0.
			return Convert.ToInt32(DALUse.GetSingle("select authority from staff_dict where db_user = $1", strUserID));
		}

		/// <summary>
		/// 到某日的年龄：满一岁记岁，不满一岁记月，不满一月记天
		/// </summary>
		public static string GetAge(DateTime dtAtDate, DateTime dtBirth)
		{
			// Counts whole calendar months and takes one off when the birthday of the month has
			// not been reached yet. Example: born on day 15 and checked on day 10, twelve months
			// later: nMonths is 12, but adding 12 months lands after dtAtDate, so it drops to 11
			// and the result is 11月.
			int nMonths = (dtAtDate.Year - dtBirth.Year) * 12 + dtAtDate.Month - dtBirth.Month;
			if (dtBirth.AddMonths(nMonths) > dtAtDate)
			{
				nMonths--;
			}
			if (nMonths >= 12)
			{
				return (nMonths / 12).ToString() + "岁";
			}
			if (nMonths >= 1)
			{
				return nMonths.ToString() + "月";
			}
			// Under one month the result is the whole days between the two dates with times
			// ignored, e.g. 20天.
			return (dtAtDate.Date - dtBirth.Date).Days.ToString() + "天";
		}

		/// <summary>
		/// 根据床号和病区取床标号
		/// </summary>
		public static string getBedLabelByWard(int nBedNo, string strWardCode)
		{
			// A missing bed gives null, which Convert.ToString turns into an empty string.
			return Convert.ToString(DALUse.GetSingle("select bed_label from bed_rec where ward_code = $1 and bed_no = $2", strWardCode, nBedNo));
		}

		/// <summary>
		/// 打开代码录入框，列出SQL的前两列（代码、名称）；取消时返回空串
		/// </summary>
		public static codeStruc openCodeInput(string strSql)
		{
			return showCodeInput(DALUse.Query(strSql).Tables[0]);
		}

		/// <summary>
		/// 打开代码录入框：有类别时为该类别的字典，否则为整个代码表
		/// </summary>
		public static codeStruc openCodeInput(string strTableName, string strClass)
		{
			// The table name is joined into the SQL text, while the class code is bound as $1. An
			// empty class lists the whole table.
			string strSql = "select dict_code,dict_name from " + strTableName;
			if (strClass.Length > 0)
			{
				strSql += " where class_code = $1 order by dict_code";
				return showCodeInput(DALUse.Query(strSql, strClass).Tables[0]);
			}
			strSql += " order by dict_code";
			return showCodeInput(DALUse.Query(strSql).Tables[0]);
		}

		private static codeStruc showCodeInput(DataTable dtCode)
		{
			// ShowDialog blocks until the form closes. The codeStruc is read before disposal, and
			// it still holds empty strings if the user cancelled.
			using (frmCodeInput objCodeInput = new frmCodeInput(dtCode))
			{
				objCodeInput.ShowDialog();
				return objCodeInput.getCodeStruc();
			}
		}
	}
}
