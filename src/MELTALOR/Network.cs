/*
 * Keeps one Network object alive across scene loads and offers a static check that reports true
 * when Unity sees a carrier-data or local-network route.
 */
using UnityEngine;

namespace MELTALOR
{
	public class Network : MonoBehaviour 
	{

		public static Network Instance;

		void Awake ( ) 
		{
			// The first instance claims Instance and survives scene loads; any later copy destroys
			// itself.
			if(Instance == null) 
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			} else 
			{
				Destroy(gameObject);
			}
		}

		public static bool IsConnected() 
		{
			bool connected = false;

			switch (Application.internetReachability)
			{
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					connected = true;
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					connected = true;
					break;
				case NetworkReachability.NotReachable:
					connected = false;
					break;
				default:
					connected = false;
					break;
				
			}
			return connected;
		}
	}


}
