/*
 * xUnit tests for KinectHelper against the static sensor list. The constructor plugs in a
 * not-powered sensor before a connected one, so the helper has to skip the first and start the
 * second. Dispose empties the list so each test starts without sensors.
 */
using System;
using KinectInteraction;
using Microsoft.Kinect;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KinectTests : IDisposable {
    private readonly KinectSensor sensor;
    private readonly KinectHelper helper;

    public KinectTests() {
        KinectSensor.PlugIn(KinectStatus.NotPowered);
        sensor = KinectSensor.PlugIn(KinectStatus.Connected);
        helper = new KinectHelper();
    }

    public void Dispose() {
        KinectSensor.KinectSensors.Clear();
    }

    /// <summary>
    /// The left hand sits at x and is tracked; the right mirrors it at -x and is only inferred.
    /// </summary>
    private static Skeleton Body(SkeletonTrackingState state, float x) {
        var skeleton = new Skeleton { TrackingState = state };
        skeleton.Joints[JointType.HandLeft] = new Joint { Position = new SkeletonPoint { X = x, Z = 1 }, TrackingState = JointTrackingState.Tracked };
        skeleton.Joints[JointType.HandRight] = new Joint { Position = new SkeletonPoint { X = -x, Z = 1 }, TrackingState = JointTrackingState.Inferred };
        return skeleton;
    }

    [Fact]
    public void StartsTheFirstConnectedSensorWithBothStreamsAndStaysIdleWithoutOne() {
        Assert.True(sensor.IsRunning && sensor.SkeletonStream.IsEnabled && sensor.ColorStream.IsEnabled);
        Assert.False(KinectSensor.KinectSensors[0].IsRunning);
        // Four bytes per pixel for a 640 × 480 colour frame.
        Assert.Equal(640 * 480 * 4, helper.KinectImageHelper.Image.Length);

        KinectSensor.KinectSensors.Clear();
        KinectSensor.PlugIn(KinectStatus.Disconnected);
        // With only a disconnected sensor, the helper creates no image helper.
        Assert.Null(new KinectHelper().KinectImageHelper);
    }

    [Fact]
    public void TracesTheHandsOfTheFirstTrackedSkeletonOnly() {
        int changes = 0;
        helper.HandsTracer.HandsLocationChanged += () => changes++;

        sensor.SendSkeletonFrame(Body(SkeletonTrackingState.NotTracked, 9), Body(SkeletonTrackingState.Tracked, 1), Body(SkeletonTrackingState.Tracked, 5));
        sensor.SendSkeletonFrame(Body(SkeletonTrackingState.Tracked, 2));
        sensor.SendSkeletonFrame(Body(SkeletonTrackingState.PositionOnly, 3));

        // The untracked body and the second tracked one in the first frame are skipped, and the
        // PositionOnly frame raises nothing, leaving two changes.
        Assert.Equal(2, changes);
        Assert.Equal(2, helper.HandsTracer.LeftHand.Position.X);
        Assert.Equal(1, helper.HandsTracer.LeftHand.OldPosition.X);
        Assert.Equal(-2, helper.HandsTracer.RightHand.Position.X);
        Assert.Equal(JointTrackingState.Inferred, helper.HandsTracer.RightHand.State);
    }

    [Fact]
    public void ColourFramesLandInTheImage() {
        int changes = 0;
        helper.KinectImageHelper.KinectImageChanged += () => changes++;
        var pixels = new byte[sensor.ColorStream.FramePixelDataLength];
        pixels[5] = 7;

        sensor.SendColorFrame(pixels);

        Assert.Equal(1, changes);
        Assert.Equal(pixels, helper.KinectImageHelper.Image);
    }

    [Fact]
    public void MapsSkeletonPointsOntoTheDepthImage() {
        var centre = helper.MapPointToDepthPoint(new SkeletonPoint { Z = 2 }, DepthImageFormat.Resolution640x480Fps30);
        var upperRight = helper.MapPointToDepthPoint(new SkeletonPoint { X = 0.5f, Y = 0.5f, Z = 2 }, DepthImageFormat.Resolution640x480Fps30);

        // A point on the axis 2 m away maps to the centre pixel with depth 2000 mm; positive X and
        // Y move right and up, so Y shrinks.
        Assert.Equal((320, 240, 2000), (centre.X, centre.Y, centre.Depth));
        Assert.True(upperRight.X > 320 && upperRight.Y < 240);
    }
}
