/*
 * Keeps one buffer for the latest color frame's pixel data, sized from the stream at construction,
 * and raises KinectImageChanged after each frame is copied in.
 */
using Microsoft.Kinect;
using System;

namespace KinectInteraction {
    public class KinectImageHelper {

        public byte[] Image { get; set; }

        public event Action KinectImageChanged;

        public int FrameWidth {
            get; private set;
        }

        public int FrameHeight {
            get; private set;
        }

        public KinectImageHelper(ColorImageStream imageStream) {
            FrameHeight = imageStream.FrameHeight;
            FrameWidth = imageStream.FrameWidth;
            Image = new byte[imageStream.FramePixelDataLength];
        }

        public void SensorColorFrameReady(object sender, ColorImageFrameReadyEventArgs e) {
            using (ColorImageFrame imageFrame = e.OpenColorImageFrame()) {
                if (imageFrame == null) {
                    return;
                }

                // The same array is overwritten every frame, so readers of Image only ever see the
                // newest pixels.
                imageFrame.CopyPixelDataTo(Image);
                if(KinectImageChanged != null) {
                    KinectImageChanged();
                }
            }
        }
    }
}
