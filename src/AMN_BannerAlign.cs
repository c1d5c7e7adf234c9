/*
 * Banner positions valued 0 to 5, top row first, then bottom row.
 */
using UnityEngine;

public enum AMN_BannerAlign {
	Top = 0,
	TopLeft = 1,
	TopRight = 2,
	Bottom = 3,
	BottomLeft = 4,
	BottomRight = 5
}
