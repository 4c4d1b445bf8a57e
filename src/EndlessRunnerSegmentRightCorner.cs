/*
 * Corner segment that is laid in the incoming direction, because base.Init reads the orientation
 * before it changes. It then turns the shared path orientation a quarter turn right for every
 * later segment: FORWARD to RIGHT, RIGHT to BACK, BACK to LEFT and LEFT to FORWARD.
 */
using UnityEngine;

public class EndlessRunnerSegmentRightCorner : EndlessRunnerSegment {

	public override void Init (int rating) {
		base.Init(rating);
		
		switch(EndlessLevelGenerator.CurrentOrientation) {
			case EndlessLevelGenerator.Orientation.FORWARD:
				EndlessLevelGenerator.CurrentOrientation = EndlessLevelGenerator.Orientation.RIGHT;
				break;
			case EndlessLevelGenerator.Orientation.RIGHT:
				EndlessLevelGenerator.CurrentOrientation = EndlessLevelGenerator.Orientation.BACK;
				break;
			case EndlessLevelGenerator.Orientation.BACK:
				EndlessLevelGenerator.CurrentOrientation = EndlessLevelGenerator.Orientation.LEFT;
				break;
			case EndlessLevelGenerator.Orientation.LEFT:
				EndlessLevelGenerator.CurrentOrientation = EndlessLevelGenerator.Orientation.FORWARD;
				break;
		}
	}
}
