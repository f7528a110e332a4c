/*
 * Reports whether the device has a network route, by carrier data or local network, based on
 * Unity's reachability value.
 */
using UnityEngine;

public static class Reachability {
	public static bool IsReachable() {
		switch (Application.internetReachability) 
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.NotReachable:
		default:
			return false;
		}
	}
}
