/*
 * Persists one object as JSON in a file under the app's persistent data folder. Init stores the
 * folder and file names in static fields, which FolderName and FileName read, so it has to run
 * before Save or Load. Load writes the given default when the folder or file is missing, then
 * always reads the file back, so the first run returns a round-tripped copy of the default.
 */
using System.IO;
using UnityEngine;

public class Data
{
    static string mFolderName;


    static string mFileName;

    /// <summary>
    /// 存储数据的完整路径
    /// </summary>
    public static string FileName
    {
          get
        {
            return Path.Combine(FolderName,mFileName);
        }
    }

    /// <summary>
    /// 存储数据完整路径名称
    /// </summary>
    public static string FolderName
    {
        get
        {
            return Path.Combine(Application.persistentDataPath,mFolderName);
        }
    }
	
	public static T Init<T>(string pFolderName,string pFileName,T t)
	{
        mFolderName = pFolderName;
        mFileName = pFileName;
        Debug.Log(FileName);
        return Load(t);
	}


	
	/// <summary>
	/// 保存数据
	/// </summary>
	/// <typeparam name="T">想要存储的类型</typeparam>
	/// <param name="t">想要存储的对象</param>
	public static void Save<T>(T t)
	{

        // The StreamWriter constructor overwrites any existing file rather than appending to it.
        string json = LitJson.JsonMapper.ToJson(t);
        StreamWriter sw = new StreamWriter(FileName);
        sw.Write(json);
        sw.Close();
        sw.Dispose();
    }
    
	
	/// <summary>
	/// 加载数据
	/// </summary>
	/// <typeparam name="T">想要加载的类型</typeparam>
	/// <param name="t">想要加载的对象</param>
	/// <returns>返回加载的数据</returns>
	public static T Load<T>(T t)
	{
        if (!Directory.Exists(FolderName) || !File.Exists(FileName))
        {
            Directory.CreateDirectory(FolderName);
            // An empty file is created and closed first, then reopened for writing the default
            // JSON.
            FileStream fs1 = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            Debug.Log("create Json file, Path:  " + FileName);
            fs1.Close();
            fs1.Dispose();
            StreamWriter sw1 = new StreamWriter(FileName);
            string json1 = LitJson.JsonMapper.ToJson(t);
            sw1.Write(json1);
            sw1.Close();
            sw1.Dispose();
        }

        StreamReader sr = new StreamReader(FileName);
        string jsonStr = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();
        // The object passed in only serves as the default for a missing file; whatever the file
        // holds replaces it.
        t = LitJson.JsonMapper.ToObject<T>(jsonStr);
		return t;
	}
}
