namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: tells whether an image with the given file name is already on the device.
    /// </summary>
    public interface IImageChecker
    {
        bool DoesImageExist(string image);
    }
}
