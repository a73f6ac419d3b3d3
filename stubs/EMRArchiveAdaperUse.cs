// Stand-in for the hospital's archive server (ELBEREX.EmrSysAdaper.EMRArchiveAdaperUse), which can't be
// had here: a folder named by the environment variable EMR_ARCHIVE holds the files, one sub-folder an
// access path.
namespace ELBEREX.EmrSysAdaper
{
	using System;
	using System.IO;
	using ELBEREX.EmrSysCom;

	public class EMRArchiveAdaperUse
	{
		/// <summary>
		/// {2, file name, access path}: copies the file to EmrSysPubVar.getTempFileFullName(); false when there is none
		/// </summary>
		public static bool retrieveEmrFile(object[] objArrParams)
		{
			string strFile = Path.Combine(Environment.GetEnvironmentVariable("EMR_ARCHIVE") ?? "", Convert.ToString(objArrParams[2]), Convert.ToString(objArrParams[1]));
			if (!File.Exists(strFile))
			{
				return false;
			}
			File.Copy(strFile, EmrSysPubVar.getTempFileFullName(), true);
			return true;
		}
	}
}
