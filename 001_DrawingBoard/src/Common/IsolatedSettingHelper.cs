/*
 * Writes and reads typed values in the application's isolated storage settings, by key.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;

namespace DrawingBoard.Common
{
    /// <summary>
    /// IsolatedStorageのデータを管理するクラス
    /// </summary>
    public class IsolatedSettingHelper<T> where T : new()
    {
        /// <summary>
        /// Replaces the value under an existing key, or adds the key if it is new.
        /// </summary>
        public void SetValue(string key, T value)
        {
            if (IsolatedStorageSettings.ApplicationSettings.Contains(key))
            {
                IsolatedStorageSettings.ApplicationSettings[key] = value;
            }
            else
            {
                IsolatedStorageSettings.ApplicationSettings.Add(key, value);
            }
        }

        public T GetValue(string key)
        {
            if (IsolatedStorageSettings.ApplicationSettings.Contains(key))
            {
                // The cast throws if the stored value is not a T.
                return (T)IsolatedStorageSettings.ApplicationSettings[key];
            }
            else
            {
                // For a missing key, value types return their default (0 for int) because
                // default(T) is not null. Reference types fall through and return a new T instead
                // of null.
                if(default(T)!=null)
                {
                    return default(T);
                }
                return new T();
            }
        }
    }
}
