/*
 * Rescales the object uniformly so its on-screen width becomes XMaxSize percent of the screen
 * width. It runs once in Awake and then every physics step unless calulateStartOnly is set, and
 * with scaleDownOnly it only shrinks objects that are too wide.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
    public bool scaleDownOnly;
    public float XMaxSize = 10;
    public bool calulateStartOnly;
    void Awake() {
        Calculate();
    }
    void FixedUpdate() {
        if (!calulateStartOnly) {
            Calculate();
        }
    }
    public void Calculate() {
        Rect objpixels = PreviewScreenUtil.getObjectBounds(gameObject); // get object bounds in screen pixels
        float factorpixels = Screen.width / 100f * XMaxSize; // calculate percent of screen
        if (objpixels.width < factorpixels && scaleDownOnly) { // if we want to scale down only and we dont have to scale we break
            return;
        }
        // For example, a 1000 px screen with XMaxSize 10 gives 100 px; an object 200 px wide gets
        // factor 0.5, so its scale is halved.
        float factor = factorpixels / objpixels.width; // we have size  percent of screen we have to be so we can calculate if we make it bigger or smaller
        transform.localScale = transform.localScale * factor;
    }
}
