/*
 * Forwards each broadcast to the Receive subscribers with its context and intent unchanged. With
 * no subscribers the broadcast is dropped.
 */
using System;
using Android.Content;
using Android.OS;
using Torritix.PrintStand.Mobile;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;
using MelteLio.Mobile.BravoTra.Activities.NewUI;
namespace MelteLio.Mobile.BravoTra
{
    public class NotificationReciever:BroadcastReceiver
    {
        public event Action<Context,Intent> Receive;

        public override void OnReceive(Context context, Intent intent)
        {
            if (Receive!=null)
            {
                Receive(context, intent);
            }
        }
    }
}
