using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// The settings store: string keys with string, bool and int values, kept in settings.txt in
	/// AppCore's data folder. A key never set gives the caller's default; a set is written at once.
	/// </summary>
	internal static class AppSettings
	{
		private static readonly object sync = new();
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static string FilePath => Path.Combine(AppCore.DataFolder, "settings.txt");

		public static string GetString(string key, string defaultValue)
		{
			lock (sync)
				return Values.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			lock (sync)
			{
				Values[key] = value ?? "";
				Directory.CreateDirectory(AppCore.DataFolder);
				StringBuilder text = new();
				foreach (KeyValuePair<string, string> pair in values)
					text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
				File.WriteAllText(FilePath, text.ToString());
			}
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			return bool.TryParse(GetString(key, null), out bool value) ? value : defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			SetString(key, value.ToString());
		}

		public static int GetInt(string key, int defaultValue)
		{
			return int.TryParse(GetString(key, null), out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		/// <summary>
		/// The values of the file in the current data folder, read again when the folder changes.
		/// </summary>
		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(loadedFrom))
					{
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		// Line breaks, tabs and backslashes in keys and values are written as \n, \r, \t and \\.
		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		private static string Unescape(string s)
		{
			StringBuilder result = new();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					result.Append(s[i] switch { 't' => '\t', 'r' => '\r', 'n' => '\n', _ => s[i] });
				}
				else
					result.Append(s[i]);
			}
			return result.ToString();
		}
	}
}

/// <summary>The settings store under the name UserSettings calls.</summary>
internal static class AppSettingsManager
{
	public static string ReadSetting(string key, string defaultValue) => Common.AppSettings.GetString(key, defaultValue);
	public static void SaveSetting(string key, string value) => Common.AppSettings.SetString(key, value);
	public static int ReadIntSetting(string key, int defaultValue) => Common.AppSettings.GetInt(key, defaultValue);
	public static void SaveIntSetting(string key, int value) => Common.AppSettings.SetInt(key, value);
	public static bool ReadBoolSetting(string key, bool defaultValue) => Common.AppSettings.GetBool(key, defaultValue);
	public static void SaveBoolSetting(string key, bool value) => Common.AppSettings.SetBool(key, value);
}

/// <summary>The settings store under the name ConverterOptions calls.</summary>
internal static class ConverterSettings
{
	public static bool GetBool(string key, bool defaultValue) => Common.AppSettings.GetBool(key, defaultValue);
	public static void SetBool(string key, bool value) => Common.AppSettings.SetBool(key, value);
	public static string GetString(string key, string defaultValue) => Common.AppSettings.GetString(key, defaultValue);
	public static void SetString(string key, string value) => Common.AppSettings.SetString(key, value);
}

namespace Options
{
	/// <summary>The settings store under the name ConversionOptions calls.</summary>
	internal static class Options
	{
		public static bool GetBool(string key, bool defaultValue) => Common.AppSettings.GetBool(key, defaultValue);
		public static void SetBool(string key, bool value) => Common.AppSettings.SetBool(key, value);
		public static string GetString(string key, string defaultValue) => Common.AppSettings.GetString(key, defaultValue);
		public static void SetString(string key, string value) => Common.AppSettings.SetString(key, value);
	}
}
