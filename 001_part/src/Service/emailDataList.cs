using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>The local mail cache: the player's mails, kept in a file in the data folder.</summary>
public class emailDataList
{
    private const string FileName = "email_data.json";

    public List<emailData> myEmailDataList;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    /// <summary>
    /// The cached mails. With no cache yet the list is empty when <paramref name="alloc"/> is true,
    /// else null.
    /// </summary>
    public static emailDataList ReadEmail(bool alloc)
    {
        emailDataList list = null;
        if (File.Exists(FilePath))
        {
            list = JsonConvert.DeserializeObject<emailDataList>(File.ReadAllText(FilePath));
        }
        if (list == null)
        {
            list = new emailDataList();
        }
        if (alloc && list.myEmailDataList == null)
        {
            list.myEmailDataList = new List<emailData>();
        }
        return list;
    }

    public static void SaveEmail(emailDataList list)
    {
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(list, Formatting.Indented));
    }
}
