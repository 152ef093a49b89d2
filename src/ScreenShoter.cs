/*
 * Declares an empty component that requires a Camera on its GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenShoter : MonoBehaviour { }
