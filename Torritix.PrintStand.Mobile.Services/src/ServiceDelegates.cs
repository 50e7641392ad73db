/*
 * Declares the event delegates and the enums shared by the services: HTTP methods, request
 * parameter kinds, purchase outcomes, response states and network reachability.
 */
using System.Collections.Generic;
using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Delegates and types, that uninstalled with services
	/// </summary>
	public delegate void PrintStandEventHandler (List<string> messages, string status);
	/// <summary>
	/// A generic callback that receives the sender and typed arguments for a finished service call.
	/// </summary>
	public delegate void OnServiceCallFinished<T> (object sender, ServiceCallFinishedEventArgs<T> args);

	public enum Method
	{
		GET,
		POST,
		PUT,
		DELETE,
		HEAD,
		OPTIONS,
		PATCH
	}

	public enum ParameterType
	{
		Cookie,
		GetOrPost,
		UrlSegment,
		HttpHeader,
		RequestBody
	}

	/// <summary>
	/// The explicit values run from 0 to 3, so a Success status is equal to the integer 0.
	/// </summary>
	public enum PurchaseCompletionStatus 
	{ 
		Success = 0, 
		Error = 1, 
		AlreadyPurchased = 2,
		Consumed = 3,
	}

	public enum ResponseStatus 
	{ 
		None, 
		Completed, 
		Error, 
		TimedOut, 
		Aborted 
	}

	/// <summary>
	/// Because NotReachable is 0, a NetworkStatus that is left uninitialised reads as NotReachable.
	/// </summary>
	public enum NetworkStatus 
	{ 
		NotReachable = 0, 
		ReachableViaCarrierDataNetwork, 
		ReachableViaWiFiNetwork 
	}

}
