// Blends an assigned animation to the specified layer.

using UnityEngine;

public class BlendAnimationTrigger : MonoBehaviour {
    public string animationName;

    public BlendAnimationTrigger() {
    }

    void Start() {
        // Layer 2 puts the clip above the base layer so the blend plays over looping clips without
        // replacing them.
        animation[animationName].layer = 2;
        animation[animationName].wrapMode = WrapMode.Once;
    }

    void Update() {

    }

    /// <summary>
    /// The clip is blended on the entering collider's Animation, not on this object's own, so its
    /// layer and wrap mode are set there too.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.animation && other.animation[animationName]) {
            other.animation[animationName].layer = 2;
            other.animation[animationName].wrapMode = WrapMode.Once;
            other.animation.Blend(animationName);
        }
    }
}
