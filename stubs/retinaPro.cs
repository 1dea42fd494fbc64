// Stand-in for retinaPro, which fits NGUI widgets to the screen's pixels. Nothing is rendered
// here, so there is nothing to fit.
using UnityEngine;

public class retinaProUtil
{
	public static readonly retinaProUtil sharedInstance = new retinaProUtil();

	public void refreshAllWidgetsPixelPerfect(GameObject root) { }
}
