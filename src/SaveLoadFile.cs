/*
 * Saves and loads two kinds of save data, KG1.SaveData and KG2.SaveData, as binary-formatted files
 * in Unity's persistent data folder, one file per slot number x. Loading goes through a binder
 * that resolves only types from this assembly, primitives, strings and a few value types, System
 * generic collections of those, and arrays of them. Any other type makes deserialization throw. A
 * missing file yields fresh data for that slot rather than null, and erasing a slot writes fresh
 * data over its file.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using KG1;
using KG2;
public static class SaveLoadFile
{
    private const string FILENAMEKG = "/SteamCloud_KG1";
    private const string FILENAMEKG2 = "/SteamCloud_KG2";
    public static void SaveKG1(KG1.SaveData data, int x)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create replaces any existing file for this slot.
        FileStream file = new FileStream(GenerateFilePathKG1(x), FileMode.Create);
        Debug.Log("writing to " + GenerateFilePathKG1(x));
        bf.Serialize(file, data);
        file.Close();
    }
    public static void SaveKG2(KG2.SaveData data, int x)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = new FileStream(GenerateFilePathKG2(x), FileMode.Create);
        bf.Serialize(file, data);
        file.Close();
    }
    public static KG1.SaveData LoadKG1(int x)
    {
        if (File.Exists(GenerateFilePathKG1(x)))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = new FileStream(GenerateFilePathKG1(x), FileMode.Open);
            KG1.SaveData data = bf.Deserialize(file) as KG1.SaveData;
            file.Close();
            return data;
        }
        else
        {
            Debug.Log("File not found.");
            // New data for slot x is returned without writing anything to disk; a file appears
            // only on a later save.
            return new KG1.SaveData(x);
        }
    }
    public static KG2.SaveData LoadKG2(int x)
    {
        if (File.Exists(GenerateFilePathKG2(x)))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = new FileStream(GenerateFilePathKG2(x), FileMode.Open);
            KG2.SaveData data = bf.Deserialize(file) as KG2.SaveData;
            file.Close();
            return data;
        }
        else
        {
            Debug.Log("File not found.");
            return new KG2.SaveData(x);
        }
    }

    public static void EraseKG1Data(int x)
    {
        SaveKG1(new KG1.SaveData(x), x);
    }
    public static void EraseKG2Data(int x)
    {
        SaveKG2(new KG2.SaveData(x), x);
    }

    public static string GenerateFilePathKG1(int x)
    {
        // For slot 3 this gives the persistent data path followed by /SteamCloud_KG1_3.sav.
        return Application.persistentDataPath + FILENAMEKG + "_" + x.ToString() + ".sav";
    }
    public static string GenerateFilePathKG2(int x)
    {
        return Application.persistentDataPath + FILENAMEKG2 + "_" + x.ToString() + ".sav";
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // The name is resolved exactly as written in the stream; a name that cannot be
            // resolved gives null and is rejected along with disallowed types.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Unexpected type in save file: " + typeName);
            return type;
        }

        private static bool IsAllowed(System.Type type)
        {
            // An array is judged by its element type, so nested arrays recurse down to the
            // innermost element.
            if (type.IsArray) return IsAllowed(type.GetElementType());
            // This runs before the assembly check, so delegate types declared in this assembly are
            // still rejected.
            if (typeof(System.Delegate).IsAssignableFrom(type)) return false;
            if (type.Assembly == typeof(SaveLoadFile).Assembly) return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime)) return true;
            // Only generic types from the core library's System.Collections.Generic pass, and only
            // if every type argument passes too, such as a List of int.
            if (type.IsGenericType && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
            {
                foreach (System.Type arg in type.GetGenericArguments())
                    if (!IsAllowed(arg)) return false;
                return true;
            }
            return false;
        }
    }
}
