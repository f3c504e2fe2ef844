// Stand-in for the Rewired input library (outside add-on, not rebuilt): see README.md.
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Entry point of the input system. The game reads players through <see cref="players"/>; the
    /// host program and tests feed input through Press, SetAxis and Reset.
    /// </summary>
    public static class ReInput
    {
        private const int PlayerCount = 4;
        private static readonly PlayerHelper playerHelper = new PlayerHelper(PlayerCount);

        public static PlayerHelper players
        {
            get { return playerHelper; }
        }

        /// <summary>
        /// Presses a button once: GetButtonDown(button) of that player is true during the next
        /// frame only.
        /// </summary>
        public static void Press(int player, string button)
        {
            playerHelper.GetPlayer(player).Press(button);
        }

        /// <summary>Sets an axis; the value holds until it is set again.</summary>
        public static void SetAxis(int player, string axis, float value)
        {
            playerHelper.GetPlayer(player).SetAxis(axis, value);
        }

        /// <summary>Forgets every press, axis value and map setting of every player.</summary>
        public static void Reset()
        {
            playerHelper.ResetAll();
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> allPlayers = new List<Player>();
            private readonly Player systemPlayer = new Player(-1);

            internal PlayerHelper(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    allPlayers.Add(new Player(i));
                }
            }

            public int playerCount
            {
                get { return allPlayers.Count; }
            }

            /// <summary>The player with this id, or null if there is none.</summary>
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0 || playerId >= allPlayers.Count)
                {
                    return null;
                }
                return allPlayers[playerId];
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer)
            {
                List<Player> result = new List<Player>(allPlayers);
                if (includeSystemPlayer)
                {
                    result.Add(systemPlayer);
                }
                return result;
            }

            internal void ResetAll()
            {
                for (int i = 0; i < allPlayers.Count; i++)
                {
                    allPlayers[i].ResetState();
                }
                systemPlayer.ResetState();
            }
        }
    }
}
