/*
 * Provides a static string key-value store. The first access reads storage.txt from the working
 * folder, one key=value per line. After that, reads and writes touch only memory until Save
 * rewrites the whole file. Numbers are parsed and written with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BigFruits
{
	// Values are held in memory, read from the file in the working folder on first use,
	// and all written back by Save.
	public static class Storage
	{
		const string FileName = "storage.txt";

		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FileName))
					{
						foreach (var line in File.ReadAllLines(FileName))
						{
							// Splitting at the first '=' only lets a value itself contain '='; a
							// line with no '=' throws on the next line, and a repeated key keeps
							// its last value.
							var parts = line.Split('=', 2);
							values[parts[0]] = parts[1];
						}
					}
				}
				return values;
			}
		}

		public static float GetFloat(string name, float def)
		{
			return Values.TryGetValue(name, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : def;
		}

		public static int GetInt(string name, int def)
		{
			return Values.TryGetValue(name, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : def;
		}

		public static void SetInt(string name, int value)
		{
			Values[name] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void Save()
		{
			File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}
}
