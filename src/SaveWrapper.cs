/*
 * Wraps PlayerPrefs with typed getters and setters, defaults written on first read, and int/float
 * counters. Every write calls Save at once. Bools are stored as ints 1/0. Lists are stored as
 * Base64 text of BinaryFormatter output, under a single string key.
 */
using UnityEngine;
using System.IO;



using System.Collections.Generic;

public static class SaveWrapper
    {
        public static bool hasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static bool getBool(string key)
        {
            // Only a stored 1 reads as true. A missing key reads GetInt's default of 0, so it is
            // false.
            return PlayerPrefs.GetInt(key) == 1 ? true : false;
        }

        public static int getInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public static float getFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public static string getString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// Unlike PlayerPrefs' own default argument, this overload persists val when the key is
        /// absent, so later plain reads return the same value.
        /// </summary>
        public static bool getBool(string key, bool val)
        {
            setDefaultBool(key, val);
            return getBool(key);
        }

        public static int getInt(string key, int val)
        {
            setDefaultInt(key, val);
            return getInt(key);
        }

        public static float getFloat(string key, float val)
        {
            setDefaultFloat(key, val);
            return getFloat(key);
        }

        public static string getString(string key, string val)
        {
            setDefaultString(key, val);
            return getString(key);
        }

        /// <summary>
        /// Each setter calls Save immediately. This keeps data on disk if the app is killed, at the
        /// cost of a write per call.
        /// </summary>
        public static void setBool(string key, bool flag)
        {
            int value = flag ? 1 : 0;
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static void setInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static void setFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public static void setString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// These only write when the key is absent, so an existing stored value, even 0 or empty,
        /// is never overwritten.
        /// </summary>
        public static void setDefaultBool(string key, bool val = false)
        {
            if (!hasKey(key))
            {
                setBool(key, val);
            }
        }

        public static void setDefaultInt(string key, int val = 0)
        {
            if (!hasKey(key))
            {
                setInt(key, val);
            }
        }

        public static void setDefaultFloat(string key, float val = 0.0f)
        {
            if (!hasKey(key))
            {
                setFloat(key, val);
            }
        }

        public static void setDefaultString(string key, string val = "")
        {
            if (!hasKey(key))
            {
                setString(key, val);
            }
        }

        /// <summary>
        /// On a missing key GetInt returns 0, so the first increment stores 1.
        /// </summary>
        public static void incrementInt(string key)
        {
            setInt(key, PlayerPrefs.GetInt(key) + 1);
        }

        public static void decrementInt(string key)
        {
            setInt(key, PlayerPrefs.GetInt(key) - 1);
        }

        /// <summary>
        /// attach adds value and detach subtracts it. Passing a negative value reverses the
        /// direction.
        /// </summary>
        public static void attachInt(string key, int value)
        {
            setInt(key, PlayerPrefs.GetInt(key) + value);
        }

        public static void detachInt(string key, int value)
        {
            setInt(key, PlayerPrefs.GetInt(key) - value);
        }

        public static void attachFloat(string key, float value)
        {
            setFloat(key, PlayerPrefs.GetFloat(key) + value);
        }

        public static void detachFloat(string key, float value)
        {
            setFloat(key, PlayerPrefs.GetFloat(key) - value);
        }

        public static void deleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Clears every key, including those not written through this wrapper. It is logged at
        /// error level so the wipe stands out in logs.
        /// </summary>
        public static void deleteAll()
        {
            PlayerPrefs.DeleteAll();
            Debug.LogError("Prefs DeleteAll");
        }

        /// <summary>
        /// An absent key gives a new empty list, not null.
        /// </summary>
        public static List<T> getList<T>(string key)
        {
            var list = new List<T>();
            if (PlayerPrefs.HasKey(key))
            {
                string str = PlayerPrefs.GetString(key);
                list = _deserialize<List<T>>(str);
            }

            return list;
        }

        /// <summary>
        /// The whole list is stored as one string, so changing one item means reading, editing and
        /// writing back the full list.
        /// </summary>
        public static void setList<T>(string key, List<T> value)
        {
            string str = _serialize(value);
            PlayerPrefs.SetString(key, str);
            PlayerPrefs.Save();
        }

        static string _serialize<T>(T obj)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, obj);
            // GetBuffer returns the stream's underlying array, and _deserialize reverses this by
            // decoding Base64 into a stream.
            return System.Convert.ToBase64String(ms.GetBuffer());
        }

        static T _deserialize<T>(string str)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(str));

            return (T)bf.Deserialize(ms);
        }
    }
