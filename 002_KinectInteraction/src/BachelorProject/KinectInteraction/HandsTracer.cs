/*
 * On each skeleton frame, finds the first fully tracked skeleton, copies its left and right hand
 * joints into the two Hand objects, then raises HandsLocationChanged. A null frame, or one with no
 * tracked skeleton, leaves both hands unchanged and raises no event.
 */
using Microsoft.Kinect;
using System;
using System.Linq;

namespace KinectInteraction {
    public class HandsTracer {
        public Hand RightHand { get; private set; }
        public Hand LeftHand { get; private set; }
        public event Action HandsLocationChanged;

        public HandsTracer() {
            RightHand = new Hand();
            LeftHand = new Hand();
        }

        public void TraceHands(object sender, SkeletonFrameReadyEventArgs e) {
            using (var frame = e.OpenSkeletonFrame()) {
                if (frame == null) {
                    return;
                }

                var skeletonData = new Skeleton[frame.SkeletonArrayLength];
                frame.CopySkeletonDataTo(skeletonData);

                // Only the first tracked skeleton in array order is used; any other tracked
                // skeletons are ignored.
                var rawTrackedSkeleton = skeletonData.FirstOrDefault(skeleton => skeleton.TrackingState == SkeletonTrackingState.Tracked);

                if (rawTrackedSkeleton == null) {
                    return;
                }

                var leftHandJoint = rawTrackedSkeleton.Joints[JointType.HandLeft];
                LeftHand.SetHand(leftHandJoint.Position, leftHandJoint.TrackingState);

                var rightHandJoint = rawTrackedSkeleton.Joints[JointType.HandRight];
                RightHand.SetHand(rightHandJoint.Position, rightHandJoint.TrackingState);

                // Subscribers are notified only after both hands are updated, so they read a
                // consistent pair.
                if(HandsLocationChanged != null){
                    HandsLocationChanged();
                }
            }
        }
    }
}
