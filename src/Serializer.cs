/*
 * Static helpers that write an object to a file with BinaryFormatter and read it back. Both log
 * exception messages to the Unity console instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Serializer
{
    public Serializer()
    {
    }

    /// <summary>
    /// Returns null when the file is missing, when reading fails, or when the stored object is not
    /// a T, so callers must check for null.
    /// </summary>
    public static T Load<T>(string filename) where T : class
    {
        if (File.Exists(filename))
        {
            try
            {
                using (Stream stream = File.OpenRead(filename)) //读取文件流
                {
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    return (bFormatter.Deserialize(stream) as T);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return null;
            }
        }
        return null;
    }

    public static void Save<T>(string filename, T data) where T : class
    {
        try
        {
            using (Stream stream = File.Create(filename))
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, data);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
}
