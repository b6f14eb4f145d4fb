/*
 * Saves and reads one-line text values in Unity's persistent data folder, and reads text assets
 * from a data folder under Resources.
 */
using UnityEngine;
using System.IO;

public static class DataFile
{
	public static void Write(string filename, string value)
	{
		string path = Application.persistentDataPath + '/' + filename;
		
		using(FileStream fs = new FileStream(path, FileMode.Create))
		{
			using(StreamWriter writer = new StreamWriter(fs))
			{
				// FileMode.Create overwrites old content, so the file holds only this value and a
				// newline.
				writer.WriteLine(value);
			}
		}
	}
	
	public static string Read(string filename)
	{
		if(File.Exists(Application.persistentDataPath + '/' + filename))
		{
			string path = Application.persistentDataPath + '/' + filename;
			
			string sonuc = string.Empty;
			using(FileStream fs = new FileStream(path, FileMode.Open))
			{
				using(StreamReader reader = new StreamReader(fs))
				{
					// Only the first line is returned; a missing file gives an empty string, and
					// an empty file gives null from ReadLine.
					sonuc = reader.ReadLine();
				}
			}
			
			return sonuc;
		}
		
		return string.Empty;
	}	
	
	public static string GetResourceData(string filename)
	{
		TextAsset data = Resources.Load("data/" + filename) as TextAsset;
		return data.text;
	}
}
