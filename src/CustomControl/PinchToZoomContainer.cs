using System;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// Holds one photo of the full-screen gallery: two fingers zoom it in (up to 4x) around the point
    /// between them, the zoomed photo never leaves the frame, and zooming back out shows the whole photo.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        const double MaxScale = 4;
        double currentScale = 1;
        double startScale = 1;
        double xOffset = 0;
        double yOffset = 0;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            try
            {
                // Before layout there is no size to turn the ScaleOrigin fractions into points, so
                // updates are ignored.
                if (Content == null || Width <= 0 || Height <= 0)
                {
                    return;
                }
                switch (e.Status)
                {
                    case GestureStatus.Started:
                        // Read once per gesture: every Running step measures against these, not
                        // against the step before.
                        startScale = Content.Scale;
                        xOffset = Content.TranslationX;
                        yOffset = Content.TranslationY;
                        break;
                    case GestureStatus.Running:
                        // e.Scale is the change since the last update; it is added on at the start
                        // scale and kept within 1 to 4. Example: currentScale 2, startScale 2 and
                        // e.Scale 1.05 give 2.1.
                        currentScale = Math.Min(MaxScale, Math.Max(1, currentScale + (e.Scale - 1) * startScale));
                        // keep the content point under the fingers (ScaleOrigin, a fraction of the frame) where it is:
                        // the content scales around its centre, so move it by the origin's distance from the centre
                        double originX = e.ScaleOrigin.X * Width - Width / 2;
                        double originY = e.ScaleOrigin.Y * Height - Height / 2;
                        double ratio = currentScale / startScale;
                        // At scale s around the centre the content overhangs each side by size ×
                        // (s − 1) / 2. Example: Width 300 at 3x allows ±300, so the frame stays
                        // covered.
                        double limitX = Width * (currentScale - 1) / 2;
                        double limitY = Height * (currentScale - 1) / 2;
                        Content.TranslationX = Math.Min(limitX, Math.Max(-limitX, originX - ratio * (originX - xOffset)));
                        Content.TranslationY = Math.Min(limitY, Math.Max(-limitY, originY - ratio * (originY - yOffset)));
                        Content.Scale = currentScale;
                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        xOffset = Content.TranslationX;
                        yOffset = Content.TranslationY;
                        // Back at 1x the photo is re-centred so it fills the frame again.
                        if (currentScale <= 1)
                        {
                            Content.TranslationX = xOffset = 0;
                            Content.TranslationY = yOffset = 0;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions stop here and are written out, so none leaves the gesture handler.
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
