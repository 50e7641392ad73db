using System;
using System.Collections.Generic;
using Android.App;
using MelteLio.Mobile.BravoTra.Activities;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra
{
	public static class AdapterFactory
	{
		/// <summary>
		/// Picks the concrete adapter by exact match on T, so the casts back to
		/// TorritixBaseAdapter&lt;T&gt; succeed. A subclass of Category, Publication or Issue does
		/// not match and ends in NotImplementedException.
		/// </summary>
		public static TorritixBaseAdapter<T> CreateAdapter<T>( Activity context, Func<IEnumerable<T>> dataProvider )
		{
			Type type = typeof( T );

			if ( type.Equals( typeof( Category ) ) )
			{
				var provider = dataProvider as Func<IEnumerable<Category>>;
				return new CategoriesListAdapter( context, provider ) as TorritixBaseAdapter<T>;
			}
			
			if ( type.Equals( typeof( Publication ) ) )
			{
				var provider = dataProvider as Func<IEnumerable<Publication>>;
				return new PublicationsListAdapter( context, provider ) as TorritixBaseAdapter<T>;
			}

			if( type.Equals( typeof( Issue ) ) )
			{
				var provider = dataProvider as Func<IEnumerable<Issue>>;
				return new IssuesListAdapter(context, provider) as TorritixBaseAdapter<T>; 
			}

			throw new NotImplementedException();
		}
	}
}
