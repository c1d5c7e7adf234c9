// The nine screen anchors ScreenPlacementExtension places a transform at.
public enum ScreenPosition {
	UpperLeft, UpperMiddle, UpperRight,
	Left, Middle, Right,
	LowerLeft, LowerMiddle, LowerRight
}
