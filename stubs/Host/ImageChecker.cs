// Stand-in for the platform's IImageChecker: tells whether an image of that file name ships with the app,
// i.e. lies in the app's image folder (env TORDARIO_APP_IMAGES, default "Resources" beside the host).
using System;
using System.IO;
using XamarinTordaRioApp.Interfaces;

namespace TordaRioHost
{
    public class ImageChecker : IImageChecker
    {
        public static string Folder =>
            Environment.GetEnvironmentVariable("TORDARIO_APP_IMAGES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public bool DoesImageExist(string image)
        {
            return !string.IsNullOrEmpty(image) && File.Exists(Path.Combine(Folder, Path.GetFileName(image)));
        }
    }
}
