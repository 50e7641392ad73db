using System;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ErrorEventArgs :EventArgs
	{
		private Exception exception;

		public Exception ex {
			get
			{
				return this.exception;
			}
			set
			{
				this.exception =  value;
			}
		}
		//if Throw is set then during set exception is thrown 
		//to make it possible to put this way in body
		public bool Throw
		{
			// Setting Throw to false does nothing; setting it to true throws the stored exception
			// immediately.
			set{if(value){throw ex;}}
		}
	}
}
