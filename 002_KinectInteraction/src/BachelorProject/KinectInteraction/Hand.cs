/*
 * Holds one hand's tracking state and position, and keeps the position from the previous update.
 */
using Microsoft.Kinect;

namespace KinectInteraction {
    public class Hand {
        public JointTrackingState State { get; private set; }
        public SkeletonPoint Position { get; private set; }
        public SkeletonPoint OldPosition { get; private set; }

        public void SetHand(SkeletonPoint point, JointTrackingState state) {
            State = state;
            // Must run before Position is overwritten, or OldPosition would equal the new point.
            OldPosition = Position;
            Position = point;
        }
    }
}
