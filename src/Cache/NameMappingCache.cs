/*
 * Keeps the list of name mappings in a JSON file named NameMappings.json, inside a Cache folder
 * under the application's base directory. Current creates one shared instance on first use.
 * GetNameMappings reads the whole file on every call. SaveNameMappings replaces the whole file
 * with the list it is given.
 */
using LormeDor.Program.ExcelParser.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace LormeDor.Program.ExcelParser.Cache
{
    public class NameMappingCache
    {
        /// <summary>
        /// Set on the first access of Current and reused after that.
        /// </summary>
        private static NameMappingCache _current;
        private readonly string _cacheFolderPath;
        private readonly string _cacheFilePath;

        private NameMappingCache()
        {
            _cacheFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache");
            _cacheFilePath = Path.Combine(_cacheFolderPath, "NameMappings.json");
        }

        public static NameMappingCache Current => _current ?? (_current = new NameMappingCache());

        public List<NameMapping> GetNameMappings()
        {
            // If no file has been saved yet, an empty list is returned instead.
            if (File.Exists(_cacheFilePath))
            {
                var nameMappings = File.ReadAllText(_cacheFilePath);
                return JsonConvert.DeserializeObject<List<NameMapping>>(nameMappings);
            }

            return new List<NameMapping>();
        }

        public void SaveNameMappings(List<NameMapping> mappings)
        {
            var serializedMappings = JsonConvert.SerializeObject(mappings, Formatting.Indented);

            // Does nothing when the folder already exists.
            Directory.CreateDirectory(_cacheFolderPath);

            // File.Create truncates an existing file, so a save always replaces the stored list
            // rather than appending to it.
            using (var fs = File.Create(_cacheFilePath))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.Write(serializedMappings);
                }
            }
        }
    }
}
