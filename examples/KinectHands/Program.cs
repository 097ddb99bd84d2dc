// The host's part: plugs a stand-in Kinect in and sends it the frames typed on standard input.
// "lx ly lz rx ry rz" (metres) sends a tracked skeleton with those hands and a colour frame; any other line an untracked one.
using System;
using System.Globalization;
using System.Linq;
using KinectInteraction;
using Microsoft.Kinect;

var sensor = KinectSensor.PlugIn(KinectStatus.Connected);
var helper = new KinectHelper();

string Show(SkeletonPoint p) => FormattableString.Invariant($"({p.X}, {p.Y}, {p.Z})");

helper.HandsTracer.HandsLocationChanged += () => {
    foreach (var (name, hand) in new[] { ("left", helper.HandsTracer.LeftHand), ("right", helper.HandsTracer.RightHand) }) {
        var depth = helper.MapPointToDepthPoint(hand.Position, DepthImageFormat.Resolution640x480Fps30);
        Console.WriteLine($"{name} hand {hand.State} at {Show(hand.Position)}, was {Show(hand.OldPosition)}, depth point ({depth.X}, {depth.Y}) at {depth.Depth} mm");
    }
};
helper.KinectImageHelper.KinectImageChanged += () =>
    Console.WriteLine($"colour image {helper.KinectImageHelper.FrameWidth} x {helper.KinectImageHelper.FrameHeight}, {helper.KinectImageHelper.Image.Length} bytes");

string line;
while ((line = Console.ReadLine()) != null) {
    var numbers = line.Split(' ', StringSplitOptions.RemoveEmptyEntries)
        .Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
    var skeleton = new Skeleton();
    if (numbers.Length == 6 && !numbers.Any(float.IsNaN)) {
        skeleton.TrackingState = SkeletonTrackingState.Tracked;
        skeleton.Joints[JointType.HandLeft] = new Joint { Position = new SkeletonPoint { X = numbers[0], Y = numbers[1], Z = numbers[2] }, TrackingState = JointTrackingState.Tracked };
        skeleton.Joints[JointType.HandRight] = new Joint { Position = new SkeletonPoint { X = numbers[3], Y = numbers[4], Z = numbers[5] }, TrackingState = JointTrackingState.Tracked };
        sensor.SendSkeletonFrame(skeleton);
        sensor.SendColorFrame(new byte[sensor.ColorStream.FramePixelDataLength]);
    } else {
        sensor.SendSkeletonFrame(skeleton);
    }
}
