using System;
using System.Collections.Generic;
using ValvoLin.Utilities.Configuration;
using ValvoLin.Utilities.Logers;

namespace ValvoLin.Utilities
{
	/// <summary>
	/// Makes the loger that a configuration code names. "jsonfile" is built in (its first
	/// parameter is the file); a platform registers its own codes, e.g. a console loger.
	/// </summary>
	public class LogerFactory : ILogerFactory
	{
		static readonly LogerFactory instance = new LogerFactory();

		readonly Dictionary<string, Func<MethodParameterSetting[], ILoger>> creators = new Dictionary<string, Func<MethodParameterSetting[], ILoger>>();

		public static LogerFactory Instance
		{
			get
			{
				return instance;
			}
		}

		LogerFactory()
		{
			Register("jsonfile", parameters => new JsonFileLoger(parameters.Length > 0 ? parameters[0].Value ?? parameters[0].DefaultValue : "logging.log"));
		}

		public void Register(string code, Func<MethodParameterSetting[], ILoger> creator)
		{
			lock (creators)
			{
				creators[code] = creator;
			}
		}

		public ILoger CreateLoger(string code, params MethodParameterSetting[] parameters)
		{
			Func<MethodParameterSetting[], ILoger> creator;
			lock (creators)
			{
				if (code == null || !creators.TryGetValue(code, out creator))
				{
					throw new NotSupportedException("No loger is registered for the code '" + code + "'");
				}
			}
			return creator(parameters ?? new MethodParameterSetting[0]);
		}
	}
}
