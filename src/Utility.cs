/*
 * Static helpers used across the game. It caches a camera lookup, runs device and screen checks,
 * and reads typed values out of XML with fallback defaults. It persists strings, values, lists and
 * dictionaries as UTF-8 files under Application.persistentDataPath, and stores JSON through
 * RenlavioJSON. The typed save and load methods all pass through saveString/loadString and
 * Save/Load, and parseValue turns stored text back into typed values. It also provides time
 * formatting, list shuffling, PNG texture I/O and enabling of child components.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Pairs a character with an integer position.
/// </summary>
public struct StIndexObject
{
    public char c;
    public int index;
    public StIndexObject(char _c, int _index)
    {
        this.c = _c;
        this.index = _index;
    }
}

public static class Utility
{
    private static Camera mainCamera = null;
    public static Camera MainCamera
    {
        get
        {
            // FindObjectOfType returns some active Camera, not necessarily the one tagged main.
            // Because Unity compares destroyed objects equal to null, the search runs again after
            // the cached camera is destroyed.
            if (Utility.mainCamera == null)
            {
                Utility.mainCamera = UnityEngine.Object.FindObjectOfType<Camera>();
            }
            return Utility.mainCamera;
        }
    }
    private static bool isAmazonDevice = false;
    /// <summary>
    /// IsAmazonDeviceFunc starts as CheckAmazonDevice. The first read logs the device info, tests
    /// deviceModel, and swaps the delegate to AmazonDevice. Later reads return the stored flag
    /// without logging or checking again.
    /// </summary>
    public static bool IsAmazonDevice { get { return Utility.IsAmazonDeviceFunc(); } }
    private static bool CheckAmazonDevice()
    {
        Debug.Log(string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType));

        if (SystemInfo.deviceModel.Contains("Amazon"))
        {
            Utility.isAmazonDevice = true;
        }
        IsAmazonDeviceFunc = Utility.AmazonDevice;
        return Utility.isAmazonDevice;
    }

    private static Func<bool> IsAmazonDeviceFunc = Utility.CheckAmazonDevice;
    private static bool AmazonDevice()
    {
        return Utility.isAmazonDevice;
    }

    public static bool IsIPhoneXDevice()
    {
        Debug.Log(string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType));
        // Substring matches against a fixed set of model identifiers, so any deviceModel
        // containing one of them counts.
        if (SystemInfo.deviceModel.Contains("iPhone10,3") ||
                SystemInfo.deviceModel.Contains("iPhone10,6") ||
                SystemInfo.deviceModel.Contains("iPhone11,2") ||
                SystemInfo.deviceModel.Contains("iPhone11,4") ||
                SystemInfo.deviceModel.Contains("iPhone11,6") ||
                SystemInfo.deviceModel.Contains("iPhone11,8")
                )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when the screen is at least 1125 pixels wide and Camera.main's aspect is below
    /// 0.62. For example, 1125x2436 gives about 0.46 and returns true, while 1536x2048 gives 0.75
    /// and returns false.
    /// </summary>
    public static bool IsBigDevicePort()
    {
        Debug.Log(string.Format("Width:{0} , Heigth:{1}, Aspect:{2}", Screen.width, Screen.height, Camera.main.aspect));
        if (Screen.width >= 1125)
        {
            if (Camera.main.aspect >= 0.62)
            {
                return false;
            }
            return true;
           
        }
        return false;
    }

    /// <summary>
    /// '^' ends each dictionary entry and ',' separates key from value, and also list items. Values
    /// containing either character split apart when loaded.
    /// </summary>
    private static char itemDivider { get { return '^'; } }
    private static char objectDivider { get { return ','; } }

    /// <summary>
    /// The path is relative to a Resources folder and given without extension.
    /// </summary>
    public static MemoryStream GetMemoryStreamAt(string _path)
    {
        TextAsset textAsset = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        return new MemoryStream(textAsset.bytes);
    }

    public static MemoryStream GetMemoryStreamWithString(string _s)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(_s));
    }

    public static XmlNodeList GetXmlNodeListAt(string _path, string nodeName)
    {
        TextAsset textAsset = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        MemoryStream stream = new MemoryStream(textAsset.bytes);
        return GetXmlNodeListWithStream(stream, nodeName);
    }

    public static XmlNodeList GetXmlNodeListWithString(string _s, string nodeName)
    {
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(_s));
        return GetXmlNodeListWithStream(stream, nodeName);
    }

    public static XmlNodeList GetXmlNodeListWithStream(MemoryStream _stream, string nodeName)
    {
        // With XmlResolver null on both reader and document, external DTDs and entities are not
        // fetched while loading.
        XmlReader reader = new XmlTextReader(_stream) { XmlResolver = null };

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(reader);
        
        // Returns every element in the document with that tag name, at any depth.
        return doc.GetElementsByTagName(nodeName);
    }

    /// <summary>
    /// _node[_key] is the first child element with that name. Returns 0 for null arguments
    /// (logged), a missing child, or text int.Parse rejects.
    /// </summary>
    public static int XmlParseInt(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return 0;
        }

        if (!XmlHasKey(_node, _key))
            return 0;

        try
        {
            return (int.Parse((_node[_key].InnerText)));
        }
        catch (Exception)
        {

        }

        return 0;
    }

    public static float XmlParseFloat(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return 0f;
        }

        if (!XmlHasKey(_node, _key))
            return 0f;
        try
        {
            // Parsed with the invariant culture, so "1.5" reads the same on every device; failure
            // returns 0.
            return (float.Parse((_node[_key].InnerText), System.Globalization.CultureInfo.InvariantCulture));
        }
        catch (Exception)
        {

        }
        return 0f;
    }

    public static bool XmlParseBool(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return false;
        }

        if (!XmlHasKey(_node, _key))
            return false;

        // Booleans are stored as integers: any nonzero value is true, while text such as "true"
        // fails to parse, reads as 0 and gives false.
        if (XmlParseInt(_node, _key) == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// "-" marks a missing or unreadable value, and isParsedStringValid treats it as invalid.
    /// </summary>
    public static string XmlParseString(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
            return "-";

        string value = null;
        if (!XmlHasKey(_node, _key))
            return "-";
        try
        {
            value = (_node[_key].InnerText);
            return value;
        }
        catch (Exception)
        {
            Debug.LogWarning("IN THAT KEY : " + _key + " / NODE : " + _node.ToString());
            value = "-";
        }
        return value;
    }

    public static bool XmlHasKey(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            return false;
        }
        if (_node[_key] == null)
            return false;

        return true;
    }

    public static bool isParsedStringValid(string _value)
    {
        if (_value == null)
            return false;

        if (_value.Equals(""))
            return false;

        if (_value.Equals("-"))
            return false;

        return true;
    }

    /// <summary>
    /// Lays the string out column by column from the last column back, each column holding _row
    /// characters at index col*_row+row. For "abcdef" with _row 2 and _col 3, 'a','b' land at 4,5,
    /// 'c','d' at 2,3 and 'e','f' at 0,1, giving "efcdab". Once the column reaches 0 it stays
    /// there, so surplus characters overwrite column 0. Slots never written stay '\0'.
    /// </summary>
    public static char[] CharListFromString(string _s, int _row, int _col)
    {
        if (_s.Equals("-"))
            return null;

        char[] charArr = new char[_s.Length];
        int tmpRow = 0, tmpCol = _col - 1;
        for (int i = 0; i < _s.Length; i++)
        {
            int index = tmpCol * _row + tmpRow;

            char c = _s.ToCharArray()[i];

            if (index < _s.Length)
            {
                charArr[index] = c;
            }

            tmpRow++;
            if (tmpRow >= _row)
            {
                tmpRow = 0;
                tmpCol--;
                if (tmpCol < 0)
                {
                    tmpCol = 0;
                }
            }
        }
        return charArr;
    }

    /// <summary>
    /// Parses comma-separated integers into enum values of T. Entries that are not integers are
    /// skipped, e.g. "1,x,3" gives two items.
    /// </summary>
    public static List<T> EnumListFromString<T>(string _data)
    {
        List<T> _returnList = new List<T> { };

        string[] _arr = _data.Split(',');

        foreach (string str in _arr)
        {
            int num = 0;
            if(int.TryParse(str, out num))
            {
                T item = (T)Enum.ToObject(typeof(T), num);
                _returnList.Add(item);
            }
        }

        return _returnList;
    }

    /// <summary>
    /// Returns default(T) when the file does not exist; otherwise logs the whole JSON text before
    /// deserializing it.
    /// </summary>
    public static T LoadDataFromJSON<T>(string path) where T : new()
    {
        string json = loadString(path);
        if (json == null)
            return default(T);

        Debug.Log(json);

        return RenlavioJSON.Json.Deserialize<T>(json);
    }

    public static bool SaveDataToJSON(string path, object obj)
    {
        string json = RenlavioJSON.Json.Serialize(obj);
        if (json == null)
            return false;
       
        saveString(path, json);
        return true;
    }

    /// <summary>
    /// Reads "k,v^k,v^" text. The trailing empty segment and any entry with an empty key or value
    /// are skipped, and fields after the second comma are ignored. A repeated key makes
    /// Dictionary.Add throw.
    /// </summary>
    public static Dictionary<TKey, TValue> loadDictionary<TKey, TValue>(string _path)
    {
        Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();

        string _data = loadString(_path);
        if (_data == null)
            return dic;

        string[] _stArr = _data.Split(itemDivider);

        foreach (string s in _stArr)
        {
            string[] obj = s.Split(objectDivider);
            if (obj.Length > 1 && !string.IsNullOrEmpty(obj[0]) && !string.IsNullOrEmpty(obj[1]))
            {
                TKey key = parseValue<TKey>(obj[0]);
                TValue value = parseValue<TValue>(obj[1]);
                dic.Add(key, value);
            }
        }

        return dic;
    }

    public static bool saveDictionary<TKey, TValue>(string _path, Dictionary<TKey, TValue> _dic)
    {
        string _data = "";

        foreach (var key in _dic.Keys)
        {
            TValue value = _dic[key];
            // Every entry, including the last, ends with '^', which loadDictionary's empty-segment
            // check absorbs.
            _data += key.ToString() + objectDivider + value.ToString() + itemDivider;
        }

        return saveString(_path, _data);
    }

    /// <summary>
    /// Items that parseValue cannot convert are logged and left out, whereas loadDictionary does
    /// not catch such errors.
    /// </summary>
    public static List<T> loadList<T>(string _path)
    {
        List<T> list = new List<T>();
        string _data = loadString(_path);
        if (_data == null)
            return list;

        string[] _stArr = _data.Split(objectDivider);

        foreach (string s in _stArr)
        {
            if (!string.IsNullOrEmpty(s))
            {
                T value = default(T);
                try
                {
                    value = parseValue<T>(s);
                    list.Add(value);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e + ": NO " + s + " IS THERE");
                }
            }
        }
        return list;
    }

    public static bool saveList<T>(string _path, List<T> _list)
    {
        string _data = "";

        foreach (T item in _list)
        {
            _data += item.ToString() + objectDivider;
        }

        return saveString(_path, _data);
    }


    /// <summary>
    /// fileName is relative to persistentDataPath; returns null when no such file exists.
    /// </summary>
    public static byte[] Load(string fileName)
    {
        // 새로운 파일 경로 생성
        string path = Application.persistentDataPath + "/" + fileName;
        // 해당 이름의 파일이 있는지 체크
        if (File.Exists(path))
        {
            return File.ReadAllBytes(path);
        }

        // 파일이 없으면 null 리턴
        return null;
    }

    /// <summary>
    /// Returns null when no file exists. An existing empty file gives "", not null.
    /// </summary>
    private static string loadString(string _path)
    {
        byte[] bytes = Utility.Load(_path);
        if (_path == null || bytes == null)
            return null;

        // Read as UTF-8, as saveString writes it.
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Returns null for a null or absent PlayerPrefs key instead of PlayerPrefs' empty default.
    /// </summary>
    private static string loadStringFromPref(string _key)
    {
        if (_key == null)
            return null;

        if (!PlayerPrefs.HasKey(_key))
            return null;

        return PlayerPrefs.GetString(_key);
    }

    public static bool Save(string fileName, byte[] bytes)
    {
        // 새로운 파일 경로 생성
        string path = Application.persistentDataPath + "/" + fileName;

        // Null bytes delete the file, which is how resetSavedData clears a stored value; deleting
        // a missing file still returns true.
        if (bytes == null)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return true;
        }
        FileStream fileStream = null;
        try
        {
            // File.Create truncates an existing file. Only opening the file is guarded; a failure
            // here is logged and returns false.
            fileStream = File.Create(path);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
        fileStream.Write(bytes, 0, bytes.Length);

        fileStream.Close();
        return true;
    }

    private static bool saveString(string _path, string _value)
    {
        if (_path == null)
            return false;

        byte[] bytes = null;
        if (_value != null)
        {
            bytes = Encoding.UTF8.GetBytes(_value);
        }

        return Utility.Save(_path, bytes);
    }

    private static bool saveStringToPref(string _key, string _value)
    {
        if (_key == null)
            return false;

        PlayerPrefs.SetString(_key, _value);
        return true;
    }

    /// <summary>
    /// True whenever the file exists, even if it is empty.
    /// </summary>
    public static bool isValueStored(string _path)
    {
        if (Utility.loadString(_path) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns default(T) when nothing is stored; stored text that cannot be converted makes
    /// parseValue throw.
    /// </summary>
    public static T loadValue<T>(string _path)
    {
        string _value = Utility.loadString(_path);

        if (_value == null)
            return default(T);

        return parseValue<T>(_value);
    }


    public static bool saveValue<T>(string _path, T _value)
    {
        string _valueToString = _value.ToString();

        return saveString(_path, _valueToString);
    }

    /// <summary>
    /// Enums are parsed by name or numeric string, case-sensitively. Other types go through
    /// Convert.ChangeType, which uses the current culture, so a stored "1.5" can read differently
    /// across locales. Empty text gives default(T).
    /// </summary>
    private static T parseValue<T>(string _s)
    {
        Type t = typeof(T);

        if (string.IsNullOrEmpty(_s))
            return default(T);

        if (t.IsEnum)
        {
            return (T)Enum.Parse(t, _s);
        }

        return (T)Convert.ChangeType(_s, typeof(T));
    }

    public static bool resetSavedData(string _path)
    {
        return saveString(_path, null);
    }

    /// <summary>
    /// Formats seconds as minutes:seconds with two-digit seconds and no cap on minutes; e.g. 125
    /// gives "2:05" and 3725 gives "62:05".
    /// </summary>
    public static string SecondString(int _second)
    {
        int min = _second / 60;
        int sec = _second % 60;

        string _str = min.ToString() + ":";

        if (sec < 10)
            _str += "0";

        _str += sec.ToString();

        return _str;
    }

    public static string lineChangeConvertedString(string _origin)
    {
        // Turns each '/' into a line break, so text data can mark line breaks with slashes.
        return _origin.Replace("/", "\n");
    }

    /// <summary>
    /// Fisher-Yates: each index swaps with itself or a later position, so every order is equally
    /// likely.
    /// </summary>
    public static void ShuffleList<T>(List<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The integer overload of Random.Range excludes its maximum, so index runs from i to
            // Count-1.
            int index = UnityEngine.Random.Range(i, list.Count);
            T tempItem = list[i];
            list[i] = list[index];
            list[index] = tempItem;
        }
    }

    /// <summary>
    /// Records each new key once, with value 1, in the localization_count JSON file, then rewrites
    /// localization_count_list with all keys sorted. A key already present changes nothing, so its
    /// count never rises above 1.
    /// </summary>
    public static void SaveLocal(string key)
    {
        if (string.IsNullOrEmpty(key))
            return;

        string path = "localization_count";
        string listPath = "localization_count_list";

        Dictionary<string, int> dic = Utility.LoadDataFromJSON<Dictionary<string, int>>(path);
        if (dic == null)
            dic = new Dictionary<string, int>();

        if (!dic.ContainsKey(key))
        {
            dic.Add(key, 1);
            Utility.SaveDataToJSON(path, dic);

            List<string> list = new List<string>(dic.Keys);
            list.Sort();
            Utility.SaveDataToJSON(listPath, list);
        }
    }

    public static void SetChildrensLocalScale(Transform transform, float scale)
    {
        // Only direct children are scaled; each child's existing localScale is multiplied, so
        // repeated calls compound.
        for (int i = 0; i < transform.childCount; ++i)
            transform.GetChild(i).localScale *= scale;
    }

    /// <summary>
    /// Unlike Load, filePath is used as given, not joined to persistentDataPath. The 2x2 texture is
    /// a placeholder that LoadImage resizes to the image; returns null when no file exists.
    /// </summary>
    public static Texture2D LoadTexture(string filePath)
    {
        Texture2D tex = null;
        
        if (File.Exists(filePath))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }

        return tex;
    }

    public static void SaveTexture(Texture2D tex, string fileName)
    {
        byte[] bytes = tex.EncodeToPNG();
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
    }

    public static void Shuffle<T>(this List<T> list)
    {
        ShuffleList(list);
    }

    /// <summary>
    /// The true argument includes inactive children. Components of the given type that are neither
    /// MonoBehaviours nor Colliders are left unchanged.
    /// </summary>
    public static void SetEnabledComponentsInChildren(this GameObject go, System.Type type, bool enabled)
    {
        Component[] components = go.GetComponentsInChildren(type, true);

        for (int i = 0; i < components.Length; ++i)
        {
            MonoBehaviour monoBehaviour = components[i] as MonoBehaviour;
            if (monoBehaviour != null)
            {
                monoBehaviour.enabled = enabled;
            }
            else
            {
                Collider collider = components[i] as Collider;
                if (collider != null)
                {
                    collider.enabled = enabled;
                }
            }
        }
    }
}
