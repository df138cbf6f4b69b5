namespace XamarinTordaRioApp.Interfaces
{
    /// <summary>
    /// Platform service: measures the width that a text takes on screen.
    /// </summary>
    public interface ITextWidth
    {
        double calculateWidth(string text);
    }
}
