/*
 * Reads and writes the outpatient record editor's database tables for the current patient and
 * visit. These tables cover file-open tracking, the record file index, diagnoses, dictionaries,
 * sign-off doctors and consultation requests. Every method is static and builds a SQL string,
 * mostly by concatenation and with text values passed through SqlQuote, then hands it to DALUse.
 * The patient ID, visit ID, user, department and computer come from EmrSysPubVar on each call, so
 * results depend on which patient is current at call time. Dates go in as DateTime.ToString() text
 * read back by to_date with 'YYYY-MM-DD HH24:MI:SS', so the running culture's default date format
 * must produce that pattern.
 */
namespace ELBEREX.OutpatientEMREdit
{
	using System;
	using System.Data;
	using ELBEREX.EmrSysCom;
	using ELBEREX.EmrSysDAL;
	internal class EMREditMrPadDAL
	{
		/// <summary>
		/// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. O'Brien
		/// becomes O''Brien. Null comes back as null, which string concatenation then renders as an
		/// empty literal ''.
		/// </summary>
		private static string SqlQuote(string strValue)
		{
			if(strValue==null)
				return strValue;
			return strValue.Replace("'","''");
		}

		/// <summary>
		/// Records that the current user opened a file, with nDocumentMode stored as OPER_TYPE.
		/// fileIsEditStatus only looks at rows with OPER_TYPE above zero, so a mode of 0 or less is
		/// invisible to it, while getFileCurOpenTimes counts every row. The eight values follow the
		/// order of the $1..$8 markers. True means at least one row was written.
		/// </summary>
		public static bool addMrFileOpen(int nDocumentMode,int nFileNo,string strFileName)
		{
			string strSql="INSERT INTO MR_FILE_OPEN (PATIENT_ID,VISIT_ID,FILE_NAME,OPER_TYPE,USER_ID,USER_NAME,DEPT_NAME,COMPUTER)";
			strSql+=" values ($1,$2,$3,$4,$5,$6,$7,$8)";
			return DALUse.ExecuteSql(strSql,EmrSysPubVar.getCurPatientID(),EmrSysPubVar.getCurPatientVisitID(),strFileName,nDocumentMode,
				EmrSysPubVar.getUserID(),EmrSysPubVar.getOperator(),EmrSysPubVar.getDeptName(),EmrSysPubVar.getComputerName())>0;
		}

		/// <summary>
		/// Returns an empty string when no other session has the file open for editing, otherwise a
		/// message built from the first matching row naming the user ID, user name, department and
		/// computer. It reads MR_FILE_OPEN rows written by addMrFileOpen.
		/// </summary>
		public static string fileIsEditStatus(string strFileName)
		{
			string strFileEditStatus="";
			string strSql="SELECT DEPT_NAME,USER_NAME,USER_ID,COMPUTER FROM MR_FILE_OPEN ";
			strSql=strSql+" WHERE (PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') and ";
			strSql=strSql+" (VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") AND ";
			strSql=strSql+" (FILE_NAME  ='"+SqlQuote(strFileName)+"') AND (OPER_TYPE >0) AND";
			// A row is excluded only when both user and computer match this session, so the same
			// user on a second computer still counts as another editor.
			strSql=strSql+" (NOT (USER_ID = '"+EmrSysPubVar.getUserID()+"' AND COMPUTER='"+EmrSysPubVar.getComputerName()+"'))";
			DataSet ds=DALUse.Query(strSql);
			if(ds.Tables.Count>0)
			{
				DataTable dt=ds.Tables[0];
				if(dt.Rows.Count>0)
				{
					DataRow dr=dt.Rows[0];
					if(dr["USER_NAME"]!=null)
						strFileEditStatus="该文件已经由："+dr["USER_ID"].ToString()+dr["USER_NAME"].ToString()+
							"("+dr["DEPT_NAME"].ToString()+")"+
							"编辑中！所使用电脑："+dr["COMPUTER"].ToString();
				}
			}
			return strFileEditStatus;
		}

		/// <summary>
		/// Returns a non-empty expiry message only when the file index row has a positive
		/// edit-apply priority above nUserPriority and the server clock is past
		/// FILE_EDIT_APPLY_TIME_LIMIT. Example: stored priority 3 with user priority 2 goes on to
		/// the time check, while user priority 3 returns "" at once. A missing row also returns "".
		/// </summary>
		public static string checkFileEditApplyTimeLimit(int nFileNo,int nUserPriority)
		{
			string strFileEditStatus="";
			string strSql="SELECT FILE_FLAG,FILE_EDIT_APPLY_PRIORITY,FILE_EDIT_APPLY_TIME_LIMIT FROM MR_FILE_INDEX ";
			strSql=strSql+" WHERE (PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') and ";
			strSql=strSql+" (VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") AND ";
			strSql=strSql+" (FILE_NO ="+nFileNo.ToString()+")";
			DataSet ds=DALUse.Query(strSql);
			if(ds.Tables.Count>0)
			{
				DataTable dt=ds.Tables[0];
				if(dt.Rows.Count>0)
				{
					DataRow dr=dt.Rows[0];
					if(dr["FILE_EDIT_APPLY_PRIORITY"]==DBNull.Value)
                        return "";
					// Priority 0 means no edit application is pending; updateMrFileIndex writes
					// this value on every save.
					if(Convert.ToInt32(dr["FILE_EDIT_APPLY_PRIORITY"].ToString())==0)
						return "";
					if(nUserPriority>=Convert.ToInt32(dr["FILE_EDIT_APPLY_PRIORITY"].ToString()))
						return "";
					// Uses the server's clock, not the local one, so client clock drift does not
					// change the result. The limit column must hold a parsable date once a
					// priority is set, or Convert.ToDateTime throws.
					if(EmrSysPubFunction.getServerNow()>Convert.ToDateTime(dr["FILE_EDIT_APPLY_TIME_LIMIT"].ToString()))
						strFileEditStatus="该文件编辑申请时效为："+dr["FILE_EDIT_APPLY_TIME_LIMIT"].ToString()+"，已失效，请重新申请!";
				}
			}
			return strFileEditStatus;
		}

		/// <summary>
		/// Counts every MR_FILE_OPEN row for the file in this visit, whatever the user, computer or
		/// OPER_TYPE, so repeated opens by one user each add one.
		/// </summary>
		public static int getFileCurOpenTimes(string strFileName)
		{
			int iCount=0;
			string strSql="SELECT DEPT_NAME,USER_NAME FROM MR_FILE_OPEN ";
			strSql=strSql+" WHERE (PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') and ";
			strSql=strSql+" (VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") AND ";
			strSql=strSql+" (FILE_NAME ='"+SqlQuote(strFileName)+"') ";
			DataSet ds=DALUse.Query(strSql);
			if(ds.Tables.Count>0)
			{
				DataTable dt=ds.Tables[0];
				iCount=dt.Rows.Count;
			}
			return iCount;
		}

		/// <summary>
		/// Returns how many index entries of the given record class exist for the current visit, or
		/// 0 if the query yields no table.
		/// </summary>
		public static int getMrFileIndexCounts(string strMrClass)
		{
			int iCount=0;
			string strSql="SELECT FILE_NO FROM MR_FILE_INDEX";
			strSql=strSql+"  WHERE ( PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') AND  ";
			strSql=strSql+"  ( VISIT_ID = "+EmrSysPubVar.getCurPatientVisitID().ToString()+" ) AND ";
			strSql=strSql+" (MR_CLASS ='"+SqlQuote(strMrClass)+"')";
			strSql+=" order by CAPTION_DATE_TIME";
			DataSet ds=DALUse.Query(strSql);
			if(ds.Tables.Count>0)
			{
				DataTable dt=ds.Tables[0];
				iCount=dt.Rows.Count;
			}
			return iCount;
		}

		/// <summary>
		/// Adds the index row for a newly stored file, using dt for both creation and last-modify
		/// time and dt_caption for the caption time. The creator name comes from getOperator and
		/// the creator ID from getDbUser. The latter is what getPatientPriorityByGroup compares
		/// against the current user. True means a row was inserted.
		/// </summary>
		public static bool insertMrFileIndex(
			mr_file_info m_tmp_mr_file_info,
            DateTime dt,
			DateTime dt_caption
			){
			//将入库信息插入文件索引中
			string strSql;
			strSql = "INSERT INTO mr_file_index (PATIENT_ID,VISIT_ID,FILE_NO ,FILE_NAME,TOPIC,CREATOR_NAME,";
			strSql+=" CREATOR_ID,DEPT_CODE,CREATE_DATE_TIME,LAST_MODIFY_DATE_TIME,caption_date_time,";
			strSql+=" MR_CLASS,MR_CODE,FILE_FLAG) values( ";
			strSql+=" '"+EmrSysPubVar.getCurPatientID()+"',";
			strSql+=" "+EmrSysPubVar.getCurPatientVisitID().ToString()+",";
			strSql+=" "+m_tmp_mr_file_info.file_no.ToString()+",";
			strSql+= " '"+SqlQuote(m_tmp_mr_file_info.file_name)+"',";
			strSql+= " '"+SqlQuote(m_tmp_mr_file_info.topic)+"',";
			strSql+= " '"+EmrSysPubVar.getOperator()+"',";
			strSql+= " '"+EmrSysPubVar.getDbUser()+"',";
			strSql+= " '"+EmrSysPubVar.getDeptCode()+"',";
			strSql+= " to_date('"+dt.ToString()+"','YYYY-MM-DD HH24:MI:SS'),";
			strSql+= " to_date('"+dt.ToString()+"','YYYY-MM-DD HH24:MI:SS'),";
			strSql+= " to_date('"+dt_caption.ToString()+"','YYYY-MM-DD HH24:MI:SS'),";			
			strSql+= " '"+m_tmp_mr_file_info.mr_class+"',";		
			strSql+= " '"+m_tmp_mr_file_info.mr_code+"',";					
			strSql+= " '"+m_tmp_mr_file_info.file_flag+"')";					
			if (DALUse.ExecuteSql(strSql)>0){
				return true;}
			else {
				return false;}
		}
		
		/// <summary>
		/// Updates last-modify time and FILE_FLAG for the file in this visit. It also resets
		/// FILE_EDIT_APPLY_PRIORITY to 0, so any pending edit application is cleared and
		/// checkFileEditApplyTimeLimit returns "" for the file afterwards. False when no index row
		/// matched file_no.
		/// </summary>
		public static bool updateMrFileIndex(
			mr_file_info m_tmp_mr_file_info,
			DateTime dt
			)
		{
			//修改文件索引的信息
			string strSql;
			strSql = "update mr_file_index set ";
			strSql+= "last_modify_date_time= to_date('"+dt.ToString()+"','YYYY-MM-DD HH24:MI:SS'),";
			strSql+= "FILE_FLAG= '"+m_tmp_mr_file_info.file_flag+"', ";
			strSql+= "FILE_EDIT_APPLY_PRIORITY= 0 ";
			strSql+= "where patient_id= '"+EmrSysPubVar.getCurPatientID()+"' and ";
			strSql+= "visit_id= "+ EmrSysPubVar.getCurPatientVisitID().ToString()+" and ";
			strSql+= "file_no= "+ m_tmp_mr_file_info.file_no.ToString();
			if (DALUse.ExecuteSql(strSql)>0){
				return true;}
			else {
				return false;}
		}

		/// <summary>
		/// Changes only the caption time and topic of an existing index row, leaving flags and
		/// modify time untouched. The caption time must stringify in the to_date pattern.
		/// </summary>
		public static bool updateMrFileIndexTopicAndTime(mr_file_info m_tmp_mr_file_info)
		{
			//修改文件索引的信息
			string strSql;
			strSql = "update mr_file_index set ";
			strSql+= "CAPTION_DATE_TIME= to_date('"+m_tmp_mr_file_info.caption_date_time.ToString()+"','YYYY-MM-DD HH24:MI:SS'),";
			strSql+= "TOPIC= '"+SqlQuote(m_tmp_mr_file_info.topic)+"' ";
			strSql+= "where patient_id= '"+EmrSysPubVar.getCurPatientID()+"' and ";
			strSql+= "visit_id= "+ EmrSysPubVar.getCurPatientVisitID().ToString()+" and ";
			strSql+= "file_no= "+ m_tmp_mr_file_info.file_no.ToString();
			if (DALUse.ExecuteSql(strSql)>0){
				return true;}
			else {
				return false;}
		}

		/// <summary>
		/// Removes the index row keyed by patient, visit and file number. It returns false when
		/// nothing matched, including when the row is already gone.
		/// </summary>
		public static bool deleteMrFileIndex(int nFileNo)
		{
			//将文件从文件索引中删除
			string strSql;
			strSql = "delete from mr_file_index ";
			strSql+= "where patient_id= '"+EmrSysPubVar.getCurPatientID()+"' and ";
			strSql+= "visit_id= "+ EmrSysPubVar.getCurPatientVisitID().ToString()+" and ";
			strSql+= "file_no= "+ nFileNo.ToString();
			if (DALUse.ExecuteSql(strSql)>0){
				return true;}
			else {
				return false;}
		}

		/// <summary>
		/// Returns every dictionary row whose SEXUAL_NAME differs from the given one, i.e. the
		/// given name is excluded, not selected.
		/// </summary>
		public static DataSet getSexualCharacterDict(string strSexualName)
		{
			string strSql="SELECT SEXUAL_NAME,SEXUAL_CHARACTER";
			strSql+=" FROM SEXUAL_CHARACTER_DICT ";
			strSql+=" WHERE ( SEXUAL_NAME <>'"+SqlQuote(strSexualName)+"') ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Lists visible items of a record class whose MR_CODE is exactly nMrCodeLen characters and
		/// begins with strMrCodePrefix. Items are limited to the shared department '*' or the
		/// standard department code. Example: prefix "B01" with length 5 matches B0101 but neither
		/// B01 nor B010101. This is how one tree level is fetched beneath a parent code.
		/// </summary>
		public static DataSet getEmrItemIndex(string strMrClass,int nMrCodeLen,string strMrCodePrefix)
		{
			string strSql="SELECT MR_CLASS,MR_CODE,MR_NAME,TEMPLET_FILE_NAME,ACCESS_PATH,MONITOR_CODE,MR_ATTR,";
			strSql+=" DEPT_CODE,CREATOR_ID,CREATE_DATE_TIME,LAST_MODIFY_DATE_TIME,CONTENT_CODE,PERMISSION  FROM MR_ITEM_INDEX ";
			strSql=strSql+" WHERE ( MR_CLASS ='"+SqlQuote(strMrClass)+"' ) AND  ";
			strSql+=" ( VISIBLED = 1 ) AND ";
			strSql=strSql+" ( length(MR_CODE ) ="+nMrCodeLen.ToString()+" ) AND ";
			strSql=strSql+" ( substr(MR_CODE,1,length('"+SqlQuote(strMrCodePrefix)+"')) ='"+SqlQuote(strMrCodePrefix)+"' ) AND  ";
			strSql+=" (( DEPT_CODE = '*' ) OR  ";
			strSql=strSql+" ( DEPT_CODE = '"+EmrSysPubVar.getStandardDeptCode()+"' ))";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Same length-and-prefix level filter as getEmrItemIndex, but on MR_ITEM_TREE. It has no
		/// VISIBLED test and matches getDeptCode rather than the standard department code.
		/// </summary>
		public static DataSet getEmrItem(string strMrClass,int nMrCodeLen,string strMrCodePrefix)
		{
			string strSql="SELECT MR_CLASS,MR_CODE,MR_NAME,";
			strSql+=" DEPT_CODE  FROM MR_ITEM_TREE ";
			strSql=strSql+" WHERE ( MR_CLASS ='"+SqlQuote(strMrClass)+"' ) AND  ";
			strSql=strSql+" ( length(MR_CODE ) ="+nMrCodeLen.ToString()+" ) AND ";
			strSql=strSql+" ( substr(MR_CODE,1,length('"+SqlQuote(strMrCodePrefix)+"')) ='"+SqlQuote(strMrCodePrefix)+"' ) AND  ";
			strSql+=" (( DEPT_CODE = '*' ) OR  ";
			strSql=strSql+" ( DEPT_CODE = '"+EmrSysPubVar.getDeptCode()+"' ))";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Returns the table name mapped to a button, or "" when GetSingle yields null because no
		/// row exists.
		/// </summary>
		public static string getButtonTableName(string strButtonName)
		{
			string strTable="";
			string strSql="SELECT tablename FROM emr_button_vs_table  ";
			strSql=strSql+" WHERE buttonname ='"+SqlQuote(strButtonName)+"' ";
			object objResult = DALUse.GetSingle(strSql); 
			if (objResult != null)
				strTable=objResult.ToString();
			return strTable;
		}

		/// <summary>
		/// Fetches the child nodes under nParentHandle for the repository whose ID equals
		/// strMrClass. Calling again with a returned HANDLE walks one level deeper.
		/// </summary>
		public static DataSet getEmrKnowledgeItem(string strMrClass,int nParentHandle)
		{
			string strSql="SELECT LABEL,HANDLE,INFO ";
			strSql+="   FROM EMR_DEPT_REPOSITORY ";
			strSql=strSql+" WHERE ID ='"+SqlQuote(strMrClass)+"' AND  ";
			strSql=strSql+" PARENTHANDLE =  "+nParentHandle.ToString();
			return DALUse.Query(strSql);
		}	

		/// <summary>
		/// Returns the diagnosis types of one class in SERIAL_NO order.
		/// </summary>
		public static DataSet getPatDiagnosisType(string strTypeClass)
		{
			string strSql="SELECT SERIAL_NO,PAT_DIAGNOSIS_TYPE_CODE,PAT_DIAGNOSIS_TYPE_NAME,PAT_DIAGNOSIS_TYPE_CLASS";
			strSql+=" FROM EMR_PAT_DIAGNOSIS_TYPE ";
			strSql+=" WHERE ( PAT_DIAGNOSIS_TYPE_CLASS ='"+SqlQuote(strTypeClass)+"') ";
			strSql+=" order by SERIAL_NO";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Returns the visit's diagnoses of one class, optionally narrowed to a single type name;
		/// an empty name means no name filter. The argument must not be null, since its Length is
		/// read. The Chinese column aliases are the keys updatePatDiagnosis and
		/// deletePatDiagnosisRow read from the rows this query returns.
		/// </summary>
		public static DataSet getPatDiagnosis(string strDiagClass,string strDiagnosisTypeName)
		{
            string strNames = strDiagnosisTypeName;
            if (strDiagnosisTypeName.Length > 0)
            {
                strNames = "'" + SqlQuote(strDiagnosisTypeName) + "'";
            }
			string strSql="SELECT  DIAGNOSIS_TYPE_NAME as 诊断类型,DIAGNOSIS_NO as 序号,DIAGNOSIS_SUB_NO as 子号,";
			strSql+=" DIAGNOSIS_DESC as 诊断名称 ,CONFIRMED_INDICATOR,DIAGNOSIS_DATE as 诊断日期,DIAGNOSIS_CODE as 诊断编码,DIAGNOSTICIAN_ID as 医师,";
			strSql+=" HOUSEMAN as 实习医师,MODIFIER_ID as 上级医师,LAST_MODIFY_DATE as 上级审签日期,";
			strSql+=" SUPER_ID as 主任医师, SUPER_SIGN_DATE as 主任审签日期,DIAGNOSIS_CLASS,FLAG, PATIENT_ID,VISIT_ID,DIAGNOSIS_TYPE ";
			strSql+=" FROM PAT_DIAGNOSIS ";
			strSql=strSql+" WHERE ( PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') ";
			strSql=strSql+"   AND  ( VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") ";
			strSql=strSql+"   AND  ( DIAGNOSIS_TYPE ='"+SqlQuote(strDiagClass)+"') ";
			if(strNames.Length>0)
			{
				strSql=strSql+"   AND  ( diagnosis_type_name in ("+strNames+")) ";
			}
			return DALUse.Query(strSql);
		}
		
		/// <summary>
		/// Inserts one PAT_DIAGNOSIS row from a row shaped like getPatDiagnosis's result. The
		/// column list and the value list are built in two passes that must stay in step.
		/// LAST_MODIFY_DATE and SUPER_SIGN_DATE each appear in both passes only when their date
		/// text is non-empty. Example: with only the director sign date set, the list reads
		/// MODIFIER_ID, SUPER_ID, SUPER_SIGN_DATE and the values follow the same order.
		/// </summary>
		public static bool updatePatDiagnosis(DataRow objDataRow)
		{
			string strSql=" INSERT INTO PAT_DIAGNOSIS (DIAGNOSIS_TYPE_NAME,DIAGNOSIS_NO,DIAGNOSIS_SUB_NO,DIAGNOSIS_DESC,";
            strSql += " DIAGNOSIS_DATE,DIAGNOSIS_CODE,DIAGNOSTICIAN_ID,HOUSEMAN,MODIFIER_ID,";
            string d = objDataRow["上级审签日期"].ToString();
            if (d.Length > 0)
            { 
                strSql += "LAST_MODIFY_DATE,";
            }
			strSql+=" SUPER_ID,";
            d = objDataRow["主任审签日期"].ToString();
            if (d.Length > 0)
            { 
                strSql += "SUPER_SIGN_DATE,";
            }
            strSql += "DIAGNOSIS_CLASS,FLAG, PATIENT_ID,VISIT_ID,DIAGNOSIS_TYPE,CONFIRMED_INDICATOR) values (";
			
			strSql=strSql+" '"+SqlQuote(objDataRow["诊断类型"].ToString())+"',";
			// The number, sub-number and VISIT_ID fields go through Convert.ToDecimal, so they
			// must hold numeric values; DBNull makes the conversion throw.
			strSql=strSql+" "+Convert.ToDecimal(objDataRow["序号"]).ToString()+",";
			strSql=strSql+" "+Convert.ToDecimal(objDataRow["子号"]).ToString()+",";
			strSql=strSql+" '"+objDataRow["诊断名称"].ToString().Replace("'","''")+"',";
			// Unlike the two sign dates, the diagnosis date column is always listed, so an empty
			// value must still supply a placeholder, here NULL.
			d=objDataRow["诊断日期"].ToString();
            if (d.Length > 0)
            {
                strSql = strSql + " to_date('" + SqlQuote(d) + "','YYYY-MM-DD HH24:MI:SS'),";
            }
            else
            {
                strSql += " NULL,";
            }
            strSql = strSql + " '" + SqlQuote(objDataRow["诊断编码"].ToString()) + "',";
            strSql = strSql + " '" + SqlQuote(objDataRow["医师"].ToString()) + "',";
            strSql = strSql + " '" + SqlQuote(objDataRow["实习医师"].ToString()) + "',";
            strSql = strSql + " '" + SqlQuote(objDataRow["上级医师"].ToString()) + "',";
			d=objDataRow["上级审签日期"].ToString();
            if (d.Length > 0)
            {
                strSql = strSql + " to_date('" + SqlQuote(d) + "','YYYY-MM-DD HH24:MI:SS'),";
            }
            strSql = strSql + " '" + SqlQuote(objDataRow["主任医师"].ToString()) + "',";
            d = objDataRow["主任审签日期"].ToString();
            if (d.Length > 0)
            {
                strSql = strSql + " to_date('" + SqlQuote(d) + "','YYYY-MM-DD HH24:MI:SS'),";
            }
            strSql = strSql + " '" + SqlQuote(objDataRow["DIAGNOSIS_CLASS"].ToString()) + "',";
            strSql = strSql + " '" + SqlQuote(objDataRow["FLAG"].ToString()) + "',";
            strSql = strSql + " '" + SqlQuote(objDataRow["PATIENT_ID"].ToString()) + "',";
            strSql = strSql + " " + Convert.ToDecimal(objDataRow["VISIT_ID"]).ToString() + ",";
            strSql = strSql + " '" + SqlQuote(objDataRow["DIAGNOSIS_TYPE"].ToString()) + "',";
            // An empty confirmed indicator is stored as NULL; any other text must parse as a
            // decimal.
            d = objDataRow["CONFIRMED_INDICATOR"].ToString();
            if (string.IsNullOrEmpty(d))
            {
                strSql += " NULL)";
            }
            else
            { 
                strSql = strSql + " " + Convert.ToDecimal(d).ToString() + ")";
            }
			return(DALUse.ExecuteSql(strSql)>0);
		}
		
		/// <summary>
		/// Deletes the visit's diagnoses of one class, narrowed to the given type names when any
		/// are supplied. Names are joined as a quoted list, e.g. ["a","b"] gives 'a','b'. A null or
		/// empty array leaves strNames empty, so every diagnosis of that class for the visit is
		/// deleted. False when no row was removed.
		/// </summary>
		public static bool deletePatDiagnosis(string strDiagClass,string[] strDiagnosisTypeName)
		{
            string strNames = "";
            if (strDiagnosisTypeName != null)
            {
                for (int n = 0; n < strDiagnosisTypeName.Length; n++)
                {
                    if (strNames.Length > 0)
                    {
                        strNames += ",";
                    }
                    strNames = strNames + "'" + SqlQuote(strDiagnosisTypeName[n]) + "'";
                }
            }
			string strSql="DELETE FROM PAT_DIAGNOSIS ";
			strSql=strSql+" WHERE ( PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') ";
			strSql=strSql+"   AND  ( VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") ";
			strSql=strSql+"   AND  ( DIAGNOSIS_TYPE ='"+SqlQuote(strDiagClass)+"') ";
            if (strNames.Length > 0)
            {
                strSql = strSql + "   AND  ( diagnosis_type_name in (" + strNames + ")) ";
            }
			return(DALUse.ExecuteSql(strSql)>0);
		}

		/// <summary>
		/// Deletes a single diagnosis by number and sub-number. strDiagClass is matched against
		/// DIAGNOSIS_TYPE_NAME, not DIAGNOSIS_TYPE, so callers must pass the type name from the
		/// row's type column.
		/// </summary>
		public static bool deletePatDiagnosisRow(DataRow objDataRow,string strDiagClass)
		{
			string strSql="DELETE FROM PAT_DIAGNOSIS ";
			strSql=strSql+" WHERE ( PATIENT_ID ='"+EmrSysPubVar.getCurPatientID()+"') ";
			strSql=strSql+"   AND  ( VISIT_ID ="+EmrSysPubVar.getCurPatientVisitID().ToString()+") ";
			strSql=strSql+"   AND  ( diagnosis_type_name ='"+SqlQuote(strDiagClass)+"') ";
			strSql=strSql+"  AND (DIAGNOSIS_NO="+Convert.ToDecimal(objDataRow["序号"]).ToString()+") ";
			strSql=strSql+" AND (DIAGNOSIS_SUB_NO="+Convert.ToDecimal(objDataRow["子号"]).ToString()+")";
			return(DALUse.ExecuteSql(strSql)>0);
		}

		public static DataSet getSymbol()
		{
			string strSql="SELECT SYMBOL";
			strSql+=" FROM SPEC_SYMBOL_DICT ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Lists keyword items with MR_ATTR '1' for the standard department or '*', sorted by name.
		/// PREFIX_CODE holds the first four characters of MR_CODE.
		/// </summary>
		public static DataSet getItemKeyword()
		{
			string strSql="SELECT MR_NAME as 名称,INPUT_CODE as 输入码,MR_CLASS as 类别,MR_CODE as 代码,substr(MR_CODE,1, 4 ) as PREFIX_CODE ";
			strSql+=" FROM MR_ITEM_INDEX ";
			strSql=strSql+" WHERE (DEPT_CODE='"+EmrSysPubVar.getStandardDeptCode()+"' or DEPT_CODE='*') ";
			strSql+=" AND (MR_ATTR='1') ";
			strSql+=" ORDER BY  MR_NAME ";
			return DALUse.Query(strSql);
		}

        /// <summary>
        /// Same keyword query as getItemKeyword, further limited to visible items of class 'BC'
        /// that have a template file.
        /// </summary>
        public static DataSet getItemTZK()
        {
            string strSql = "SELECT MR_NAME as 名称,INPUT_CODE as 输入码,MR_CLASS as 类别,MR_CODE as 代码,substr(MR_CODE,1, 4 ) as PREFIX_CODE ";
            strSql += " FROM MR_ITEM_INDEX ";
            strSql = strSql + " WHERE (DEPT_CODE='" + EmrSysPubVar.getStandardDeptCode() + "' or DEPT_CODE='*') ";
            strSql += " AND (VISIBLED=1)  AND (TEMPLET_FILE_NAME is not null)";
            strSql += " AND MR_CLASS = 'BC'";
            strSql += " AND (MR_ATTR='1') ";
            strSql += " ORDER BY  MR_NAME ";
            return DALUse.Query(strSql);
        }

        public static DataSet getSketchDict()
		{
			string strSql="SELECT SKETCH_NAME as 名称,TEMPLET_FILE_NAME as 文件名,ACCESS_PATH as 路径 ";
			strSql+=" FROM EMR_SKETCH_DICT ";
			strSql=strSql+" WHERE (DEPT_CODE='"+EmrSysPubVar.getStandardDeptCode()+"' or DEPT_CODE='*') ";
			strSql+=" ORDER BY  SKETCH_NAME ";
			
			return DALUse.Query(strSql);
		}

        /// <summary>
        /// Returns input-method entries whose MR_CODE starts with 'B', sorted by name.
        /// </summary>
        public static DataSet getInputDict()
        {
            string strSql = "SELECT MR_NAME as 名称,mr_attr as 录入方式 ";
            strSql += " FROM emr_pad_input_dict ";
            strSql +=" WHERE ( substr(MR_CODE,1,1) = 'B' ) ";
            strSql += " ORDER BY  MR_NAME ";
            return DALUse.Query(strSql);
        }

		/// <summary>
		/// Returns template register items of the single fixed ITEM_TYPE, with their format
		/// examples, sorted by name.
		/// </summary>
		public static DataSet getTempletRegisterItemDict()
		{
			string strSql="SELECT ITEM_NAME as 名称,ITEM_EXAMPLE as 格式示例 ";
			strSql+=" FROM EMR_TEMPLET_REGISTER_ITEM_DICT ";
			strSql+=" WHERE ITEM_TYPE = '宏' ";
			strSql+=" ORDER BY  ITEM_NAME ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Fetches replacement rules that apply to the target or to every target ('*'), and to the
		/// current patient's department or every department. The sort by target, source, target
		/// text and SORT gives a stable order in which rules are applied.
		/// </summary>
		public static DataSet getEmrReplaceDict(string strTarget)
		{
			string strSql="SELECT DEPT_CODE,FINDTEXT,LAYERNO,FINDTYPE,FROMBEGIN,TARGETTEXT,SORT,SOURCE,TARGET ";
			strSql+="   FROM EMR_REPLACE_DICT ";
			strSql=strSql+" WHERE (TARGET ='"+SqlQuote(strTarget)+"' OR  TARGET='*')  ";
			strSql=strSql+"  AND  (DEPT_CODE = '"+EmrSysPubVar.getCurPatientDeptCode()+"' OR DEPT_CODE='*') ";
			strSql+="  ORDER By  TARGET,SOURCE,TARGETTEXT,SORT ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// Returns the visit's request, parent and super doctor IDs for the current department. It
		/// returns a new empty table when the query yields no table.
		/// </summary>
		public static DataTable getPatientPriority()
		{
			DataTable dt=new DataTable();
			string strSql="SELECT REQUEST_DOCTOR_ID,PARENT_DOCTOR_ID,SUPER_DOCTOR_ID ";
			strSql+=" FROM MR_ON_LINE";
			strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
			strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
			strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
			DataSet ds=DALUse.Query(strSql);
			if(ds.Tables.Count>0)
			{
				dt=ds.Tables[0];
			}
			return dt;
		}
		
		/// <summary>
		/// Works out the user's priority as authority minus one and fills in empty sign-off slots
		/// as a side effect. Empty slots are PARENT_DOCTOR_ID and SUPER_DOCTOR_ID in MR_ON_LINE,
		/// plus the matching fields on mu_file_info. The file's creator gets 0 with no updates.
		/// Example: authority 3 on a file flagged "1" returns 2 and takes the default branch, which
		/// claims the super slot if empty.
		/// </summary>
		public static short getPatientPriorityByGroup(mr_file_info mu_file_info)
		{
			if(mu_file_info.creator_id==EmrSysPubVar.getDbUser())//该病历创建人是本人
				return 0;
			string strSql;
			int nUserAuthority=EmrSysPubFunction.getUserAuthority();
			short nPriority=Convert.ToInt16(nUserAuthority-1);
			// Flag "T" compares authority with the creator's authority; any other flag is parsed
			// as a number and compared directly, so non-"T" flags must be numeric or
			// Convert.ToInt16 throws.
			if(mu_file_info.file_flag=="T")//审签状态为临时文件
			{
				if(nUserAuthority>EmrSysPubFunction.getUserAuthority(mu_file_info.creator_id))//当前用户级而高于病历创建用户级
				{
					switch(nUserAuthority)
					{
						case 2://上级医师签名
						{
							if(String.IsNullOrEmpty(mu_file_info.parent_id))
							{
								strSql="update MR_ON_LINE set PARENT_DOCTOR_ID = '"+EmrSysPubVar.getDbUser()+"'";
								strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
								strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
								strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
								DALUse.ExecuteSql(strSql);
								mu_file_info.parent_id=EmrSysPubVar.getDbUser();
							}
							break;
						}
						default:
						{
							if(String.IsNullOrEmpty(mu_file_info.supper_id))
							{
								strSql="update MR_ON_LINE set SUPER_DOCTOR_ID = '"+EmrSysPubVar.getDbUser()+"'";
								strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
								strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
								strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
								DALUse.ExecuteSql(strSql);
								mu_file_info.supper_id=EmrSysPubVar.getDbUser();
							}
							break;
						}
					}
				}
			}
			else	if(nUserAuthority>Convert.ToInt16(mu_file_info.file_flag))
			{
				switch(nUserAuthority)
				{
					case 2://上级医师签名
					{
						if(String.IsNullOrEmpty(mu_file_info.parent_id))
						{
							strSql="update MR_ON_LINE set PARENT_DOCTOR_ID = '"+EmrSysPubVar.getDbUser()+"'";
							strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
							strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
							strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
							DALUse.ExecuteSql(strSql);
						}
						mu_file_info.parent_id=EmrSysPubVar.getDbUser();
						mu_file_info.parent_name=EmrSysPubVar.getOperator();
						break;
					}
					case 9://主任医师
					{
						// A director arriving when only a super doctor below director level is
						// recorded shifts that doctor down to parent. The director takes the super
						// slot, in MR_ON_LINE, in the file index row and in memory. If the
						// recorded super is already a director, nothing changes.
						if(String.IsNullOrEmpty(mu_file_info.parent_id) && !String.IsNullOrEmpty(mu_file_info.supper_id))
						{
							if(EmrSysPubFunction.getUserAuthority(mu_file_info.supper_id)>=9)//审签人为主任医师
								break;
							//上级医师替换为 主任医师
							strSql=" update MR_ON_LINE set SUPER_DOCTOR_ID='"+EmrSysPubVar.getDbUser()+"', ";
							strSql=strSql+" PARENT_DOCTOR_ID='"+mu_file_info.supper_id+"'";
							strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
							strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
							strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
							DALUse.ExecuteSql(strSql);
							strSql=" update mr_file_index set SUPPER_ID='"+EmrSysPubVar.getDbUser()+"', ";
							strSql=strSql+" SUPPER_NAME='"+EmrSysPubVar.getOperator()+"',";
							strSql=strSql+" PARENT_ID='"+mu_file_info.supper_id+"',";
							strSql=strSql+" PARENT_NAME='"+mu_file_info.supper_name+"'";
							strSql=strSql+" where patient_id='"+EmrSysPubVar.getCurPatientID()+"' and ";
							strSql=strSql+" visit_id="+EmrSysPubVar.getCurPatientVisitID()+" and ";
							strSql=strSql+" file_no="+mu_file_info.file_no.ToString();
							DALUse.ExecuteSql(strSql);
							mu_file_info.parent_id=mu_file_info.supper_id;
							mu_file_info.parent_name=mu_file_info.supper_name;
							mu_file_info.supper_id=EmrSysPubVar.getDbUser();
							mu_file_info.supper_name=EmrSysPubVar.getOperator();
						}
						else if(String.IsNullOrEmpty(mu_file_info.parent_id) && String.IsNullOrEmpty(mu_file_info.supper_id))
						{
							strSql=" update MR_ON_LINE set SUPER_DOCTOR_ID='"+EmrSysPubVar.getDbUser()+"'";
							strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
							strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
							strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
							DALUse.ExecuteSql(strSql);
							mu_file_info.supper_id=EmrSysPubVar.getDbUser();
							mu_file_info.supper_name=EmrSysPubVar.getOperator();
						}
						break;
					}
					default:
					{
						if(String.IsNullOrEmpty(mu_file_info.supper_id))
						{
							strSql="update MR_ON_LINE set SUPER_DOCTOR_ID = '"+EmrSysPubVar.getDbUser()+"'";
							strSql=strSql+" WHERE patient_id= '"+EmrSysPubVar.getCurPatientID()+"' ";
							strSql=strSql+" AND DEPT_CODE ='"+EmrSysPubVar.getDeptCode()+"'";
							strSql=strSql+" AND  visit_id="+EmrSysPubVar.getCurPatientVisitID().ToString();
							DALUse.ExecuteSql(strSql);
						}
						// The in-memory super is overwritten even when the table already held one,
						// so the returned object reflects this user while MR_ON_LINE may keep the
						// earlier ID.
						mu_file_info.supper_id=EmrSysPubVar.getDbUser();
						mu_file_info.supper_name=EmrSysPubVar.getOperator();
						break;
					}
				}
			}
			// The same value is returned whichever branch ran; only the side effects differ.
			return nPriority;
		}

        /// <summary>
        /// Returns the visit's diagnoses with the display aliases only. It lacks the class, flag,
        /// patient, visit and indicator columns that updatePatDiagnosis reads.
        /// </summary>
        public static DataSet getPatDiagnose()
        {
            string strSql = "SELECT  DIAGNOSIS_TYPE_NAME as 诊断类型,DIAGNOSIS_NO as 序号,DIAGNOSIS_SUB_NO as 子号,";
            strSql += " DIAGNOSIS_DESC as 诊断名称 ,DIAGNOSIS_DATE as 诊断日期,DIAGNOSIS_CODE as 诊断编码,DIAGNOSTICIAN_ID as 医师,";
            strSql += " HOUSEMAN as 实习医师,MODIFIER_ID as 上级医师,LAST_MODIFY_DATE as 上级审签日期,";
            strSql += " SUPER_ID as 主任医师, SUPER_SIGN_DATE as 主任审签日期";
            strSql += " FROM PAT_DIAGNOSIS ";
            strSql = strSql + " WHERE ( PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "') ";
            strSql = strSql + "   AND  ( VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + ") ";
            return DALUse.Query(strSql);
        }

        /// <summary>
        /// Returns the visit's vital-sign records with the most recent time point first.
        /// </summary>
        public static DataSet getVitalSignsRec()
        {
            string strSql = "SELECT  RECORDING_DATE as 日期,TIME_POINT as 时间点,VITAL_SIGNS as 名称,VITAL_SIGNS_VALUES_C as 值,UNITS as 单位";
            strSql += " FROM VITAL_SIGNS_REC ";
            strSql = strSql + " WHERE ( PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "') ";
            strSql = strSql + "   AND  ( VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + ") ";
            strSql += "   ORDER BY TIME_POINT DESC ";
            return DALUse.Query(strSql);
        }

        public static DataSet getStructureAnalyseDict()
        {
            string strSql = "select element, content from emr_structure_analyse_dict";
            return DALUse.Query(strSql);
        }

        /// <summary>
        /// Returns the repository class ID for a name. A missing row yields null from GetSingle,
        /// and Convert.ToString turns that into "", so both no row and a null ID give "".
        /// </summary>
        public static string IsRepositoryClass(string strButtonName)
        {
            string strRepositoryClass = "";
            string strSql = "SELECT ID FROM emr_dept_repository_class  ";
            strSql = strSql + " WHERE classname ='" + SqlQuote(strButtonName) + "' ";
            object objResult = DALUse.GetSingle(strSql);
            if (objResult != DBNull.Value)
                strRepositoryClass = Convert.ToString(objResult);
            return strRepositoryClass;
        }

        public static DataSet getEmrCheckXmlNodeContentDict(string strMrClass)
        {
            string strSql = "SELECT *";
            strSql += " FROM EMR_CHECK_XML_NODE_CONTENT ";
            strSql = strSql + " WHERE  MR_CLASS ='" + SqlQuote(strMrClass) + "' ";
            return DALUse.Query(strSql);
        }

        /// <summary>
        /// Looks up visible items of a class by exact name for '*' or the standard department. It
        /// returns an empty new table when no table comes back.
        /// </summary>
        public static DataTable getEmrItemIndexByName(string strMrClass, string strMrName)
        {
            DataTable dt = new DataTable();
            string strSql = "SELECT MR_CLASS,MR_CODE,MR_NAME,TEMPLET_FILE_NAME,ACCESS_PATH,MONITOR_CODE,MR_ATTR,";
            strSql += " DEPT_CODE,CREATOR_ID,CREATE_DATE_TIME,LAST_MODIFY_DATE_TIME,CONTENT_CODE,PERMISSION  FROM MR_ITEM_INDEX ";
            strSql = strSql + " WHERE ( MR_CLASS ='" + SqlQuote(strMrClass) + "' ) AND  ";
            strSql += " ( VISIBLED = 1 ) AND ";
            strSql = strSql + " ( MR_NAME ='" + SqlQuote(strMrName) + "' ) AND ";
            strSql += " (( DEPT_CODE = '*' ) OR  ";
            strSql = strSql + " ( DEPT_CODE = '" + EmrSysPubVar.getStandardDeptCode() + "' ))";
            DataSet ds = DALUse.Query(strSql);
            if (ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// Sets the status and file number on every consultation detail row of the visit for one
        /// department. The single statement is run through ExecuteSqlTran like the other
        /// consultation writes.
        /// </summary>
        public static bool UpdateConsultApplyStatus(string strDeptCode, int file_no, int intStatus)
        {
            string[] strSql = new string[1];
            strSql[0] = " UPDATE EMR_CONSULT_DETAIL ";
            strSql[0] += " SET CONSULT_STATUS = " + intStatus.ToString();
            strSql[0] += " ,FILE_NO = " + file_no.ToString();
            strSql[0] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
            strSql[0] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
            strSql[0] += " DEPT_CODE ='" + SqlQuote(strDeptCode) + "'";
            return DALUse.ExecuteSqlTran(strSql);
        }

        /// <summary>
        /// Moves pending (status 0) consultations to status 1 for this visit. The master update is
        /// not limited to file_no, so every pending master row of the visit changes. Only the
        /// detail rows of the given file change. Both statements go to ExecuteSqlTran together.
        /// </summary>
        public static bool UpdateConsultApplyStatus(int file_no)
        {
            string[] strSql = new string[2];
            strSql[0] = " UPDATE EMR_CONSULT_MASTER ";
            strSql[0] += " SET CONSULT_STATUS = 1";
            strSql[0] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
            strSql[0] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
            strSql[0] += " CONSULT_STATUS = 0";
            strSql[1] = " UPDATE EMR_CONSULT_DETAIL ";
            strSql[1] += " SET CONSULT_STATUS = 1";
            strSql[1] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
            strSql[1] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
            strSql[1] += " FILE_NO =" + file_no.ToString() + " AND ";
            strSql[1] += " CONSULT_STATUS = 0";
            return DALUse.ExecuteSqlTran(strSql);
        }

        /// <summary>
        /// Finds the consulted department for a file by joining the index and detail rows on file
        /// number and patient; the visit is filtered on the index side only. It returns the first
        /// dept_code or "" when none matches.
        /// </summary>
        public static string GetConsultDeptCode(int intFileNo)
        {
            string strSql = "select b.dept_code from mr_file_index a,emr_consult_detail b ";
            strSql = strSql + "where a.patient_id ='" + EmrSysPubVar.getCurPatientID() + "' and b.patient_id ='" + EmrSysPubVar.getCurPatientID() + "' and a.visit_id = " + EmrSysPubVar.getCurPatientVisitID().ToString() + " and a.file_no = b.file_no and a.file_no =" + intFileNo.ToString();
            DataTable dt = DALUse.Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
                return dt.Rows[0]["dept_code"].ToString();
            else
                return "";
        }

        /// <summary>
        /// Withdraws a pending consultation for one file. A master row is shared by every detail
        /// row with the same invite time, so the master is deleted only when no other pending
        /// detail row has that invite time. Example: two files invited together leave the master
        /// intact when one is withdrawn. A pending detail row for the file must exist, since
        /// Rows[0] is read directly.
        /// </summary>
        public static bool DeleteConsultApply(int intFileNo)
        {
            string strSql = "select CONSULT_INVITE_TIME from EMR_CONSULT_DETAIL ";
            strSql += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
            strSql += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
            strSql += " FILE_NO =" + intFileNo.ToString() + " AND ";
            strSql += " CONSULT_STATUS = 0";
            DateTime dt = Convert.ToDateTime(DALUse.Query(strSql).Tables[0].Rows[0][0]);
            strSql = " select count(*) FROM EMR_CONSULT_DETAIL ";
            strSql += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
            strSql += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
            // The invite time goes through DateTime.ToString and back via to_date, so matching
            // depends on the culture format and holds to whole seconds.
            strSql += " CONSULT_INVITE_TIME = to_date('" + dt.ToString() + "','YYYY-MM-DD HH24:MI:SS') and";
            strSql += " FILE_NO <>" + intFileNo.ToString() + " AND ";
            strSql += " CONSULT_STATUS = 0";
            if (Convert.ToInt32(DALUse.Query(strSql).Tables[0].Rows[0][0]) == 0)
            {
                string[] strSql2 = new string[2];
                strSql2[0] = " DELETE FROM EMR_CONSULT_DETAIL ";
                strSql2[0] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
                strSql2[0] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
                strSql2[0] += " FILE_NO =" + intFileNo.ToString() + " AND ";
                strSql2[0] += " CONSULT_STATUS = 0";
                strSql2[1] = "DELETE FROM EMR_CONSULT_MASTER ";
                strSql2[1] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
                strSql2[1] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
                strSql2[1] += " CONSULT_INVITE_TIME = to_date('" + dt.ToString() + "','YYYY-MM-DD HH24:MI:SS') and";
                strSql2[1] += " CONSULT_STATUS = 0";
                return DALUse.ExecuteSqlTran(strSql2);
            }
            else
            {
                string[] strSql2 = new string[1];
                strSql2[0] = " DELETE FROM EMR_CONSULT_DETAIL ";
                strSql2[0] += " WHERE PATIENT_ID ='" + EmrSysPubVar.getCurPatientID() + "' AND ";
                strSql2[0] += " VISIT_ID =" + EmrSysPubVar.getCurPatientVisitID().ToString() + " AND ";
                strSql2[0] += " FILE_NO =" + intFileNo.ToString() + " AND ";
                strSql2[0] += " CONSULT_STATUS = 0";
                return DALUse.ExecuteSqlTran(strSql2);
            }
        }
	}
}
