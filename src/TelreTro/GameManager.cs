/*
 * Tracks the scene's prepared screens in two lists, one of open states and one of open popups, and
 * the last entry of each is current. Opening activates a prepared instance of the requested type
 * and moves it to the end of its list. Closing removes it from both lists and deactivates it.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelreTro
{
    /// <summary>
    /// Opens the scene's states and popups. The last opened of each is current; closing it makes
    /// the one below current again.
    /// </summary>
    public class GameManager : Base
    {
        public GameState[] states;
        public GameState[] popups;

        private readonly List<GameState> openStates = new List<GameState>();
        private readonly List<GameState> openPopups = new List<GameState>();

        public GameState CurrentState
        {
            get { return openStates.LastOrDefault(); }
        }

        public GameState CurrentPopup
        {
            get { return openPopups.LastOrDefault(); }
        }

        public T OpenState<T>() where T : GameState
        {
            return Open<T>(states, openStates);
        }

        public T OpenPopup<T>() where T : GameState
        {
            return Open<T>(popups, openPopups);
        }

        public T GetPopupInstance<T>() where T : GameState
        {
            return openPopups.OfType<T>().LastOrDefault();
        }

        private T Open<T>(GameState[] instances, List<GameState> open) where T : GameState
        {
            // First throws InvalidOperationException when no instance in the array is a T, and an
            // instance of a subclass of T also matches.
            T instance = instances.OfType<T>().First();
            // Removing before adding keeps each screen in the list only once, so reopening a
            // screen that is already open moves it to the top.
            open.Remove(instance);
            open.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        internal void Close(GameState state)
        {
            openStates.Remove(state);
            openPopups.Remove(state);
            state.gameObject.SetActive(false);
        }
    }
}
