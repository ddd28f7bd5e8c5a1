/*
 * Walks the menus through Play commands and checks the printed scene: starting a game, the fade,
 * settings, pause and restart, speed controls, tooltips and camera movement.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void NewGameShowsTheHudWithTheTallyAndHidesTheMenu()
        {
            var play = new Play();
            Assert.Contains("[MainMenuCanvas]", play.Run("look"));

            var shown = play.Run("click newGameButton", "look");

            Assert.Contains("SHOW!", shown);
            Assert.Contains("[HUDCanvas]", shown);
            Assert.Contains("healthyText \"Healthy: 30\"", shown);
            Assert.Contains("infectedText \"Infected: 0\"", shown);
            Assert.Contains("deadText \"Dead: 0\"", shown);
            Assert.DoesNotContain("[MainMenuCanvas]", shown);
        }

        [Fact]
        public void MenuFadesInAndEscapeContinueSettingsRestartAndExitWork()
        {
            var play = new Play();
            // The fade graphic starts as opaque white and is transparent after 3.2 s, when the
            // main menu buttons are listed. Escape on the main menu leaves the menu open.
            Assert.Contains("image fadeGraphic fill 1.00 RGBA(1.00, 1.00, 1.00, 1.00)\n", play.Run("look"));
            Assert.Contains("alpha 0.00\n  button newGameButton\n  button settingsButton", play.Run("wait 3.2", "look"));
            Assert.Contains("[MainMenuCanvas]", play.Run("key Escape", "look"));

            var settings = play.Run("click settingsButton", "click vfxToggle", "look");
            Assert.Contains("slider musicSlider 0\n  slider fxSlider 0\n  button vfxToggle on\n  button backButton", settings);
            Assert.DoesNotContain("newGameButton", settings);
            Assert.Contains("button vfxToggle off", play.Run("click backButton", "click settingsButton", "look"));

            // Escape during play opens the pause menu with four buttons and hides the HUD. A
            // second Escape closes the menu, and Continue brings the HUD back.
            var playing = play.Run("click backButton", "click newGameButton", "key Escape", "look");
            Assert.Contains("button continueButton\n  button restartButton\n  button settingsButton\n  button exitGameButton", playing);
            Assert.DoesNotContain("newGameButton", playing);
            Assert.DoesNotContain("[HUDCanvas]", playing);
            Assert.DoesNotContain("[MainMenuCanvas]", play.Run("key Escape", "look"));
            Assert.Contains("[HUDCanvas]", play.Run("key Escape", "click continueButton", "look"));

            var tooltips = Object.FindObjectsOfType<TooltipCanvas>();
            var villager = Play.Villagers[0];
            // Restart with a zero wait rebuilds the village. The old villager compares false as
            // destroyed and 30 villagers exist again, while the single TooltipCanvas found earlier
            // is still alive.
            var restarted = play.Run("key Escape", "click restartButton", "wait 0", "look");
            Assert.Contains("button newGameButton", restarted);
            Assert.False(villager);
            Assert.Equal(30, Play.Villagers.Length);
            Assert.True(tooltips.Single());

            // game.Run's own result is read here, since Play.Run discards it, and the exit click
            // is expected to return false.
            Assert.False(play.game.Run("click exitGameButton"));
        }

        [Fact]
        public void SpeedButtonsKeysAndSpaceSetTheTimeScale()
        {
            var play = new Play();
            play.Run("click newGameButton");
            // Space pauses and then restores the last speed, 4. The final line shows that a number
            // key pressed while paused resumes at its speed: otherwise the second Space would
            // resume instead of pausing, and would not read 0.
            Assert.Contains("timescale 4", play.Run("click speedButton3", "look"));
            Assert.Contains("timescale 0", play.Run("key Space", "look"));
            Assert.Contains("timescale 4", play.Run("key Space", "look"));
            Assert.Contains("timescale 0", play.Run("click pauseButton", "look"));
            Assert.Contains("timescale 1", play.Run("click speedButton1", "look"));
            Assert.Contains("timescale 2", play.Run("key Alpha2", "look"));
            Assert.Contains("timescale 4", play.Run("key Alpha3", "look"));
            Assert.Contains("timescale 1", play.Run("key Alpha1", "look"));
            Assert.Contains("timescale 0", play.Run("key Space", "key Alpha2", "key Space", "look"));
        }

        [Fact]
        public void TooltipShowsBesideTheElementOnTheScreensSideAndClears()
        {
            var play = new Play();
            play.Run("click newGameButton");
            var box = Object.FindObjectsOfType<TooltipCanvas>().Single().tooltipBox;

            // The tooltip shows "Fastest" after 0.3 s with the box at x 840. Leaving the button
            // clears it to empty text at alpha 0.
            Assert.Contains("text tooltipText \"Fastest\"\n", play.Run("hover speedButton3", "wait 0.3", "look"));
            Assert.Equal(1240 - 160 - 240, box.position.x);
            var cleared = play.Run("leave speedButton3", "wait 0.3", "look");
            Assert.Contains("text tooltipText \"\" alpha 0.00", cleared);

            Assert.Contains("text tooltipText \"Start a new plague\"", play.Run("hover newPlagueButton1", "look"));
            // For the plague button the box sits at x 220 and fades in, below half alpha at once
            // and full after 0.3 s.
            Assert.Equal(60 + 160, box.position.x);
            Assert.True(box.GetComponent<Image>().crossFadeAlpha < 0.5f);
            play.Run("wait 0.3");
            Assert.Equal(1, box.GetComponent<Image>().crossFadeAlpha);
        }

        [Fact]
        public void CameraMovesInItsPlaneTurnsAndScrollsWithinItsClamps()
        {
            var play = new Play();
            var camera = Camera.main.transform;
            // One second of W puts z at -38, and one second of Shift+W moves it a further 60, to
            // 22. Ten seconds of Shift+D leave the camera 300 from the origin.
            play.Run("key W 1");
            Assert.Equal(-38, camera.position.z, 0);
            play.Run("key LeftShift+W 1");
            Assert.Equal(22, camera.position.z, 0);
            play.Run("key LeftShift+D 10");
            Assert.Equal(300, camera.position.magnitude, 0);

            // Dragging from (640, 360) to (940, 960) with button 1 turns the camera to yaw 20 and
            // pitch 60.
            play.Run("mouse 640 360", "wait 0", "mouse 940 960", "press 1");
            Assert.Equal(20, camera.rotation.eulerAngles.y, 1);
            Assert.Equal(60, camera.rotation.eulerAngles.x, 1);

            // A scroll of 100 each way, given 2 s to settle, leaves the height first at 140 and
            // then at 90.
            play.Run("scroll 100", "wait 2");
            Assert.Equal(140, camera.position.y, 1);
            play.Run("scroll -100", "wait 2");
            Assert.Equal(90, camera.position.y, 1);
        }
    }
}
