namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: tells whether the app's notification channel is enabled.
    /// </summary>
    public interface IChannelNotifications
    {
        bool isChannelEnabled();
    }
}
