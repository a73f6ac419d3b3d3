/*
 * Holds the session as static fields behind get/set pairs, so every class in the process sees one
 * shared value per item. The host sets the user, department, workstation and current patient
 * before the record control runs. Readers such as EmrSysPubFunction, frmChooseMan and EMREditBLL
 * pick the values up later. Nothing here checks or locks: a later set simply replaces the value,
 * and an item that is never set keeps its initializer.
 */
namespace ELBEREX.EmrSysCom
{
	using System;
	using System.IO;

	/// <summary>
	/// 会话变量：由宿主程序设置
	/// </summary>
	public class EmrSysPubVar
	{
		// 标准科室代码
		private static string m_StandardDeptCode = "";
		/// <summary>
		/// fillTreeTempletFile passes this value to the template index lookup, so it decides which
		/// department's templates appear in the tree.
		/// </summary>
		public static string getStandardDeptCode() { return m_StandardDeptCode; }
		public static void setStandardDeptCode(string value) { m_StandardDeptCode = value; }

		// 实习医师
		private static string m_HouseManID = "";
		public static string getHouseManID() { return m_HouseManID; }
		public static void setHouseManID(string value) { m_HouseManID = value; }

		// 工作站名称
		private static string m_StationName = "";
		public static string getStationName() { return m_StationName; }
		public static void setStationName(string value) { m_StationName = value; }

		// 当前病人ID
		private static string m_CurPatientID = "";
		public static string getCurPatientID() { return m_CurPatientID; }
		public static void setCurPatientID(string value) { m_CurPatientID = value; }

		// 当前病人就诊次
		private static int m_CurPatientVisitID;
		/// <summary>
		/// Stays 0 until set. The sample host fills it from VisitID, and SetPrescription binds it
		/// as $2.
		/// </summary>
		public static int getCurPatientVisitID() { return m_CurPatientVisitID; }
		public static void setCurPatientVisitID(int value) { m_CurPatientVisitID = value; }

		// 用户ID
		private static string m_UserID = "";
		public static string getUserID() { return m_UserID; }
		/// <summary>
		/// The sample host stores the same config value here and in the database user.
		/// </summary>
		public static void setUserID(string value) { m_UserID = value; }

		// 计算机名
		private static string m_ComputerName = "";
		public static string getComputerName() { return m_ComputerName; }
		public static void setComputerName(string value) { m_ComputerName = value; }

		// 操作员姓名
		private static string m_Operator = "";
		public static string getOperator() { return m_Operator; }
		public static void setOperator(string value) { m_Operator = value; }

		// 数据库用户
		private static string m_DbUser = "";
		/// <summary>
		/// The argument-free getUserAuthority looks up the staff_dict row whose db_user equals this
		/// value.
		/// </summary>
		public static string getDbUser() { return m_DbUser; }
		public static void setDbUser(string value) { m_DbUser = value; }

		// 科室代码
		private static string m_DeptCode = "";
		/// <summary>
		/// frmChooseMan lists the staff of this department and reads it when the form is
		/// constructed.
		/// </summary>
		public static string getDeptCode() { return m_DeptCode; }
		public static void setDeptCode(string value) { m_DeptCode = value; }

		// 科室名称
		private static string m_DeptName = "";
		public static string getDeptName() { return m_DeptName; }
		public static void setDeptName(string value) { m_DeptName = value; }

		// 当前病人科室
		private static string m_CurPatientDeptCode = "";
		public static string getCurPatientDeptCode() { return m_CurPatientDeptCode; }
		public static void setCurPatientDeptCode(string value) { m_CurPatientDeptCode = value; }

		// 入院时间
		private static DateTime m_CurVisitAdmissionDateTime;
		/// <summary>
		/// Both DateTime items hold DateTime.MinValue until they are set.
		/// </summary>
		public static DateTime getCurVisitAdmissionDateTime() { return m_CurVisitAdmissionDateTime; }
		public static void setCurVisitAdmissionDateTime(DateTime value) { m_CurVisitAdmissionDateTime = value; }

		// 出院时间
		private static DateTime m_CurVisitDischargeDateTime;
		public static DateTime getCurVisitDischargeDateTime() { return m_CurVisitDischargeDateTime; }
		public static void setCurVisitDischargeDateTime(DateTime value) { m_CurVisitDischargeDateTime = value; }

		// 当前病人性别
		private static string m_CurPatientSex = "";
		public static string getCurPatientSex() { return m_CurPatientSex; }
		public static void setCurPatientSex(string value) { m_CurPatientSex = value; }

		// 当前病人姓名
		private static string m_CurPatientName = "";
		public static string getCurPatientName() { return m_CurPatientName; }
		public static void setCurPatientName(string value) { m_CurPatientName = value; }

		// 当前病人病区
		private static string m_CurPatientWardCode = "";
		public static string getCurPatientWardCode() { return m_CurPatientWardCode; }
		public static void setCurPatientWardCode(string value) { m_CurPatientWardCode = value; }

		// 临时文件全路径
		private static string m_TempFileFullName = Path.Combine(Path.GetTempPath(), "EMRTemp.tmp");
		/// <summary>
		/// Defaults to EMRTemp.tmp in the user's temp folder. retrieveEmrFile copies the template
		/// here and btnNew_Click inserts the file from the same path, so both must see the same
		/// value at that moment.
		/// </summary>
		public static string getTempFileFullName() { return m_TempFileFullName; }
		public static void setTempFileFullName(string value) { m_TempFileFullName = value; }
	}
}
