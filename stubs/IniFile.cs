/*
 * Stand-in for the host program's INI reader (IniFile): "[section]" lines and "key=value" lines,
 * names compared without regard to case. A missing file, section or key gives the default.
 */
using System;
using System.IO;

public class IniFile
{
    private string _path;

    public IniFile(string path)
    {
        _path = path;
    }

    public string ReadString(string section, string key, string defaultValue)
    {
        if (!File.Exists(_path)) return defaultValue;
        string current = null;
        foreach (string text in File.ReadAllLines(_path))
        {
            string line = text.Trim();
            int equal = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]"))
                current = line.Substring(1, line.Length - 2).Trim();
            else if (equal > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                && string.Equals(line.Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase))
                return line.Substring(equal + 1).Trim();
        }
        return defaultValue;
    }
}
