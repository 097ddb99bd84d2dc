/*
 * Picks the first connected Kinect sensor, enables its skeleton stream and a 640x480 30 fps color
 * stream, hooks their frame events to the hands tracer and image helper, then starts the sensor.
 * With no connected sensor the constructor returns early, leaving KinectImageHelper null.
 */
using Microsoft.Kinect;
using System;

namespace KinectInteraction {
    public class KinectHelper {
        private KinectSensor sensor;
        public KinectImageHelper KinectImageHelper;
        public HandsTracer HandsTracer = new HandsTracer();

        public KinectHelper() {
            sensor = GetKinectSensor();

            if (sensor == null) {
                return;
            }

            EnableStreams();
            // InitTracers must follow EnableStreams, because it subscribes KinectImageHelper,
            // which EnableStreams creates.
            InitTracers();

            sensor.Start();
        }

        private void EnableStreams() {
            sensor.SkeletonStream.Enable();
            sensor.ColorStream.Enable(ColorImageFormat.RgbResolution640x480Fps30);
            KinectImageHelper = new KinectImageHelper(sensor.ColorStream);
        }

        private KinectSensor GetKinectSensor() {
            foreach (KinectSensor kinectSensor in KinectSensor.KinectSensors) {
                if (kinectSensor.Status == KinectStatus.Connected) {
                    return kinectSensor;
                }
            }

            return null;
        }

        private void InitTracers() {
            sensor.SkeletonFrameReady += new EventHandler<SkeletonFrameReadyEventArgs>(HandsTracer.TraceHands);
            sensor.ColorFrameReady += new EventHandler<ColorImageFrameReadyEventArgs>(KinectImageHelper.SensorColorFrameReady);
        }

        /// <summary>
        /// Delegates to the sensor's coordinate mapper to convert a skeleton-space point into
        /// depth-image coordinates.
        /// </summary>
        public DepthImagePoint MapPointToDepthPoint(SkeletonPoint skeletonPoint, DepthImageFormat depthImageFormat) {
            return sensor.CoordinateMapper.MapSkeletonPointToDepthPoint(skeletonPoint, depthImageFormat);
        }
    }
}
