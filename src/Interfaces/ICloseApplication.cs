namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: closes the application.
    /// </summary>
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
