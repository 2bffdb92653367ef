// Stand-in for the colour grading camera effect (a renderer effect, not rebuilt): it keeps the
// values set on it.
using UnityEngine;

public sealed class AmplifyColorEffect : MonoBehaviour
{
	public float BlendAmount;
	public Texture LutTexture;
}
