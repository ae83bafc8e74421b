using Services;
using UnityEngine;

namespace Game.Manager {
    public enum ScreenType { GameScreen, PauseScreen, GameOverScreen }

    public enum GameMode { Blocked, Playing }

    /// <summary>
    /// Holds the screen, the mode and the three services. Each open call sets the screen, shows
    /// its own UI panel and hides the other two.
    /// </summary>
    public class Manager : MonoBehaviour {
        public ScreenType gameScreen;
        public GameMode gameMode;
        public GameObject playTimeUI;
        public GameObject pauseUI;
        public GameObject gameOverUI;
        public Analytics analytics = new Analytics ();
        public Advertisement advertisiment = new Advertisement ();
        public SocialPlatforms social_platforms = new SocialPlatforms ();

        public void openPlayTimeUI () {
            OpenScreen (ScreenType.GameScreen, playTimeUI);
        }

        public void openPauseUI () {
            OpenScreen (ScreenType.PauseScreen, pauseUI);
        }

        public void openGameOverUI () {
            OpenScreen (ScreenType.GameOverScreen, gameOverUI);
        }

        private void OpenScreen (ScreenType screen, GameObject panel) {
            gameScreen = screen;
            playTimeUI.SetActive (panel == playTimeUI);
            pauseUI.SetActive (panel == pauseUI);
            gameOverUI.SetActive (panel == gameOverUI);
        }
    }
}
