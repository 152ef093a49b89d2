/*
 * Component whose Awake is empty, so adding it runs no setup.
 */
using UnityEngine;
 
public class GameCenterInit: MonoBehaviour {
 
    void Awake () {}
}
