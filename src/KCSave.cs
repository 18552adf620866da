using UnityEngine;
using System.IO;

public class KCSave
{
	/// <summary>
	/// Makes the folder name under the persistent data path and returns its full path.
	/// </summary>
	public static string createdirectories (string name)
	{
		string fullPath = Path.Combine (Application.persistentDataPath, name);
		Directory.CreateDirectory (fullPath);
		return fullPath;
	}
}
