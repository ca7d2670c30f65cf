/*
 * Connects to Google Play Games at start and raises a game-wide event when the connection
 * succeeds. A separate indicator component shows the signed-in player's icon once the connection
 * is made.
 */
using UnityEngine;
using SA.Common.Pattern;
using Core;
using UnityEngine.UI;

namespace Services.GP
{
	public class ConnectToGP : SingletonMonoBehaviour<ConnectToGP>
	{
		private void Start()
		{
			GooglePlayConnection.ActionConnectionResultReceived += GooglePlayConnection_ActionConnectionResultReceived;
			Singleton<GooglePlayConnection>.Instance.Connect();	
		}

		private void GooglePlayConnection_ActionConnectionResultReceived(GooglePlayConnectionResult result)
		{
			if (result.IsSuccess)
			{
				EventManager.Instance.RaiseGooglePlayConnected();
			}
		}
	}
	
	public class GPConnectionIndicator : MonoBehaviour 
	{
		public Image icon;

		int i;


		void Update()
		{
			if(!icon)
			{
				return;
			}

			if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
			{
					
				// The sprite is set only once. Frames after that skip this step while the sprite
				// is non-null, and until the player icon exists the check repeats every frame.
				if(icon.sprite == null)
				{
					if(Singleton<GooglePlayManager>.Instance.player.icon != null) {
						icon.sprite = Singleton<GooglePlayManager>.Instance.player.icon.ToSprite();
					}
				}
					
				
			} 
			
		}
			
		
		
	}
}
