using System;
using System.IO;

namespace Intel.SSR.Formats.Ini
{
    /// <summary>
    /// This class reads values from INI files
    /// </summary>
    public static class IniControl
    {
        /// <summary>
        /// Read a value from an INI file; section and key names are compared without regard to case
        /// </summary>
        /// <param name="path">INI file path</param>
        /// <param name="section">section name, without brackets</param>
        /// <param name="key">key name</param>
        /// <returns>the trimmed value, or string.Empty where the file, the section or the key is absent</returns>
        public static string IniReadValue(string path, string section, string key)
        {
            if (!File.Exists(path))
                return string.Empty;
            // Lines before the first header belong to no section, so they match no named section.
            string currentSection = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                // A header switches the section, and a section named twice is searched again; the
                // first matching key in the file wins.
                if (line.StartsWith("[") && line.EndsWith("]"))
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                else if (string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase))
                {
                    int separator = line.IndexOf('=');
                    // separator > 0 skips lines without '=' or with an empty key; for "SOFTWARE =
                    // x" the key is "SOFTWARE" and the value "x".
                    if (separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(separator + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
