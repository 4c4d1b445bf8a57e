/*
 * Segment whose Remove does nothing, so it never unspawns.
 */
using UnityEngine;

public class EndlessRunnerSegmentLandingPlatform : EndlessRunnerSegment {
	
	public override void Remove () {
		
	}
	
}
