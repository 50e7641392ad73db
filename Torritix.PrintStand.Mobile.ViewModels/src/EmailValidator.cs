using System;
using Torritix.PrintStand.Mobile.Domain.Utils;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// Null or empty values pass, so emptiness is left to NotEmpty, as in LengthRule.
	/// </summary>
	public class EmailValidator<T> : PropertyRule<T>
	{
		public EmailValidator ( string name , Func<T , object> prop ) : base ( name , prop )
		{
			Formatter = new MessageFormatter<T> ( "{0} is not a valid e-mail" , ( m , i ) => string.Format ( m , PropertyName ) );
		}
		
		public override void Validate ( T item )
		{
			var val = extractor ( item );
			
			if ( val != null && val.ToString() != string.Empty && !FormValidation.IsValidEmail ( val.ToString() ) )
				Messages.Add ( Formatter.GetMessage ( item ) );
		}
	}
}
