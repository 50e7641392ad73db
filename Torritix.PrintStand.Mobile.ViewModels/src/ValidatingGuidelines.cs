/*
 * A small fluent validation framework. RuleFor returns a RuleBuilder. Modifier extensions such as
 * InRuleSet, When, WithName and WithMessage store settings on the builder. A terminal check such
 * as NotEmpty or Length then creates the PropertyRule, copies those settings onto it and registers
 * it with the validator in one step. Because terminal calls return void, modifiers must come
 * first, and each builder yields one rule. Validate runs the registered rules in order, filtered
 * by rule set and condition, and gathers the failure messages into a ValidationResult.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// Modifiers return the same builder so calls can chain. They only record settings, which Build
	/// applies later.
	/// </summary>
	public static class RuleExtensions
	{
		public static RuleBuilder<T> InRuleSet<T> ( this RuleBuilder<T> builder , string ruleSet )
		{
			builder.RuleSet = ruleSet;
			
			return builder;
		}
		
		/// <summary>
		/// The condition is tested per item in Validate; when it is false, the rule is skipped and
		/// adds no message.
		/// </summary>
		public static RuleBuilder<T> When<T> ( this RuleBuilder<T> builder , Func<T , bool> condition )
		{
			builder.Condition = condition;
			return builder;
		}
	
		/// <summary>
		/// Build localizes this name and makes it the rule's PropertyName, which several default
		/// messages display.
		/// </summary>
		public static RuleBuilder<T> WithName<T> ( this RuleBuilder<T> builder , string name )
		{
			builder.Name = name;
			return builder;
		}
		
		/// <summary>
		/// The formatter gets the localized format and the validated item, as in (f, k) =&gt;
		/// string.Format(f, k.Email).
		/// </summary>
		public static RuleBuilder<T> WithMessageWithArgs<T> ( this RuleBuilder<T> builder , string format , Func<string, T , string> formatter )
		{
			builder.Formatter = new MessageFormatter<T> ( format , formatter );
			
			return builder;
		}
		
		/// <summary>
		/// Fixed text: the formatter returns the localized message and ignores the item.
		/// </summary>
		public static RuleBuilder<T> WithMessage<T> ( this RuleBuilder<T> builder , string message )
		{
			builder.Formatter = new MessageFormatter<T> ( message , ( m , k ) => m );
			
			return builder;
		}
	}
	
	/// <summary>
	/// Each terminal check builds its rule from the builder's current Name and Property and
	/// registers it at once through Build.
	/// </summary>
	public static class PropertyValidators
	{
		public static void NotEmpty<T> ( this RuleBuilder<T> builder )
		{
			builder.SetRule ( new NotEmptyPropertyRule<T> ( builder.Name , builder.Property ) );
			builder.Build();
		}
		
		public static void Length<T> ( this RuleBuilder<T> builder , int min , int max )
		{
			builder.SetRule ( new LengthRule<T> ( builder.Name  , builder.Property , min , max ) );
			builder.Build();
		}
		
		public static void Equal<T> ( this RuleBuilder<T> builder , object value )
		{
			builder.SetRule ( new EqualValidator<T> ( builder.Name , builder.Property , value ) );
			builder.Build();
		}
		
		public static void IsEmail<T> ( this RuleBuilder<T> builder )
		{
			builder.SetRule ( new EmailValidator<T> ( builder.Name , builder.Property ) );
			builder.Build();
		}
		
		/// <summary>
		/// Meant for checks that span several properties: the function receives the whole item, and
		/// the extracted property is not used.
		/// </summary>
		public static void Validator<T> ( this RuleBuilder<T> builder , Func<T ,bool> validationFunc )
		{
			builder.SetRule ( new Validator<T> ( builder.Name , builder.Property , validationFunc ) );
			builder.Build();
		}
	}
	
	public abstract class AbstractValidator<T> 
	{
		/// <summary>
		/// Rules are kept in registration order, which is also the order of the messages in a
		/// result.
		/// </summary>
		private List< PropertyRule<T>> rules = new List<PropertyRule<T>>();
	
		protected AbstractValidator ()
		{
			
		}
		
		/// <summary>
		/// The name is localized here before it reaches the builder.
		/// </summary>
		public RuleBuilder<T> RuleFor (string name , Func<T , object> property ) 
		{
			return new RuleBuilder<T> ( this , name.Localized() , property );
		}
		
		public void AddRule ( PropertyRule<T> rule )
		{
			rules.Add ( rule );
		}
		
		/// <summary>
		/// A null ruleSet runs every rule, whatever its set. A named set runs only the rules with
		/// exactly that set, so rules without a set are then skipped. For example, Validate(model,
		/// "Screen1") runs only rules placed in "Screen1".
		/// </summary>
		public ValidationResult Validate ( T item , string ruleSet = null )
		{
			ValidationResult result = new ValidationResult ();
			
			foreach ( var rule in rules )
			{
				if ( ( ruleSet == null || ruleSet == rule.RuleSet ) && rule.IsConditionSatisfied ( item ) )
				{
					// Rules keep their Messages list between calls, so it is cleared before each
					// run; otherwise a second Validate would repeat earlier messages.
					rule.Messages.Clear ();
					rule.Validate ( item );
					
					// A failed rule adds all of its messages; a result with no messages counts as
					// valid.
					if ( !rule.IsValid )
						result.Messages.AddRange ( rule.Messages );
				}
			}
						
			return result;
		}
		
	}
	
	/// <summary>
	/// Base for one check on one value, which extractor pulls from the item. Subclasses implement
	/// Validate and record failures by adding to Messages.
	/// </summary>
	public abstract class PropertyRule<T> 
	{
		private MessageFormatter<T> formatter;
	
		private List<string> messages;
	
		protected string name;
	
		private string ruleSet;
 
		protected Func<T,object> extractor;
		
		private Func<T,bool> condition;
		
		public abstract void Validate ( T item );
		
		public MessageFormatter<T> Formatter 
		{
			get { return formatter; }
			set { formatter = value; }
		}
				
		public List<string> Messages 
		{
			get { return messages; }
			protected set { messages = value; }
		}
		
		public string PropertyName 
		{
			get { return name; } 
			set { name = value; }
		}
				
		/// <summary>
		/// Valid only while no message has been added since the messages were last cleared.
		/// </summary>
		public virtual bool IsValid 
		{
			get { return Messages.Count == 0; }
		}
		
		public string RuleSet 
		{
			get { return ruleSet; }
			set { ruleSet = value; }
		}

		public Func<T , bool> Condition 
		{
			get { return condition; }
			set { condition = value; }
		}

		public PropertyRule ( string name , Func<T , object> property , Func<T , bool> condition = null )
		{
			PropertyName = name;
			Messages = new List<string>();
			extractor = property;
			// A rule built without When gets an always-true condition, so it always runs.
			Condition = condition ?? ( k => true );
		}
		
		public bool IsConditionSatisfied ( T item )
		{
			return Condition ( item );
		}
		
	}
	
	/// <summary>
	/// Collects the settings for one rule between RuleFor and the terminal check. SetRule must be
	/// called before Build, because Build reads the rule.
	/// </summary>
	public class RuleBuilder<T>
	{
		public string Name;
	
		public Func<T , object> Property;
	
		public string RuleSet;
		
		public AbstractValidator<T> Holder;
		
		private PropertyRule<T> rule;
		
		private MessageFormatter<T> formatter;

		public MessageFormatter<T> Formatter 
		{
			get { return formatter; }
			set { formatter = value; }
		}

		Func<T , bool> condition;

		public Func<T , bool> Condition 
		{
			get { return condition; }
			set { condition = value; }
		}

		public RuleBuilder ( AbstractValidator<T> holder , string name , Func<T , object> property )
		{
			Holder = holder;
			Name = name;
			Property = property;
		}
		
		public void SetRule ( PropertyRule<T> rule ) 
		{
			this.rule = rule;
		}
		
		/// <summary>
		/// Build copies RuleSet, Name, Formatter and a When condition onto the rule.
		/// </summary>
		public void Build ()
		{
			// This is assigned even when null, which leaves the rule outside every named set.
			rule.RuleSet = RuleSet;			
			
			if ( Name != null )
				rule.PropertyName = Name.Localized();
				
			// Only overrides the rule's own default message when WithMessage or
			// WithMessageWithArgs was called first.
			if ( Formatter != null )
				rule.Formatter = Formatter;
				
			if ( Condition != null )
				rule.Condition = Condition;
				
			// Until this call the rule exists but is never run by Validate.
			Holder.AddRule( rule );
		}
	}
	
	/// <summary>
	/// Holds the messages gathered by one Validate call; IsValid is true when none were added.
	/// </summary>
	public class ValidationResult 
	{ 
		public ValidationResult ()
		{
			Messages = new List<string>();
		}
	
		private List<string> messages;
	
		public List<string> Messages 
		{
			get { return messages; }
			set { messages = value; }
		}
				
		public bool IsValid 
		{
			get { return Messages.Count == 0; }
		}
		
	}
	
	/// <summary>
	/// Pairs a format string with a function that turns that string and the validated item into a
	/// message.
	/// </summary>
	public class MessageFormatter<T> 
	{
		private string format;
	
		private Func<string , T , string> formatterFunc;
		
		public Func<string , T , string> FormatterFunc  
		{
			get { return formatterFunc; }
			set { formatterFunc = value; }
		}
		
		public string Format 
		{
			get { return format; }
			set { format = value; }
		}
		
		public MessageFormatter ( string format , Func<string , T , string> formatterFunc )
		{
			// The format is localized once, here, and GetMessage passes this localized text to the
			// function.
			Format = format.Localized(); 
			FormatterFunc = formatterFunc;
		}
		
		public string GetMessage ( T item ) 
		{
			return FormatterFunc ( Format , item );
		}
		
		/// <summary>
		/// Returns the message exactly as given, ignoring the localized Format.
		/// </summary>
		public static MessageFormatter<T> StaticFormatter ( string message ) 
		{
			return new MessageFormatter<T> ( message , ( a , b ) => message );
		}
		
		public static MessageFormatter<T> StaticFormatterWithArgs ( string message , params object[] args) 
		{
			// The args are captured now and applied with string.Format on each GetMessage; this
			// also ignores the localized Format.
			return new MessageFormatter<T> ( message , ( a , b ) => string.Format ( message , args ) );
		}
	}
	
	/// <summary>
	/// Luhn checksum check on a card number, read through ToString; a null value passes.
	/// </summary>
	public class CreditCardValidator<T> : PropertyRule<T>
	{
		public CreditCardValidator (string name , Func<T , object> prop ) : base ( name , prop )
		{
			Formatter = new MessageFormatter<T> ( "Invalid Credit Card Number for {0}" , ( f , i ) => string.Format ( f , PropertyName ) );
		}
		
		public override void Validate ( T context )
		{
			var val = extractor ( context );
			
			if ( val == null )
				return;
			
			var str = val.ToString();
			
			
			// Dashes are removed so that numbers written in dash-separated groups are accepted.
			str = str.Replace ( "-" , string.Empty );
			
			int CheckSum = 0;
			bool odd = false;
           

			// Starting from the rightmost digit, every second digit is doubled. Any non-digit
			// fails at once with a single message.
			foreach (char c in str.Reverse())
			{
			    if (!char.IsDigit(c)) 
			    { 
			        Messages.Add ( Formatter.GetMessage ( context ) );
			        return; 
			    }
			
	            int n = (c - '0') * (odd ? 2 : 1);
	            odd = !odd;
	            // Adds the decimal digits of n, so a doubled 8 (16) adds 1 + 6 = 7.
	            while (n > 0)
	            {
	                CheckSum += n % 10;
	                n /= 10;
	            }
	        }
	        // Example: "18" reversed gives 8, then 1 doubled to 2, for a sum of 10, so it passes.
	        // An empty string sums to 0 and also passes.
	        if ( CheckSum % 10 != 0 )
			{
				Messages.Add ( Formatter.GetMessage ( context ) );
			}
		}
	}
	/// <summary>
	/// Fails unless the expected value equals the extracted one, using the expected value's Equals.
	/// </summary>
	public class EqualValidator<T> : PropertyRule<T>
	{
		private object valueToCompare;

		public object ValueToCompare 
		{
			get { return valueToCompare; }
			set { valueToCompare = value; }
		}
	
		public EqualValidator ( string name , Func<T , object> prop , object valueToCompare ) : base ( name , prop )
		{
			ValueToCompare = valueToCompare;
			
			// The message shows the actual extracted value first, then the expected one.
			Formatter = new MessageFormatter<T> ( "{0} should be equal to {1}" , ( m , i ) => string.Format ( m , extractor ( i ) , valueToCompare ) );
		}
		
		public override void Validate ( T context )
		{
			var val = extractor ( context );
			var eq = ValueToCompare.Equals ( val );
			
			if ( !eq )
				Messages.Add ( Formatter.GetMessage ( context ) );
		}
	
	}
	public class Validator<T> : PropertyRule<T>
	{
		Func<T,bool> validationFunc;

		private Func<T,bool> ValidationFunc 
		{
			get { return validationFunc; }
			set { validationFunc = value; }
		}
		
		public Validator ( string name , Func<T,object> prop , Func<T , bool> validationFunc ) : base ( name , prop )
		{
			ValidationFunc = validationFunc;
			// The message uses PropertyName, so a name set through WithName shows up in it.
			Formatter = new MessageFormatter<T> ( "{0} is Not Valid".Localized() , ( m , i ) => string.Format ( m , PropertyName ) );
		}
		
		public override void Validate ( T context )
		{
			// Pass or fail depends only on the function's result for the whole item.
			if ( !ValidationFunc ( context) )
				Messages.Add ( Formatter.GetMessage ( context ) );
		}
	}
	
	
	/// <summary>
	/// Checks the length of the string form against inclusive bounds: with 8 and 20, lengths 8 and
	/// 20 pass and 7 fails.
	/// </summary>
	public class LengthRule<T> : PropertyRule<T>
	{
		int minLength;

		public int MinLength 
		{
			get { return minLength; }
			set { minLength = value; }
		}
		
		int maxLength;

		public int MaxLength 
		{
			get { return maxLength; }
			set { maxLength = value; }
		}


		public LengthRule (string name , Func<T,object> property  , int min , int max ) : base ( name , property )
		{
			MinLength = min;
			MaxLength = max;
			
			Formatter = new MessageFormatter<T> ( "{0} should have length between {1} and {2}".Localized() , ( m , i ) => string.Format ( m , PropertyName , MinLength , MaxLength ) );
		}
		
		public override void Validate ( T item )
		{
			var val = extractor ( item );
			string asString = string.Empty;
			
			// Null and empty strings pass here, leaving absence to NotEmpty. So an empty password
			// gets one message, not two.
			if ( val == null )
				return;
			
			if ( val is string && val.ToString() == string.Empty )
				return;
			
			// Values that are not strings are measured by their ToString text.
			asString = val.ToString();
			
			if ( asString.Length < minLength || asString.Length > maxLength )
			{
				Messages.Add ( Formatter.GetMessage ( item ) );
			}
		}
	}
	
	/// <summary>
	/// Fails on null or an empty string; whitespace-only strings pass, and so does any non-null
	/// value that is not a string.
	/// </summary>
	public class NotEmptyPropertyRule<T> : PropertyRule<T>
	{
		public NotEmptyPropertyRule (string name , Func<T , object> extractor ) : base ( name , extractor )
		{
			// The message text is built from the name passed here, not from the PropertyName that
			// Build sets later.
			Formatter = MessageFormatter<T>.StaticFormatterWithArgs ( "{0} should not be empty".Localized() , name );
		}
		
		public override void Validate ( T item )
		{
			var val = extractor ( item );
			
			
			if ( val == null || val is string && string.IsNullOrEmpty ( val as string ) )				
				Messages.Add ( Formatter.GetMessage ( item ) );
		}
	}
}
