/*
 * Builds SQL text for the outpatient record editor and runs it through DALUse, returning DataSets
 * for lists, a bool for the checks and an int for the status update. Each method concatenates its
 * arguments into a literal statement. String values go through EscapeSql to double single quotes,
 * while numbers are appended as they are. getEmrCatalog reads the station name, and
 * getPrintCheckCommit reads the current patient and visit, from EmrSysPubVar, so those must be set
 * before these calls. The methods share no state and can be called in any order.
 */
namespace ELBEREX.OutpatientEMREdit
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.SqlClient;
	using ELBEREX.EmrSysCom;
	using ELBEREX.EmrSysDAL;


	/// <summary>
	/// 病历系统数据访问类
	/// </summary>
	internal class EMREditDAL
	{
		
		/// <summary>
		/// 获取病历树，根据PARENT_CODE
		/// </summary>
		/// <param name="strParentcode"></param>
		/// <returns></returns>
		public static DataSet getEmrCatalog(string strParentcode)
		{
			string strSql="";
			strSql="SELECT a.CATALOG_CODE,a.CATALOG_NAME,a.CATALOG_TYPE,b.PARENT_CODE,b.SHOW_ORDER,b.WRITABLE_FLAG,";
			strSql+=" a.IMAGEINDEX,a.SELECTEDIMAGEINDEX,a.ONE_FILE_FLAG,a.USER_TYPE,a.MODULE_TYPE,a.MODULE_NAME, a.ARGUMENTS";
			strSql+=" FROM EMR_CATALOG_DICT a,EMR_CATALOG_BY_MODULE b";
			// The parent code picks which children of the catalog tree are listed, joined to their
			// dictionary row on CATALOG_CODE.
			strSql+=" WHERE ( b.PARENT_CODE ='"+EscapeSql(strParentcode)+"' ) AND ";
			strSql+="  ( b.CATALOG_CODE =a.CATALOG_CODE ) AND ";
			// Rows are also bound to the current station name, so the same parent code can give
			// different children on different stations.
			strSql+="  ( b.application ='"+EscapeSql(EmrSysPubVar.getStationName())+"' )";
            // This further restricts the result to the entry coded 'AN', so only rows for that one
            // catalog code can come back.
            strSql+= " and b.CATALOG_CODE ='AN' ";
			// SHOW_ORDER sets the order in which the caller receives the nodes.
			strSql+="   order by b.SHOW_ORDER";			
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// 从实体库获得档案索引列表
		/// </summary>
		/// <param name="strPatientID"></param>
		/// <param name="nVisitID"></param>
		/// <param name="strMrClass"></param>
		/// <returns></returns>
		public static DataSet getMrFileIndex(string strPatientID,int nVisitID,string strMrClass) 
		{
			string strSql="";
						
			strSql="SELECT PATIENT_ID,VISIT_ID,FILE_NO,FILE_NAME,TOPIC,CREATOR_NAME,CREATOR_ID,";
			strSql+=" CREATE_DATE_TIME,LAST_MODIFY_DATE_TIME, MR_CLASS,PRINT_FLAG,MR_CODE,FILE_FLAG,";
			strSql+=" PARENT_NAME,PARENT_ID,PARENT_MODIFY_DATE_TIME,SUPPER_NAME,SUPPER_ID,SUPEER_MODIFY_DATE_TIME,";
			strSql+=" HOUSEMAN,ON_DUTY_FLAG,CAPTION_DATE_TIME FROM MR_FILE_INDEX";
			strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
			// VISIT_ID is appended as an unquoted number. Rows come back ordered by
			// CAPTION_DATE_TIME, earliest first.
			strSql+="  ( VISIT_ID = "+nVisitID+" ) AND ";
			strSql+=" (MR_CLASS ='"+EscapeSql(strMrClass)+"')";
			strSql +=" order by CAPTION_DATE_TIME";
			
			return DALUse.Query(strSql);
		}
		/// <summary>
		/// 从模板文件索引里获取所有模板记录
		/// </summary>
		/// <param name="strMrClass"></param>
		/// <param name="strMrCodePrefix"></param>
		/// <param name="nMrCodeLen"></param>
		/// <param name="strDeptCode"></param>
		/// <returns></returns>
		public static DataSet getTempletFileIndex(string strMrClass,string strMrCodePrefix,int nMrCodeLen, string strDeptCode)
		{
			string strSql="";

			strSql="SELECT TEMPLET_ID,TEMPLET_FILE_NAME,ACCESS_PATH,TOPIC,DEPT_CODE,CREATOR_ID,CREATE_DATE_TIME,";
			strSql+=" LAST_MODIFY_DATE_TIME,PERMISSION,MR_CLASS,MR_CODE,MR_NAME,MONITOR_CODE,MR_ATTR,";
			strSql+=" CONTENT_CODE,VISIBLED,NEW_PAGE_FLAG,NEED_CHANGE_TOPIC_FLAG,WRITE_TIMES";
			strSql+=" FROM MR_TEMPLET_INDEX";
			strSql+="  WHERE ( MR_CLASS ='"+EscapeSql(strMrClass)+"') AND  ";			
			// MR_CODE must have exactly nMrCodeLen characters and start with strMrCodePrefix. For
			// example, prefix AC0101 with length 8 keeps AC010101 but drops AC0101 and AC01010101.
			strSql+="  ( length(MR_CODE ) = "+nMrCodeLen+" ) AND ";
            strSql += "  ( substr(MR_CODE,1,length('" + EscapeSql(strMrCodePrefix) + "')) ='" + EscapeSql(strMrCodePrefix) + "' ) AND ";
			// Templates marked DEPT_CODE '*' are returned alongside the given department's own.
			// Only rows with VISIBLED=1 and file_flag=3 qualify.
			strSql+=" (( DEPT_CODE = '*' ) OR  ";
			strSql+=" ( DEPT_CODE ='"+EscapeSql(strDeptCode)+"' )) AND VISIBLED=1 and file_flag = 3 ";
			strSql+=" order by MR_CODE";


			return DALUse.Query(strSql);
		}
		/// <summary>
		/// 判断某个模板是否病人的某次就诊已经写过 
		/// </summary>
		/// <param name="strPatientID"></param>
		/// <param name="nVisitID"></param>
		/// <param name="strMrCode"></param>
		/// <returns></returns>
		public static bool isTempletFileHasUsed(string strPatientID,int nVisitID,string strMrCode)
		{
			string strSql="";

			strSql="SELECT count(*) as ntotaluse";
			strSql+=" FROM MR_FILE_INDEX";
			strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
			strSql+="  ( VISIT_ID = "+nVisitID+" ) AND ";
			strSql+=" (MR_CODE ='"+EscapeSql(strMrCode)+"')";

            object objValue = DALUse.GetSingle(strSql);

            // A null or empty result counts as not used. Otherwise any count above zero means this
            // patient visit already has a file with this MR_CODE.
            if (objValue == null)
            {
                return false;
            }
            else
            {
                if (objValue.ToString().Length == 0)
                {
                    return false;
                }
                else
                {
                    return Convert.ToInt32(objValue.ToString()) > 0;
                }
            }
		}

		/// <summary>
		/// 获得病历时间轴的记录列表
		/// </summary>
		/// <param name="strPatientID"></param>
		/// <param name="nVisitID"></param>
		/// <returns></returns>
		public static DataSet getEmrRecorderMaster(string strPatientID,int nVisitID)
		{
			string strSql="";

			strSql="SELECT RECORD_DATETIME,RECORD_TITLE,FILE_NAME,USER_NAME,DEPT_CODE,DEPT_NAME,USER_ID,COMPUTER_NAME";
			strSql+=" FROM EMR_RECORDER_MASTER";
			strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
			strSql+="  (Visit_ID = "+nVisitID+" )  ";
			strSql +=" order by RECORD_DATETIME ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// 获取病历是否已经提交(医师和护士)
		/// </summary>
		/// <param name="strPatientID"></param>
		/// <param name="nVisitID"></param>
		/// <returns></returns>
		public static DataSet getPartStatus(string strPatientID,int nVisitID)
		{
			string strSql="";
			strSql="SELECT mr_doctor_part_status,mr_nurse_part_status";
			strSql+=" FROM pat_visit ";
			strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
			strSql+="  (Visit_ID = "+nVisitID+" )  ";
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// 设置病历是否已经提交
		/// </summary>
		/// <param name="strPatientID"></param>
		/// <param name="nVisitID"></param>
		/// <param name="intType">分类：1--医师，其他--护士</param>
		/// <param name="intStatus"></param>
		/// <returns></returns>
		public static int setPartStatus(string strPatientID,int nVisitID,int intType,int intStatus)
		{
			string strSql="";
			// intType 1 updates the doctor column, and any other value, including 0 or a negative,
			// updates the nurse column. The status is written as a plain number.
			if(intType==1)
			{
				strSql=" update pat_visit ";
				strSql+="set mr_doctor_part_status = "+intStatus.ToString();
				strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
				strSql+="  (Visit_ID = "+nVisitID+" )  ";
			}
			else
			{
				strSql=" update pat_visit ";
				strSql+="set mr_nurse_part_status = "+intStatus.ToString();
				strSql+="  WHERE ( PATIENT_ID ='"+EscapeSql(strPatientID)+"') AND  ";
				strSql+="  (Visit_ID = "+nVisitID+" )  ";
			}

			// Returns whatever DALUse.ExecuteSql reports for the update.
			return DALUse.ExecuteSql(strSql);
		}

		/// <summary>
		/// 判断病历是否将要打印、获取公章需要QC检查
		/// </summary>
		/// <returns></returns>
		public static bool IsQC()
		{
			string strSql="select isqc from hospital_config";
			int nValue=0;
			// Any exception while reading or converting the setting counts as QC required.
			try 
			{
                nValue = Convert.ToInt32(DALUse.GetSingle(strSql));
			}
			catch
			{
				return true;
			}
			// A null result converts to 0 and so means no QC. A DBNull or non-numeric value throws
			// and is caught above. Any non-zero value means QC is required.
			if(nValue==0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 获取病势文件打印是否需要审核
		/// </summary>
		/// <param name="mu_file_info"></param>
		/// <returns></returns>
		public static bool getPrintCheckCommit(mr_file_info mu_file_info)
		{
			string strSql="";
			int nValue=0;

			// Only class AC files can need review. Every other class returns false without
			// querying.
			if(mu_file_info.mr_class!="AC")
			{
				return false;
			}

			// Counts AC files of the current patient and visit flagged 'T' whose caption time is
			// at or before this file's. The time is formatted as yyyy-MM-dd HH:mm:ss and parsed
			// back with the matching to_date mask, so a time such as 14:05:00 round-trips through
			// HH24.
			strSql="select count(*) from mr_file_index where caption_date_time<= to_date('"+mu_file_info.caption_date_time.ToString("yyyy-MM-dd HH:mm:ss")+"','YYYY-MM-DD HH24:MI:SS') and mr_class = 'AC' and file_flag ='T' and patient_id = '" + EscapeSql(EmrSysPubVar.getCurPatientID()) + "' and visit_id =" + EmrSysPubVar.getCurPatientVisitID();
			
      nValue = Convert.ToInt32(DALUse.GetSingle(strSql));
			// One flagged file at or before this caption time is enough to return true.
			if(nValue>0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 读取知识库条目
		/// </summary>
		/// <param name="nParentID"></param>
		/// <param name="nRepositoryType"></param>
		/// <returns></returns>
		public static DataSet getRepositoryItem(int nParentID,int nRepositoryType)
		{
			string strSql="";
			// nRepositoryType selects one of four tables, 0 to 3, that share the same tree
			// columns. The drug table adds ENG_NAME and DRUG_CODE.
			if(nRepositoryType==0)//疗效标准
			{				
				strSql="SELECT ITEM_ID,PARENT_ID,SERIAL_NO,ITEM_NAME,SON_NODE";
				strSql+=" FROM CURE_STANDARD_REPOSITORY";		
				// A parent ID of 0 or more lists that node's direct children, sorted numerically
				// so serial 10 follows 9 rather than 1. A negative ID lists every row whose
				// SON_NODE is 0, sorted by name.
				if(nParentID>=0)
				{
					strSql+="  WHERE PARENT_ID ="+nParentID;
					strSql+=" ORDER BY TO_NUMBER(SERIAL_NO)";
				}			
				else
				{
					strSql+="  WHERE SON_NODE =0";
					strSql+=" ORDER BY ITEM_NAME";
				}
			}
			else if(nRepositoryType==1)//疾病知识库
			{
				strSql="SELECT ITEM_ID,PARENT_ID,SERIAL_NO,ITEM_NAME,SON_NODE";
				strSql+=" FROM DIS_DIAG_REPOSITORY";	
				if(nParentID>=0)
				{
					strSql+="  WHERE PARENT_ID ="+nParentID;
					strSql+=" ORDER BY TO_NUMBER(SERIAL_NO)";
				}
				else
				{
					strSql+="  WHERE SON_NODE =0";
					strSql+=" ORDER BY ITEM_NAME";
				}
			}
			else if(nRepositoryType==2)//药品知识库
			{
				strSql="SELECT ITEM_ID,PARENT_ID,SERIAL_NO,ITEM_NAME,SON_NODE,ENG_NAME,DRUG_CODE";
				strSql+=" FROM DRUG_REPOSITORY";	
				if(nParentID>=0)
				{
					strSql+="  WHERE PARENT_ID ="+nParentID;
					strSql+=" ORDER BY TO_NUMBER(SERIAL_NO)";
				}
				else
				{
					strSql+="  WHERE SON_NODE =0";
					strSql+=" ORDER BY ITEM_NAME";
				}
			}
			else if(nRepositoryType==3)//诊断知识库
			{
				strSql="SELECT ITEM_ID,PARENT_ID,SERIAL_NO,ITEM_NAME,SON_NODE";
				strSql+=" FROM CRITERION_REPOSITORY";
				if(nParentID>=0)
				{
					strSql+="  WHERE PARENT_ID ="+nParentID;
					strSql+=" ORDER BY TO_NUMBER(SERIAL_NO)";
				}
				else
				{
					strSql+="  WHERE SON_NODE =0";
					strSql+=" ORDER BY ITEM_NAME";
				}
			}
			else
			{
				// Any other type returns null without touching the database, so callers must check
				// for null.
				return null;
			}
			return DALUse.Query(strSql);
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		/// <param name="strValue"></param>
		/// <returns></returns>
		private static string EscapeSql(string strValue)
		{
			// Doubles each single quote, so O'Brien becomes O''Brien inside the literal. Null is
			// passed back unchanged.
			return strValue==null ? null : strValue.Replace("'","''");
		}
	}
}
