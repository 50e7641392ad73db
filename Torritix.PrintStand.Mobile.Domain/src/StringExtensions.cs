/*
 * Provides case-insensitive word matching for search and turns three-part version strings into
 * comparable integers. Each part is padded to two digits and the parts are joined before parsing.
 * ToVersionNumber throws InvalidCastException on bad input, while TryToVersionNumber reports
 * failure through its return value and a -1 result.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain
{
	public static class StringExtensions
	{
			
		public static bool ContainsAny(this string str, IEnumerable<string> searchTerms)
		{
			// Both sides are lowercased for every term. An empty term list gives false here but
			// true in ContainsAll, and a null str throws.
			return searchTerms.Any (searchTerm => str.ToLower().Contains (searchTerm.ToLower()));
		}

		public static bool ContainsAll(this string str, IEnumerable<string> searchTerms)
		{
			// With no terms, All returns true, so any string matches.
			return searchTerms.All (searchTerm => str.ToLower().Contains (searchTerm.ToLower()));
		}

		/// <summary>
		/// Pads a one-digit part with a leading zero and passes longer parts through unchanged. For
		/// example, "1.10.3" becomes "01" + "10" + "03" = "011003", which parses to 11003.
		/// </summary>
		static string SanitizedVersionPart(string versionPart)
		{
			if (versionPart.Length == 1)
				return "0" + versionPart;
			else
				return versionPart;
		}
		
		public static int ToVersionNumber( this string versionString)
		{
			string sanitizedVersionNumberString = string.Empty;
			int sanitizedVersionNumberInt = 0;
			string [] components = versionString.Split('.');

			if (components.Length != 3)
				throw new InvalidCastException(string.Format("Can not Cast this {0} to a valid version number",versionString));

			foreach(string versionPart in components)
				sanitizedVersionNumberString+=SanitizedVersionPart(versionPart);

			// For example, "2.5.0" becomes "020500", which parses to 20500. A part that is not
			// made of digits fails the parse and falls through to the throw.
			if (int.TryParse(sanitizedVersionNumberString, out sanitizedVersionNumberInt))
				return sanitizedVersionNumberInt;
			
			throw new InvalidCastException(string.Format("Can not Cast this {0} to a valid version number",versionString));
		}
		
		public static bool TryToVersionNumber( this string versionString,out int versionNumber)
		{
			string sanitizedVersionNumberString = string.Empty;
			int sanitizedVersionNumberInt = 0;
			string [] components = versionString.Split('.');
			
			if (components.Length != 3)
			{
				// -1 marks failure both here and when parsing fails below.
				versionNumber = -1;
				return false;
			}
			
			foreach(string versionPart in components)
				sanitizedVersionNumberString+=SanitizedVersionPart(versionPart);
			
			if (int.TryParse(sanitizedVersionNumberString, out sanitizedVersionNumberInt))
			{
				versionNumber = sanitizedVersionNumberInt;
				return true;	
			}
			versionNumber = -1;
			return false;
		}
	}
}
