using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// One shared instance of T whose serialized fields are kept on the device: Instance reads
    /// them back from PlayerPrefs (as JsonUtility JSON under the type's name) on first use, and
    /// Save writes them there. Fields JsonUtility does not serialize keep their defaults.
    /// </summary>
    public class SavableSingleton<T> where T : SavableSingleton<T>, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var instance = new T();
                    var json = PlayerPrefs.GetString(SaveKey, string.Empty);
                    if (!string.IsNullOrEmpty(json))
                    {
                        JsonUtility.FromJsonOverwrite(json, instance);
                    }
                    _instance = instance;
                }
                return _instance;
            }
        }

        private static string SaveKey
        {
            get { return typeof(T).Name; }
        }

        public void Save()
        {
            PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(this));
            PlayerPrefs.Save();
        }
    }
}
