// Stand-in for the phone plug-in's feature preview base class, which the back button derives
// from. It adds nothing.
using UnityEngine;

public class WPNFeaturePreview : MonoBehaviour { }
