/*
 * Extension method that checks an email against one pattern. The local part has no leading,
 * trailing or doubled dots, and the domain needs two or more labels that start with a letter.
 */
using System;
using System.Text.RegularExpressions;

namespace Torritix.PrintStand.Mobile.Domain.Utils
{
    public static class FormValidation
    {
        public static Boolean IsValidEmail(this string email)
        {
            Regex myRegex = new Regex(@"^[-!#$%&'*+/0-9=?A-Z^_a-z{|}~](\.?[-!#$%&'*+/0-9=?A-Z^_a-z{|}~])*@[a-zA-Z](-?[a-zA-Z0-9])*(\.[a-zA-Z](-?[a-zA-Z0-9])*)+$");
            return myRegex.IsMatch(email);
        }
        
    }
}
