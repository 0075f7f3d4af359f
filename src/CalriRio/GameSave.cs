/*
 * Base for serializable save data that stamps its creation time and reflects over the public
 * instance fields of the concrete subclass. Each field name doubles as a PlayerPrefs key. The same
 * field list drives a dump of the live values, a dump of the mirrored PlayerPrefs values, deletion
 * of those keys, and restoration of fields whose value equals a default-like sentinel. The restore
 * helpers write only when the sentinel matches and the key exists, so a field with no mirrored key
 * keeps its value.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CalriRio {

[Serializable]
public abstract class GameSave {
    public bool isNew;

    public DateTime savedDateTime;

    public GameSave() {
        isNew = true;
        savedDateTime = DateTimeUtils.Now();
    }

    /// <summary>
    /// A savedDateTime equal to default(DateTime), that is DateTime.MinValue, counts as never set
    /// and is replaced with the current time. An override should call the base to keep that repair.
    /// </summary>
    public virtual void Validate() {
        if(savedDateTime == default(DateTime)) {
            savedDateTime = DateTimeUtils.Now();
        }
    }

    public override string ToString() {
        StringBuilder s = new StringBuilder();
        s.Append(string.Format("[{0}: ", GetType()));

        // Only public instance fields of the runtime type are listed, including inherited ones
        // such as isNew and savedDateTime. Properties and private fields never appear. IList and
        // IDictionary values go through StringUtils, and anything else through its own ToString.
        foreach(FieldInfo fInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            s.Append(fInfo.Name);
            s.Append("=");
            if(typeof(IList).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(StringUtils.ListToString(fInfo.GetValue(this) as IList));
            } else if(typeof(IDictionary).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(StringUtils.DictionaryToString(fInfo.GetValue(this) as IDictionary));
            } else {
                s.Append(fInfo.GetValue(this));
            }
            s.Append(", ");
        }

        // Remove last space and comma
        s.Length -= 2;

        s.Append("]");

        return s.ToString();
    }

    /// <summary>
    /// Uses the same layout as ToString but reads each value from PlayerPrefs under the field name
    /// instead of from the object. A bool counts as true for any stored int above zero. A field of
    /// any other type still gets its name and an equals sign with nothing after it. A missing key
    /// yields the PlayerPrefs default, for example 0 for an int.
    /// </summary>
    public string ToPlayerPrefsBackupString() {
        StringBuilder s = new StringBuilder();
        s.Append(string.Format("[{0}: ", GetType()));

        foreach(FieldInfo fInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            s.Append(fInfo.Name);
            s.Append("=");
            if(typeof(int).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(PlayerPrefs.GetInt(fInfo.Name));
            } else if(typeof(bool).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(PlayerPrefs.GetInt(fInfo.Name) > 0);
            } else if(typeof(string).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(PlayerPrefs.GetString(fInfo.Name));
            } else if(typeof(List<int>).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(StringUtils.ListToString(PlayerPrefsX.GetIntList(fInfo.Name)));
            } else if(typeof(List<string>).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(StringUtils.ListToString(PlayerPrefsX.GetStringList(fInfo.Name)));
            } else if(typeof(Dictionary<int,int>).IsAssignableFrom(fInfo.FieldType)) {
                s.Append(StringUtils.DictionaryToString(PlayerPrefsX.GetIntDictionary(fInfo.Name)));
            }
            s.Append(", ");
        }

        // Remove last space and comma
        s.Length -= 2;

        s.Append("]");

        return s.ToString();
    }

    /// <summary>
    /// Deletes one PlayerPrefs key per public field name; keys that do not equal a field name are
    /// not touched.
    /// </summary>
    public void DeleteAllPlayerPrefsBackups() {
        foreach(FieldInfo fInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            PlayerPrefs.DeleteKey(fInfo.Name);
        }
    }

    /// <summary>
    /// This loops through all fields and checks for corrupted data. This will have to be manually override for anything except
    /// int, string, bool, int and string lists and int dictionaries
    /// </summary>
    public virtual void CheckCorrupted() {
        // Int, bool and string fields are matched by exact type, and the generic collections by
        // assignability. List<bool>, DateTime and every other type fall through with no check.
        // Example: an int field coins holding 0, with a coins key storing 250, becomes 250, while
        // coins holding 40 is kept.
        foreach(FieldInfo fInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            if(typeof(int).IsAssignableFrom(fInfo.FieldType)) {
                CheckIntCorrupted(fInfo);
            } else if(typeof(bool).IsAssignableFrom(fInfo.FieldType)) {
                CheckBoolCorrupted(fInfo);
            } else if(typeof(string).IsAssignableFrom(fInfo.FieldType)) {
                CheckStringCorrupted(fInfo);
            } else if(typeof(List<int>).IsAssignableFrom(fInfo.FieldType)) {
                CheckIntListCorrupted(fInfo);
            } else if(typeof(List<string>).IsAssignableFrom(fInfo.FieldType)) {
                CheckStringListCorrupted(fInfo);
            } else if(typeof(Dictionary<int,int>).IsAssignableFrom(fInfo.FieldType)) {
                CheckIntDictionaryCorrupted(fInfo);
            }
        }
    }


    #region Check Corrupted people

    /// <summary>
    /// The ref overloads serve values that are not reached through a public field or that use a key
    /// other than the field name. The caller passes the key and gets the result back through ref.
    /// This form treats 0 as the corrupted value.
    /// </summary>
    protected void CheckIntCorrupted(ref int value, string key) {
        CheckIntCorrupted(ref value, 0, key);
    }

    protected void CheckIntCorrupted(ref int value, int corruptedValue, string key) {
        if(value == corruptedValue && PlayerPrefs.HasKey(key)) {
            value = PlayerPrefs.GetInt(key);
        }
    }

    protected void CheckIntCorrupted(FieldInfo fInfo) {
        CheckIntCorrupted(fInfo, 0);
    }

    /// <summary>
    /// Unboxes the field as int, so it must only be given int fields or the cast throws
    /// InvalidCastException.
    /// </summary>
    protected void CheckIntCorrupted(FieldInfo fInfo, int corruptedValue) {
        if((int)fInfo.GetValue(this) == corruptedValue && PlayerPrefs.HasKey(fInfo.Name)) {
            fInfo.SetValue(this, PlayerPrefs.GetInt(fInfo.Name));
        }
    }

    protected void CheckBoolCorrupted(ref bool value, string key) {
        CheckBoolCorrupted(ref value, false, key);
    }

    /// <summary>
    /// A stored bool is read as true only when the int is exactly 1, so a stored 2 restores false.
    /// </summary>
    protected void CheckBoolCorrupted(ref bool value, bool corruptedValue, string key) {
        if(value == corruptedValue && PlayerPrefs.HasKey(key)) {
            value = PlayerPrefs.GetInt(key) == 1;
        }
    }

    protected void CheckBoolCorrupted(FieldInfo fInfo) {
        CheckBoolCorrupted(fInfo, false);
    }

    protected void CheckBoolCorrupted(FieldInfo fInfo, bool corruptedValue) {
        if((bool)fInfo.GetValue(this) == corruptedValue && PlayerPrefs.HasKey(fInfo.Name)) {
            fInfo.SetValue(this, PlayerPrefs.GetInt(fInfo.Name) == 1);
        }
    }

    protected void CheckStringCorrupted(ref string value, string key) {
        CheckStringCorrupted(ref value, "", key);
    }

    protected void CheckStringCorrupted(ref string value, string corruptedValue, string key) {
        if(value == corruptedValue && PlayerPrefs.HasKey(key)) {
            value = PlayerPrefs.GetString(key);
        }
    }

    protected void CheckStringCorrupted(FieldInfo fInfo) {
        CheckStringCorrupted(fInfo, "");
    }

    /// <summary>
    /// With the default empty-string sentinel, a null field does not match and stays null, since
    /// null and empty compare unequal.
    /// </summary>
    protected void CheckStringCorrupted(FieldInfo fInfo, string corruptedValue) {
        if((fInfo.GetValue(this) as string) == corruptedValue && PlayerPrefs.HasKey(fInfo.Name)) {
            fInfo.SetValue(this, PlayerPrefs.GetString(fInfo.Name));
        }
    }


    /// <summary>
    /// Collections use no sentinel: a null or empty list counts as corrupted, and the stored list
    /// replaces the reference rather than being merged into it.
    /// </summary>
    protected void CheckIntListCorrupted(ref List<int> value, string key) {
        if(value == null || value.Count == 0) {
            if(PlayerPrefs.HasKey(key)) {
                value = PlayerPrefsX.GetIntList(key);
            }
        }
    }

    protected void CheckIntListCorrupted(FieldInfo fInfo) {
        List<int> list = fInfo.GetValue(this) as List<int>;
        if(list == null || list.Count == 0) {
            if(PlayerPrefs.HasKey(fInfo.Name)) {
                fInfo.SetValue(this, PlayerPrefsX.GetIntList(fInfo.Name));
            }
        }
    }

    /// <summary>
    /// CheckCorrupted never dispatches to the bool list helpers; only an override can reach them.
    /// </summary>
    protected void CheckBoolListCorrupted(ref List<bool> value, string key) {
        if(value == null || value.Count == 0) {
            if(PlayerPrefs.HasKey(key)) {
                value = PlayerPrefsX.GetBoolList(key);
            }
        }
    }

    protected void CheckBoolListCorrupted(FieldInfo fInfo) {
        List<bool> list = fInfo.GetValue(this) as List<bool>;
        if(list == null || list.Count == 0) {
            if(PlayerPrefs.HasKey(fInfo.Name)) {
                fInfo.SetValue(this, PlayerPrefsX.GetBoolList(fInfo.Name));
            }
        }
    }

    protected void CheckStringListCorrupted(ref List<string> value, string key) {
        if(value == null || value.Count == 0) {
            if(PlayerPrefs.HasKey(key)) {
                value = PlayerPrefsX.GetStringList(key);
            }
        }
    }

    protected void CheckStringListCorrupted(FieldInfo fInfo) {
        List<string> list = fInfo.GetValue(this) as List<string>;
        if(list == null || list.Count == 0) {
            if(PlayerPrefs.HasKey(fInfo.Name)) {
                fInfo.SetValue(this, PlayerPrefsX.GetStringList(fInfo.Name));
            }
        }
    }

    protected void CheckIntDictionaryCorrupted(ref Dictionary<int,int> value, string key) {
        if(value == null || value.Count == 0) {
            if(PlayerPrefs.HasKey(key)) {
                value = PlayerPrefsX.GetIntDictionary(key);
            }
        }
    }

    /// <summary>
    /// As with the lists, only a null or empty dictionary is refilled, so one that still holds some
    /// entries is kept as is.
    /// </summary>
    protected void CheckIntDictionaryCorrupted(FieldInfo fInfo) {
        Dictionary<int,int> dict = fInfo.GetValue(this) as Dictionary<int,int>;
        if(dict == null || dict.Count == 0) {
            if(PlayerPrefs.HasKey(fInfo.Name)) {
                fInfo.SetValue(this, PlayerPrefsX.GetIntDictionary(fInfo.Name));
            }
        }
    }

    #endregion Check Corrupted people

}

}
