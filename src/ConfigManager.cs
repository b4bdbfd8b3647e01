/*
 * Holds one lazily created instance per config type T, and loads that type's config asset from
 * Resources by a path built from the type's full name, under the CustomConfigFile folder that
 * CreateAsset creates when it is missing.
 */
using UnityEngine;
using System.IO;

public class ConfigManager<T> where T : ScriptableObject 
{
	static ConfigManager<T> _instance;
	ConfigManager () {}
	public static ConfigManager<T> GetInstance
	{
		get 
		{
			
			if (_instance == null) 
			{
				_instance = new ConfigManager<T>();
			}
			
			return _instance;
		}
		
	}

	/// <summary>
	/// 如何不存在相应的对象，创建其对象
	/// </summary>
	public static void CreateAsset()
	{
		
		ScriptableObject asset = ScriptableObject.CreateInstance(typeof(T));
		if (asset == null) 
		{
			Debug.Log("该对象无效，无法将对象实例化");
			return;
		}
		string assetPath = "Assets/Resources/CustomConfigFile";
		if (!Directory.Exists (assetPath)) 
		{
			Directory.CreateDirectory(assetPath);
		}
		
		assetPath = string.Format("Assets/Resources/CustomConfigFile/{0}.asset",typeof(T));
		
		
		
	}
		/// <summary>
		/// /也获取资源文件使用这个函数
		/// </summary>
		/// <returns>The config.</returns>
	public GameConfig ReadConfig()
	{
		
		// Resources paths are relative to a Resources folder and carry no extension, so this looks
		// for Assets/Resources/CustomConfigFile/<full type name>.asset.
		return Resources.Load<GameConfig>(string.Format("CustomConfigFile/{0}",typeof(T)));
	}
}
