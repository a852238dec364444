/*
 * Debug keyboard tools driven by a per-frame call to m_Update: F8 toggles a pause, F9 runs one
 * update while paused, and F12 saves a PNG screenshot. Pausing goes through the TimescaleProvider
 * under a private key object, so these tools only add or remove their own pause. Single-step
 * relies on m_Update running every frame, because a pending step is paused again on the next call.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Briralio
{
    public static class ScreenshotManager
    {
        private const string SCREENSHOTS_FOLDER = "Screenshots";
        private const string SCREENSHOT_FILENAME_FORMAT = "Briralio v{0} {1}.png";
        private const string IMAGE_EXTENSION = ".png";

        /// <summary>
        /// The pending step is handled first, so one frame has run since the step began before
        /// pausing again. F8 and F9 work only when enableTimeStepping is true, while F12 always
        /// works.
        /// </summary>
        public static void m_Update(bool enableTimeStepping)
        {
            if (step)
            {
                step = false;
                if (!GetService().ContainsPauseSource(pauseSource))
                {
                    PauseToggle();
                }
            }

            if (enableTimeStepping)
            {
                if (Input.GetKeyDown(KeyCode.F8))
                {
                    PauseToggle();
                }
                else if (Input.GetKeyDown(KeyCode.F9))
                {    
                    Step();
                }
            }
            if (Input.GetKeyDown(KeyCode.F12))
            {
                SnapScreenshot();
            }
        }
        private static void PauseToggle()
        {
            if (GetService().ContainsPauseSource(pauseSource))
            {
                GetService().Resume(pauseSource); // direct wire here to allow for sound to play
            }
            else
            {
                GetService().Pause(pauseSource);
            }
        }
        /// <summary>
        /// The flag is set before unpausing, so the next m_Update call pauses again.
        /// </summary>
        private static void Step()
        {
            step = true;
            if (GetService().ContainsPauseSource(pauseSource))
            {
                PauseToggle();
            }
        }  
        private static void SnapScreenshot()
        {
            bool paused = GetService().ContainsPauseSource(pauseSource);

            // A paused game is stepped so that a frame renders, since
            // ScreenCapture.CaptureScreenshot writes the image at the end of a frame.
            if (paused)
            {
                Step();
            }

            string path = GetScreenshotsDirectory();

            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Screenshot, 1, 1);

            // Milliseconds in the timestamp keep names apart for shots taken within the same
            // second.
            string filename = string.Format(SCREENSHOT_FILENAME_FORMAT, VersionString, System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss-fff"));

            path = System.IO.Path.Combine(path, filename);

            ScreenCapture.CaptureScreenshot(path);
            screenshotCount++;

            Debug.Log("Exported screenshot to " + path);
        }

        private static TimescaleProvider GetService()
        {
            return ServiceLocator<TimescaleProvider>.GetService();
        }

        private static string GetScreenshotsDirectory()
        {
            // Combining with an empty string leaves just the relative folder name. The folder is
            // created under the process working directory, or left as is if it already exists, and
            // FullName turns it into an absolute path.
            string path = string.Empty;
            path = System.IO.Path.Combine(path, SCREENSHOTS_FOLDER);

            System.IO.Directory.CreateDirectory(path);
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
            return info.FullName;
        }

        private static string VersionString
        {
            get
            {
                return string.Format("{0}", Application.version);
            }
        }
        private static int screenshotCount = 0;
        /// <summary>
        /// Used only as an identity key, so the TimescaleProvider can tell this class's pause apart
        /// from pauses held by other sources.
        /// </summary>
        private static object pauseSource = new object();
        private static bool step = false;
    }
}
