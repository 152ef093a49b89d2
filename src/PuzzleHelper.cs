/*
 * Declares an empty MonoBehaviour component with no members.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;

public class PuzzleHelper : MonoBehaviour { }
