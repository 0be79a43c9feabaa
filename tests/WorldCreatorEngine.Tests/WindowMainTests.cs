using System.IO;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Security;
using Xunit;

namespace WorldCreatorEngine.Tests
{
    public class WindowMainTests : Editor
    {
        [Fact]
        public void OpeningTheWindowDrawsTheLicencePromptAndNothingBehindIt()
        {
            var screen = Host.OnGUI(Window);

            Assert.Contains(screen, line => line.Contains("No License File Found"));
            Assert.Contains("Invoice ID:", screen);
            Assert.Contains("[Check Invoice ID]", screen);
            Assert.DoesNotContain("[Generate]", screen);
            Assert.DoesNotContain("[Open/Import]", screen);
            Assert.False(File.Exists(Application.dataPath + SerialValidator.PathToLicenseFile));
        }
    }
}
