/*
 * Reads the version from Application.version and the platform from a JSON file under the
 * application's base directory, read and parsed again on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVATRO.MiniJSON;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// The build's settings: version from the application, the store platform from
    /// Settings/ApplicationSettings.json.
    /// </summary>
    public static class ApplicationSettings
    {
        private const string SETTINGS_PATH = "Settings/ApplicationSettings.json";

        public static string GetSVNVersion()
        {
            return Application.version;
        }

        public static ApplicationSetting.PlatformType GetPlatformType()
        {
            var settings = Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, SETTINGS_PATH))) as Dictionary<string, object>;
            // The PlatformType value must be an enum member name, matched case-sensitively; a
            // missing key or an unknown name throws.
            return (ApplicationSetting.PlatformType)Enum.Parse(typeof(ApplicationSetting.PlatformType), (string)settings["PlatformType"]);
        }
    }
}
