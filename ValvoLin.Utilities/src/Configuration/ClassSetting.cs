using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValvoLin.Utilities.Configuration
{
	/// <summary>
	/// Names an implementation by code (e.g. a loger) and the parameters it is made with.
	/// </summary>
	[Serializable]
	public class ClassSetting
	{
		public string Code
		{
			get;
			set;
		}

		public List<MethodParameterSetting> Parameters
		{
			get;
			set;
		}

		public ClassSetting()
		{
			Parameters = new List<MethodParameterSetting>();
		}

		/// <summary>
		/// The value of the parameter with that name (its default value when it has none),
		/// converted to the type of defaultValue; defaultValue itself when there is no such
		/// parameter or value.
		/// </summary>
		public object TryGetValue(string key, object defaultValue)
		{
			var parameter = Parameters.Find(p => p.Name == key);
			var value = parameter == null ? null : parameter.Value ?? parameter.DefaultValue;
			if (value == null)
			{
				return defaultValue;
			}
			return defaultValue == null ? value : Convert.ChangeType(value, defaultValue.GetType(), CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class MethodParameterSetting
	{
		public string Name
		{
			get;
			set;
		}

		public string Type
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}

		public string DefaultValue
		{
			get;
			set;
		}
	}
}
