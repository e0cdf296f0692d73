using System;
using System.Collections.Generic;
using System.Globalization;

namespace AlnoZa.Utils
{
    /// <summary>Registers the settings that are kept between runs, each with its default.</summary>
    public interface IPropsSaveToHelper
    {
        void AddStorableValue(string name, object defaultValue);
        void addStorableValue(string name, object defaultValue);
    }

    /// <summary>The store a provider's storable settings are read from and saved to (a Regedit key).</summary>
    public interface IPropsReader
    {
        string GetValue(string name, string defaultValue);
        void SetValue(string name, object value);
    }

    /// <summary>
    /// A program's settings by name. The storable ones are read from the store when they are registered and written
    /// back by Save.
    /// </summary>
    public class PropsProvider : IPropsSaveToHelper
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<string> storableKeys = new List<string>();
        private readonly IPropsReader store;

        /// <summary>store: where the storable settings live; null keeps them in memory only.</summary>
        public PropsProvider(IPropsReader store)
        {
            this.store = store;
        }

        public IList<string> StorableKeys { get { return storableKeys; } }
        internal IDictionary<string, object> Values { get { return values; } }

        public bool ContainsKey(string name) { return values.ContainsKey(name); }
        public bool containsKey(string name) { return ContainsKey(name); }

        /// <summary>The setting converted to T; defaultValue when it is not set or does not convert.</summary>
        public T Get<T>(string name, T defaultValue)
        {
            object value;
            if (!values.TryGetValue(name, out value) || value == null)
                return defaultValue;
            if (value is T)
                return (T)value;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public T get<T>(string name, T defaultValue) { return Get(name, defaultValue); }
        public T Get<T>(string name) { return Get(name, default(T)); }
        public T get<T>(string name) { return Get(name, default(T)); }

        public void Set(string name, object value) { values[name] = value; }
        public void set(string name, object value) { Set(name, value); }

        public bool GetBool(string name) { return Get(name, false); }
        public bool getBool(string name) { return GetBool(name); }
        public int GetInt(string name) { return Get(name, 0); }
        public int getInt(string name) { return GetInt(name); }
        public string GetString(string name) { return Get(name, ""); }
        public string getString(string name) { return GetString(name); }

        /// <summary>The setting as the text Save writes; null when it is not set.</summary>
        public string getAsString(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        /// <summary>Registers a setting kept between runs: its stored value, converted to the default's type, or the default.</summary>
        public void AddStorableValue(string name, object defaultValue)
        {
            if (!storableKeys.Contains(name))
                storableKeys.Add(name);
            string stored = store == null ? null : store.GetValue(name, null);
            object value = defaultValue;
            if (stored != null)
            {
                try
                {
                    value = defaultValue == null || defaultValue is string ? stored
                        : Convert.ChangeType(stored, defaultValue.GetType(), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            values[name] = value;
        }

        public void addStorableValue(string name, object defaultValue) { AddStorableValue(name, defaultValue); }

        /// <summary>Writes the storable settings to the store.</summary>
        public void Save()
        {
            if (store == null)
                return;
            foreach (string name in storableKeys)
            {
                string text = getAsString(name);
                if (text != null)
                    store.SetValue(name, text);
            }
        }
    }

    /// <summary>A copy of a provider's settings as they were when it was made.</summary>
    public class PropsBuffer
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public PropsBuffer(PropsProvider provider)
        {
            foreach (KeyValuePair<string, object> pair in provider.Values)
                values.Add(pair.Key, pair.Value);
        }
    }
}
