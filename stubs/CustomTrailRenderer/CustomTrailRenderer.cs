// Stand-in for the CustomTrailRenderer plugin: the trail that follows an enemy; nothing is drawn here.
using UnityEngine;

public class CustomTrailRenderer : MonoBehaviour
{
}
