/*
 * Keeps the user's list of new names in a JSON file named NewNames.json, in the same Cache folder
 * as the name mappings. It follows the same pattern: one instance is created on first use of
 * Current, a read returns the whole file, and a save replaces the whole file.
 */
using LormeDor.Program.ExcelParser.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace LormeDor.Program.ExcelParser.Cache
{
    public class NewNameCache
    {
        /// <summary>
        /// Set on the first access of Current and reused after that.
        /// </summary>
        private static NewNameCache _current;
        private readonly string _cacheFolderPath;
        private readonly string _cacheFilePath;

        private NewNameCache()
        {
            _cacheFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");
            _cacheFilePath = Path.Combine(_cacheFolderPath, "NewNames.json");
        }

        public static NewNameCache Current => _current ?? (_current = new NewNameCache());

        public List<NewName> GetNewNames()
        {
            // A missing file yields an empty list, so callers can add to the result straight away.
            if (File.Exists(_cacheFilePath))
            {
                var newNames = File.ReadAllText(_cacheFilePath);
                return JsonConvert.DeserializeObject<List<NewName>>(newNames);
            }

            return new List<NewName>();
        }

        public void SaveNewNames(List<NewName> newNames)
        {
            var serializedNewNames = JsonConvert.SerializeObject(newNames, Formatting.Indented);

            Directory.CreateDirectory(_cacheFolderPath);

            // File.Create overwrites any earlier content, so the saved list fully replaces the
            // previous one.
            using (var fs = File.Create(_cacheFilePath))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.Write(serializedNewNames);
                }
            }
        }
    }
}
