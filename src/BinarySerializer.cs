using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Static helpers that write and read a whole object graph at a file path with BinaryFormatter.
/// </summary>
public static class BinarySerializer
{
    //write
    public static void Save(object data, string path)
    {
        // A null object is only logged, so any file already at the path is left untouched.
        if (data == null)
        {
            Debug.LogError("Attempting to Save a null object!?");

            return;
        }

        Debug.Log("DataSerializer: Saving " + path + "...");

        //create file (comprised of bytes)
        using Stream stream = File.Open(path, FileMode.Create);
        BinaryFormatter formatter = new BinaryFormatter();

        //write the object (converted to bytes) to the file
        formatter.Serialize(stream, data);
        stream.Close();
    }

    //read
    public static bool Load(out object data, string path)
    {
        Debug.Log("DataSerializer: Attempting to load " + path + "...");

        //no file to load
        if (!File.Exists(path))
        {
            data = null;
            return false;
        }

        //create file (comprised of bytes)
        Stream stream = File.Open(path, FileMode.Open);
        BinaryFormatter formatter = new BinaryFormatter();
        // Type lookup while reading goes through SaveDataBinder; Save sets no binder.
        formatter.Binder = new Briralio.SaveDataBinder();

        //return type cast of the object (converted from bytes back into object format) in the file
        try
        {
            // Any deserialize failure is logged and becomes a null result, so callers only ever
            // see false.
            data = formatter.Deserialize(stream);
        }
        catch (Exception e)
        {
            Debug.LogError("Exception while loading " + path + ": " + e.Message + " : " + e.InnerException);
            data = null;
        }

        stream.Close();

        return (data != null);
    }

    //attempt to load the generic type
    public static bool Load<T>(out T data, string path)
        where T : class
    {
        if (Load(out object tmp, path))
        {
            // A stored object of another type gives false through the as cast instead of throwing.
            data = tmp as T;

            return (data != null);
        }

        data = null;

        return false;
    }
}
