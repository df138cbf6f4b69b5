/*
 * Image subtype that sizes itself to the image's natural aspect ratio within the layout
 * constraints, instead of using the base measurement.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Renderers
{
    class ImageFitEffect : Image
    {
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Measures with no limits to get the natural size; aspect is natural width over
            // height.
            var sizeRequest = base.OnMeasure(double.PositiveInfinity, double.PositiveInfinity);
            var aspect = sizeRequest.Request.Width / sizeRequest.Request.Height;

            if (double.IsInfinity(heightConstraint))
            {
                if (double.IsInfinity(widthConstraint))
                {
                    // With both sides unbounded, the natural size is used as is.
                    widthConstraint = sizeRequest.Request.Width;
                    heightConstraint = sizeRequest.Request.Height;
                }
                else
                {
                    // Only the width is bounded, so the height follows the ratio: a natural
                    // 200x100 at width 300 gives 300x150.
                    heightConstraint = widthConstraint * sizeRequest.Request.Height / sizeRequest.Request.Width;
                }
            }
            else
            {
                if (double.IsInfinity(widthConstraint))
                {
                    widthConstraint = heightConstraint * sizeRequest.Request.Width / sizeRequest.Request.Height;
                }
                else
                {
                    var constraintAspect = widthConstraint / heightConstraint;
                    // Both sides are bounded, so scale by whichever side reaches its limit first.
                    // A natural 200x100 (aspect 2) in 300x300 (aspect 1) gives 2 >= 1, so the
                    // scale is 300/200 = 1.5 and the result is 300x150.
                    var scale = aspect >= constraintAspect ? widthConstraint / sizeRequest.Request.Width : heightConstraint / sizeRequest.Request.Height;
                    widthConstraint = sizeRequest.Request.Width * scale;
                    heightConstraint = sizeRequest.Request.Height * scale;
                }
            }

            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }
    }
}
