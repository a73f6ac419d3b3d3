/*
 * Declares an interface with a fixed interop GUID, exposing two test operations and a diagnose
 * call.
 */
using System.Runtime.InteropServices;

namespace ELBEREX.OutpatientEMREdit
{
    /// <summary>
    /// GuidAttribute fixes the identifier COM clients use for this interface.
    /// </summary>
    [GuidAttribute("EA3735ED-F729-48dc-90FA-29B1DDA24B72")]
    public interface Test
    {
        //测试
        int MyAdd(int a, int b);
        //测试
        string MyStrCat(string s1, string s2);
        void MyDiagnose(string strParm);
        
    }  
}
