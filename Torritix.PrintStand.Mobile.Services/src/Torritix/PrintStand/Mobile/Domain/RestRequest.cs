using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// One call to the PrintStand service, sent by PrintStandReponse: method, resource path, JSON
	/// body, and the cookie and header parameters.
	/// </summary>
	public class RestRequest
	{
		public RestRequest(Method method)
		{
			Method = method;
			Parameters = new List<Parameter>();
		}

		public Method Method { get; set; }

		/// <summary>
		/// The service making the call; errors are reported with it as sender.
		/// </summary>
		public IService Service { get; set; }

		public string Resource { get; set; }

		public DataFormat RequestFormat { get; set; }

		public object Body { get; set; }

		public List<Parameter> Parameters { get; private set; }

		public void AddBody(object body)
		{
			Body = body;
		}

		public void AddParameter(string name, object value, ParameterType type)
		{
			Parameters.Add(new Parameter { Name = name, Value = value, Type = type });
		}

		public void AddHeader(string name, string value)
		{
			AddParameter(name, value, ParameterType.HttpHeader);
		}
	}
}
