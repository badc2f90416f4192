// Stands in for Mono.Android's shared preferences: each preferences file is kept, as on Android, as
// <name>.xml (<map><string name="key">value</string></map>) in the folder the setting ANDROID_PREFS_DIR names
// (environment, read on every access), else in <temp>/android/shared_prefs; so they outlive the app's process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    public partial class Context
    {
        /// <summary>
        /// The mode is ignored, and each call gives a new object that rereads the file; Android
        /// gives one cached instance per name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);
    }

    sealed class SharedPreferences : ISharedPreferences
    {
        static readonly object gate = new object();
        readonly string name;

        public SharedPreferences(string name) => this.name = name;

        string FilePath => Path.Combine(Environment.GetEnvironmentVariable("ANDROID_PREFS_DIR")
            ?? Path.Combine(Path.GetTempPath(), "android", "shared_prefs"), name + ".xml");

        /// <summary>
        /// Only string entries are read, so a Commit drops any other type from the file, which
        /// Android keeps.
        /// </summary>
        Dictionary<string, string> Load() => File.Exists(FilePath)
            ? XDocument.Load(FilePath).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
            : new Dictionary<string, string>();

        public string GetString(string key, string defValue)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences preferences;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferences preferences) => this.preferences = preferences;

            /// <summary>A null value removes the key, as on Android.</summary>
            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>Writes the changes to the file at once.</summary>
            public bool Commit()
            {
                lock (gate)
                {
                    var values = preferences.Load();
                    foreach (var change in changes)
                        if (change.Value == null) values.Remove(change.Key); else values[change.Key] = change.Value;
                    Directory.CreateDirectory(Path.GetDirectoryName(preferences.FilePath));
                    new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)))
                        .Save(preferences.FilePath);
                    return true;
                }
            }
        }
    }
}
