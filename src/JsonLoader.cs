/*
 * Loads translation files from a folder under the BepInEx config path into
 * BrivovelTranslator.translations. Each .json file becomes one language named after the file, with
 * every top-level key mapped to the string form of its value. The folder is created if it is
 * absent, and failures are logged per file rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx;
using LitJson;
using UnityEngine;

namespace TelsaTo
{
    public class JsonLoader
    {
        public string defaultPath = string.Empty;

        public void loadJson()
        {
            LoadTranslations();
            // Runs after loading, so defaultPath stays empty until every file has been tried.
            justDefaultPath();
        }

        public void justDefaultPath()
        {
            string translationFolderPath = Path.Combine(Paths.ConfigPath, "TelsaTo-translation/");
            this.defaultPath = translationFolderPath;
        }

        public void createDefaultPath()
        {
            string translationFolderPath = Path.Combine(Paths.ConfigPath, "TelsaTo-translation/");
            if (!Directory.Exists(translationFolderPath))
            {
                CreateFolder(translationFolderPath);
            }
            this.defaultPath = translationFolderPath;
        }

        private string[] jsonFilePath(string folderName, string extension)
        {
            string translationFolderPath = Path.Combine(Paths.ConfigPath, "TelsaTo-translation/");
            if (!Directory.Exists(translationFolderPath))
            {
                CreateFolder(translationFolderPath);
            }
            try
            {
                // If the folder could not be created, enumeration throws and the catch returns an
                // empty list, so loading does nothing.
                return Directory.GetFiles(translationFolderPath, extension);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("TelsaTo: Error enumerating translation files: " + ex.Message);
                return new string[0];
            }
        }

        static void CreateFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                UnityEngine.Debug.Log("TelsaTo: Folder created successfully.");
            }
            catch (Exception e)
            {
                // Failures are only logged; the caller carries on and meets the problem at the
                // later file enumeration.
                UnityEngine.Debug.Log("TelsaTo: Error creating folder: " + e.Message);
            }
        }

        private void LoadTranslations()
        {
            int loaded = 0;
            foreach (string filePath in jsonFilePath("Translation", "*.json"))
            {
                try
                {
                    // The file name is the language key, e.g. English.json is stored under
                    // English.
                    string language = Path.GetFileNameWithoutExtension(filePath);
                    string jsonText = File.ReadAllText(filePath);
                    JsonData json = JsonMapper.ToObject(jsonText);
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    foreach (string key in json.Keys)
                    {
                        // Values that are not strings, such as numbers, are stored as their
                        // ToString text.
                        dictionary[key] = json[key].ToString();
                    }

                    if (dictionary != null)
                    {
                        // Add throws if this language is already present, e.g. when loading runs
                        // twice; the catch below then logs that file as failed.
                        BrivovelTranslator.translations.Add(language, dictionary);
                        loaded++;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("TelsaTo: Loading FAILED file: " + filePath);
                    }
                }
                catch (Exception exception)
                {
                    // Unreadable files and malformed JSON are logged with the exception type and
                    // skipped, while the other files still load.
                    UnityEngine.Debug.LogWarning("TelsaTo: Loading FAILED file: " + filePath + " - " + exception.GetType().Name + ": " + exception.Message);
                }
            }
        }
    }
}
