/*
 * Reads an embedded JSON resource once, when Settings is first read, and returns its values by
 * colon-separated paths such as "A:B". A missing resource, key or path gives an empty string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace Songbook
{
	public class AppSettingsManager
	{
		static AppSettingsManager _instance;
		JObject _secrets;

		const string Namespace = "Songbook";
		const string FileName = "appsettings.json";

		AppSettingsManager()
		{
			// If reading or parsing fails, _secrets stays null, so every later lookup returns an
			// empty string.
			try
			{
				var _assembly = typeof(AppSettingsManager).GetTypeInfo().Assembly;
				var stream = _assembly.GetManifestResourceStream(Namespace + "." + FileName);

				using (var reader = new StreamReader(stream))
				{
					var jsonFile = reader.ReadToEnd();
					_secrets = JObject.Parse(jsonFile);
				}
			}
			catch (Exception)
			{
			}
		}

		public static AppSettingsManager Settings
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AppSettingsManager();
				}
				return _instance;
			}
		}

		public string this[string name]
		{
			get
			{
				try
				{
					string[] _section = name.Split(':');
					JToken _value = _secrets[_section[0]];
					// A missing segment gives null, and the next access throws, which ends in the
					// empty-string catch.
					for (int i = 1; i < _section.Length; i++)
					{
						_value = _value[_section[i]];
					}

					return _value.ToString();
				}
				catch (Exception)
				{
					return string.Empty;
				}

			}
		}
	}
}
