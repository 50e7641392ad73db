using System;
using Android.Content;

namespace MelteLio.Mobile.BravoTra.Activities.NewUI
{
	/// <summary>
	/// Passes on the connectivity broadcasts it is registered for.
	/// </summary>
	public class ConnectionListener : BroadcastReceiver
	{
		public event Action<Context, Intent> Receive;

		public override void OnReceive(Context context, Intent intent)
		{
			if (Receive != null)
			{
				Receive(context, intent);
			}
		}
	}
}
