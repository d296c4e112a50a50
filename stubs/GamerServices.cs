// Stand-in for the console's guide, billing and sign-in services (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have. Nothing here is rebuilt: the game is always unpaid (trial), nobody is
// signed in, and a message box is answered at once with no button chosen. Only a test's own call
// (through the internal members) may make the game paid, sign a profile in or choose a button.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { Error }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;
        public static bool SimulateTrialMode { get; set; }
        public static bool IsVisible => false;

        /// <summary>The button that every message box answers with; null is backing out.</summary>
        internal static int? MessageBoxAnswer { get; set; }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("[message box] " + title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            var result = new MessageBoxResult(state, MessageBoxAnswer);
            callback?.Invoke(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).Button;
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("[sign-in] panel for " + paneCount + " profile(s)" + (onlineOnly ? ", online only" : ""));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("[marketplace] opened for " + player);
        }

        private sealed class MessageBoxResult : IAsyncResult
        {
            public MessageBoxResult(object state, int? button) { AsyncState = state; Button = button; }
            public int? Button { get; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => null;
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public sealed class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public sealed class SignedInGamerCollection
    {
        private readonly Dictionary<PlayerIndex, Gamer> gamers = new Dictionary<PlayerIndex, Gamer>();

        public Gamer this[PlayerIndex index] => gamers.TryGetValue(index, out Gamer gamer) ? gamer : null;

        internal void SignIn(PlayerIndex index, bool allowPurchaseContent)
        {
            var gamer = new Gamer();
            gamer.Privileges.AllowPurchaseContent = allowPurchaseContent;
            gamers[index] = gamer;
        }
    }
}
