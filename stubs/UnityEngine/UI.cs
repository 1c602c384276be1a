// Stand-in for the game engine's UI and platform modules (UnityEngine.UI, UnityEngine.Analytics,
// UnityEngine.SocialPlatforms): canvases, texts, images, buttons, sliders, analytics events and the
// social platform the sign-in package plugs into. Plain: nothing is drawn or sent anywhere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class RectTransform : Transform { }

    public static class Social
    {
        /// <summary>The platform in use; the sign-in package makes itself active.</summary>
        public static SocialPlatforms.ISocialPlatform Active;
        public static SocialPlatforms.ILocalUser localUser => Active?.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active?.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1f; }

    public class Selectable : Behaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float current;
        public float minValue, maxValue = 1f;
        /// <summary>Kept inside minValue..maxValue, as the engine's slider does.</summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    public static class Analytics
    {
        /// <summary>Events sent this run, kept in place of the analytics service.</summary>
        public static readonly List<(string name, IDictionary<string, object> data)> Sent = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            Sent.Add((name, data));
            return AnalyticsResult.Ok;
        }
    }
}
