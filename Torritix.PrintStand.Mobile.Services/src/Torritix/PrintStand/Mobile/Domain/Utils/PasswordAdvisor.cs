/*
 * Password helpers. CheckStrength grades a password, IsValidPassword requires at least 8
 * characters, and IsValidRetypePassword compares two entries with case-sensitive equality.
 */
using System;
using System.Text.RegularExpressions;

namespace Torritix.PrintStand.Mobile.Domain.Utils
{
	public class PasswordAdvisor
	{
		public PasswordAdvisor()
		{
		}

        /// <summary>
        /// Under 1 character gives Blank, under 4 gives VeryWeak. Otherwise one point each for
        /// length 6 or more, 12 or more, a digit, mixed case and a listed symbol, giving 0–5.
        /// Example: "Abc123!" scores 4. A null password throws.
        /// </summary>
        public static PasswordScore CheckStrength(string password)
        {
            int score = 0;

            if (password.Length < 1)
                return PasswordScore.Blank;
            if (password.Length < 4)
                return PasswordScore.VeryWeak;

            if (password.Length >= 6)
                score++;
            if (password.Length >= 12)
                score++;
            if (Regex.IsMatch(password, @"\d+"))
                score++;
            if (Regex.IsMatch(password, @"[a-z]") && Regex.IsMatch(password, @"[A-Z]"))
                score++;
            if (Regex.IsMatch(password, @"[!@#\$%\^&\*\?_~\-\(\);\.\+:]+"))
                score++;

            return (PasswordScore)score;
        }

        public static bool IsValidPassword(string password)
        {
            bool isPasswordValid = true;
            if (String.IsNullOrEmpty(password) || password.Length < 8)
                isPasswordValid = false;
            return isPasswordValid;
        }

        public static bool IsValidRetypePassword(string password1, string password2)
        {
            bool isRetypeMatch = false;
            // A null password1 throws; a null password2 just gives false.
            if (password1.Equals(password2))
            {
                System.Console.WriteLine("Check Password and Retype password" +password1.Length);
                isRetypeMatch = true;
            }
            return isRetypeMatch;
        }
	}
}
