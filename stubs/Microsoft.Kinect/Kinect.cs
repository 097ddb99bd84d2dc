// Stand-in for the Kinect for Windows SDK 1.x (Microsoft.Kinect): no device can be had here, so a caller
// plugs sensors in and sends them skeleton and colour frames; only the members KinectInteraction calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Kinect {
    public enum KinectStatus { Undefined, Disconnected, Connected, NotPowered }
    public enum ColorImageFormat { Undefined, RgbResolution640x480Fps30 }
    public enum DepthImageFormat { Undefined, Resolution640x480Fps30, Resolution320x240Fps30, Resolution80x60Fps30 }
    /// <summary>
    /// Only the two hands are here, where the SDK's JointType names twenty joints.
    /// </summary>
    public enum JointType { HandLeft, HandRight }
    public enum JointTrackingState { NotTracked, Inferred, Tracked }
    public enum SkeletonTrackingState { NotTracked, PositionOnly, Tracked }

    public struct SkeletonPoint {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct DepthImagePoint {
        public int X { get; set; }
        public int Y { get; set; }
        public int Depth { get; set; }
    }

    public struct Joint {
        public SkeletonPoint Position { get; set; }
        public JointTrackingState TrackingState { get; set; }
    }

    public class JointCollection {
        private readonly Joint[] joints = new Joint[Enum.GetValues<JointType>().Length];

        public Joint this[JointType type] {
            get { return joints[(int)type]; }
            set { joints[(int)type] = value; }
        }
    }

    public class Skeleton {
        public SkeletonTrackingState TrackingState { get; set; }
        public JointCollection Joints { get; } = new JointCollection();
    }

    public class SkeletonFrame : IDisposable {
        private readonly Skeleton[] skeletons;

        public SkeletonFrame(Skeleton[] skeletons) {
            this.skeletons = skeletons;
        }

        /// <summary>
        /// The count of skeletons the caller sent, one per KinectHands frame; the SDK's frames
        /// always hold six.
        /// </summary>
        public int SkeletonArrayLength => skeletons.Length;

        public void CopySkeletonDataTo(Skeleton[] skeletonData) {
            skeletons.CopyTo(skeletonData, 0);
        }

        public void Dispose() { }
    }

    public class ColorImageFrame : IDisposable {
        private readonly byte[] pixels;

        public ColorImageFrame(byte[] pixels) {
            this.pixels = pixels;
        }

        public void CopyPixelDataTo(byte[] pixelData) {
            pixels.CopyTo(pixelData, 0);
        }

        public void Dispose() { }
    }

    public class SkeletonFrameReadyEventArgs : EventArgs {
        private readonly SkeletonFrame frame;

        public SkeletonFrameReadyEventArgs(SkeletonFrame frame) {
            this.frame = frame;
        }

        public SkeletonFrame OpenSkeletonFrame() => frame;
    }

    public class ColorImageFrameReadyEventArgs : EventArgs {
        private readonly ColorImageFrame frame;

        public ColorImageFrameReadyEventArgs(ColorImageFrame frame) {
            this.frame = frame;
        }

        public ColorImageFrame OpenColorImageFrame() => frame;
    }

    public class SkeletonStream {
        public bool IsEnabled { get; private set; }

        public void Enable() {
            IsEnabled = true;
        }
    }

    public class ColorImageStream {
        public bool IsEnabled { get; private set; }
        public int FrameWidth { get; private set; }
        public int FrameHeight { get; private set; }
        public int FramePixelDataLength => FrameWidth * FrameHeight * 4;

        public void Enable(ColorImageFormat format) {
            IsEnabled = format == ColorImageFormat.RgbResolution640x480Fps30;
            FrameWidth = IsEnabled ? 640 : 0;
            FrameHeight = IsEnabled ? 480 : 0;
        }
    }

    public class CoordinateMapper {
        // A pinhole camera centred on the depth image, with a focal length of 571 pixels at 640 x 480.
        public DepthImagePoint MapSkeletonPointToDepthPoint(SkeletonPoint point, DepthImageFormat format) {
            int width = format switch {
                DepthImageFormat.Resolution640x480Fps30 => 640,
                DepthImageFormat.Resolution320x240Fps30 => 320,
                DepthImageFormat.Resolution80x60Fps30 => 80,
                _ => 0
            };
            int height = width * 3 / 4;
            double focal = 571.0 * width / 640;
            return new DepthImagePoint {
                X = (int)Math.Round(width / 2 + point.X * focal / point.Z),
                Y = (int)Math.Round(height / 2 - point.Y * focal / point.Z),
                Depth = (int)Math.Round(point.Z * 1000)
            };
        }
    }

    public class KinectSensor {
        public static List<KinectSensor> KinectSensors { get; } = new List<KinectSensor>();

        public KinectStatus Status { get; private set; }
        public bool IsRunning { get; private set; }
        public SkeletonStream SkeletonStream { get; } = new SkeletonStream();
        public ColorImageStream ColorStream { get; } = new ColorImageStream();
        public CoordinateMapper CoordinateMapper { get; } = new CoordinateMapper();

        public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;
        public event EventHandler<ColorImageFrameReadyEventArgs> ColorFrameReady;

        public static KinectSensor PlugIn(KinectStatus status) {
            var sensor = new KinectSensor { Status = status };
            KinectSensors.Add(sensor);
            return sensor;
        }

        public void Start() {
            IsRunning = true;
        }

        public void SendSkeletonFrame(params Skeleton[] skeletons) {
            if (IsRunning && SkeletonStream.IsEnabled) {
                SkeletonFrameReady?.Invoke(this, new SkeletonFrameReadyEventArgs(new SkeletonFrame(skeletons)));
            }
        }

        public void SendColorFrame(byte[] pixels) {
            if (IsRunning && ColorStream.IsEnabled) {
                ColorFrameReady?.Invoke(this, new ColorImageFrameReadyEventArgs(new ColorImageFrame(pixels)));
            }
        }
    }
}
