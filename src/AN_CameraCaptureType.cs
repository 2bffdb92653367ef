/*
 * Two capture modes, thumbnail or full-size photo, with fixed integer values.
 */
using UnityEngine;

public enum AN_CameraCaptureType  {
	Thumbnail   = 0, 
	FullSizePhoto = 1
}
