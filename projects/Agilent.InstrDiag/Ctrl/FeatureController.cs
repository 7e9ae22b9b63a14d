/*
 * Tracks named lab features and whether each is unlocked, backed by boolean user settings stored
 * under keys prefixed with "LabFeature.". One shared instance loads those settings the first time
 * it is used. SetFeatureIsUnlocked updates the in-memory list and writes the setting back, while
 * lookups by name ignore case. Unlock keys are checked against a value derived from the feature
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Ctrl
{
    public class FeatureController
    {
        private static object instanceLock = new object();
        private static FeatureController instance;
        private List<LabFeature> features;
        private object featuresLock = new object();

        private FeatureController()
        {
            this.features = new List<LabFeature>();

            this.LoadFeaturesFromUserSettings();
        }

        public static FeatureController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new FeatureController();
                    }

                    return instance;
                }
            }
        }

        internal void LoadFeaturesFromUserSettings()
        {
            lock (this.featuresLock)
            {
                foreach (KeyValuePair<string, string> kvp in UserSettings.GetInstance(null).GetAll())
                {
                    if (!kvp.Key.StartsWith("LabFeature.")) continue;
                    // 11 is the length of "LabFeature.", so only the feature name is kept; the
                    // duplicate check below is case-sensitive, unlike GetFeature.
                    string name = kvp.Key.Substring(11);
                    if (!string.IsNullOrEmpty(name) &&
                      this.features.Find(f => f.Name.Equals(name)) == null)
                    {
                        this.features.Add(new LabFeature(name, string.Empty,
                          UserSettings.GetInstance(null).Get(kvp.Key, false)));
                    }
                }
            }
        }

        public bool IsValidUnlockKey(string featureName, string key)
        {
            using (var sha = SHA256.Create())
            {
                // The expected key is the first five characters of the uppercase hex SHA-256 of
                // the lowercased name; the comparison is case-sensitive, so a lowercase key fails.
                return key == BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(featureName.ToLower()))).Replace("-", "").ToUpperInvariant().Substring(0,5);
            }
        }

        public bool GetFeatureIsUnlocked(string name)
        {
            LabFeature feature = this.GetFeature(name);
            return (feature != null) && feature.IsUnlocked;
        }

        public string GetFeatureTitle(string name)
        {
            LabFeature feature = this.GetFeature(name);
            // An unknown feature's title falls back to the name it was asked for.
            return (feature == null) ? name : feature.Title;
        }

        public void SetFeatureIsUnlocked(string name, bool isUnlocked)
        {
            LabFeature feature = this.GetFeature(name);
            if (feature == null)
            {
                // An unknown name gets a new entry with an empty title, so later lookups find it.
                this.features.Add(new LabFeature(name, string.Empty, isUnlocked));
            }
            else
            {
                feature.IsUnlocked = isUnlocked;
            }
            UserSettings.GetInstance(null).Set("LabFeature." + name, isUnlocked);
            FileLogger.Write(LogCategory.Management, LogLevel.Information, string.Format("Feature {0}: {1}",
              isUnlocked ? "enabled" : "disabled",
              name));
        }

        public LabFeature GetFeature(string name)
        {
            // Guards the ToLower call in the query below.
            if (name == null)
            {
                return null;
            }
            LabFeature feature = (from temp in this.features
                                  where temp.Name.ToLower() == name.ToLower()
                                  select temp).FirstOrDefault();
            return feature;
        }
    }
}
