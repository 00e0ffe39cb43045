/*
 * Drives the camera-share button through the scene host twice, once in the default language and
 * once in Japanese. After both presses it checks the saved PNG, the two share calls read back from
 * console output, the controls shown again and time running at normal speed.
 */
using System;
using System.IO;
using Start;
using SocialConnector;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J27: the "Camera" button hides the controls, captures the screen and shares it with the tag.
    public class J27ScreenShotShareTests : GameTest
    {
        [Fact]
        public void CameraButtonCapturesPngSharesItAndBringsControlsBack()
        {
            SystemManager sm = LoadMainScene(() => MainScene.Root("ScreenShotShare").AddComponent<ScreenShotShare>());
            string png = Path.Combine(Application.persistentDataPath, "image.png");
            // Seeded with text so the check on the press frame can tell that the capture has not
            // written yet.
            File.WriteAllText(png, "old");
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Share calls appear as console lines starting with "SocialConnector.Share", so output
            // is captured for the whole run.
            Console.SetOut(log);
            try
            {
                HostInput.SetButton("Camera", true);
                Host.Step();
                HostInput.SetButton("Camera", false);
                // On the press frame the controls are already hidden but the file still holds
                // "old", so the capture comes on a later frame.
                Assert.False(sm.m_CanvasUserController.activeSelf);
                Assert.Equal("old", File.ReadAllText(png));
                Host.RunSeconds(1f);

                Localize.Instance.CurrentLanguage = "Japanese";
                HostInput.SetButton("Camera", true);
                Host.Step();
                HostInput.SetButton("Camera", false);
                Host.RunSeconds(1f);
            }
            finally
            {
                // Restored in finally so a failing assert does not leave the console redirected
                // for later tests.
                Console.SetOut(console);
            }
            byte[] bytes = File.ReadAllBytes(png);
            // The first four bytes are the PNG signature, so the seed text was replaced by a real
            // image.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes[..4]);
            string[] shares = Array.FindAll(log.ToString().Split('\n'), l => l.StartsWith("SocialConnector.Share"));
            Assert.Equal(2, shares.Length);
            Assert.Contains("text=\" #SAKURA_School_Simulator \"", shares[0]);
            Assert.Contains("text=\" #サクラスクールシミュレーター \"", shares[1]);
            Assert.Contains("image=\"" + Application.persistentDataPath + "/image.png\"", shares[1]);
            Assert.True(sm.m_CanvasUserController.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
