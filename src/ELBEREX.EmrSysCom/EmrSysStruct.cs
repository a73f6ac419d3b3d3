/*
 * Plain data holders: a description of a template, a description of a record file with one public
 * field per column, and the code and name pair that a code picker returns.
 */
namespace ELBEREX.EmrSysCom
{
	using System;

	/// <summary>
	/// 模板信息
	/// </summary>
	public class mr_templet_info
	{
		/// <summary>
		/// Fields start as empty strings, so readers need no null checks. fillTreeTempletFile fills
		/// each field from the column of the same name and keeps the object in a tree node's Tag.
		/// </summary>
		public string mr_class = "";
		public string mr_code = "";
		public string mr_name = "";
		public string access_path = "";
		public string mr_attr = "";
		public string templet_file_name = "";
	}

	/// <summary>
	/// 病历文件信息
	/// </summary>
	public class mr_file_info
	{
		public int file_no;
		public string file_name = "";
		public string topic = "";
		public string mr_class = "";
		public string mr_code = "";
		public string file_flag = "";
		public string creator_id = "";
		public string parent_id = "";
		public string parent_name = "";
		public string supper_id = "";
		public string supper_name = "";
		public DateTime caption_date_time;
	}

	/// <summary>
	/// 代码录入结果：代码和名称
	/// </summary>
	public struct codeStruc
	{
		/// <summary>
		/// As a struct it is copied on return. Its fields start as null, which is why frmCodeInput
		/// sets both to empty strings first.
		/// </summary>
		public string codeitem;
		public string codename;
	}
}
