/*
 * Stream helpers that the mail and deposit code call: the whole content of a stream as bytes, and
 * the stream behind a StreamImageSource.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace XamarinTordaRioApp.Utils
{
    public static class StreamExtensions
    {
        public static byte[] ReadAllBytes(this Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static Task<Stream> GetStreamFromImageSourceAsync(this StreamImageSource source)
        {
            return source.Stream(CancellationToken.None);
        }
    }
}
