/*
 * One menu entry with a numeric ID and Image, Etiqueta and Url strings.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListMenuOptions
    {
        public int Id { get; set; }
        public string Image { get; set; }
        public string Etiqueta { get; set; }
        public string Url { get; set; }
    }
}
