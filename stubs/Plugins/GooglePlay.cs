// Stand-in for the Google Play services plug-in (SA.Common.Pattern and the GooglePlay types): no
// Play services here. Connect answers connected; the player's icon is a blank placeholder.
using System;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new T();
                return _instance;
            }
        }
    }
}

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayPlayer
{
    public Texture2D icon;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public static GPConnectionState State { get; private set; }

    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        Singleton<GooglePlayManager>.Instance.player = new GooglePlayPlayer { icon = new Texture2D(96, 96) { name = "PlayerIcon" } };
        // The result event fires before Connect returns and always reports success; the real
        // plug-in signs in asynchronously and can fail.
        if (ActionConnectionResultReceived != null)
            ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public GooglePlayPlayer player;
}

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url)
    {
        Application.OpenURL(url);
    }
}

public static class TextureExtensions
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
