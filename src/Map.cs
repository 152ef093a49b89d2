/*
 * Draws a minimap. Init finds every object carrying each MapElem's tag, creates one tinted icon
 * per object under icons, and squares dist so distance checks can use squared lengths. After Init,
 * each Update places each icon at its object's horizontal offset from the player (world x,z become
 * local x,y). Icons for objects out of range or destroyed are hidden, and the icon container turns
 * with the player's yaw.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MapElem
{
	public string objTag;
	public Color color = Color.green;
	[HideInInspector]
	public Transform[] trs;
	[HideInInspector]
	public GameObject[] objs;
	[HideInInspector]
	public RectTransform[] icons;
}

public class Map : MonoBehaviour
{
	public bool square;

	public float dist = 100;
	public Transform iconNorth;
	public Transform player;
	public Transform playerIcon;
	public Color playerColor = Color.blue;
	public Transform icons;
	public GameObject iconPrefab;
	public MapElem[] elems;

    private bool isInited;

    private void Update()
    {
        if (isInited)
        {
            UpdPositions();
        }
    }

    public void Init()
    {
        // Squared here so UpdPositions compares against sqrMagnitude without a square root; for
        // example, 100 becomes 10000.
        dist *= dist;
		foreach (var elem in elems)
		{
			elem.objs = GameObject.FindGameObjectsWithTag(elem.objTag);
			elem.trs = new Transform[elem.objs.Length];
			elem.icons = new RectTransform[elem.objs.Length];
			for (int i = 0; i < elem.objs.Length; i ++)
			{
				elem.trs[i] = elem.objs[i].transform;
				elem.icons[i] = Instantiate(iconPrefab, icons.transform, false).GetComponent<RectTransform>();
				elem.icons[i].GetComponent<Image>().color = elem.color;
			}
		}
		playerIcon.GetComponent<Image>().color = playerColor;
		playerIcon.SetAsLastSibling();
        isInited = true;
    }

	public void UpdPositions()
	{
		// The container follows the player's yaw so the map turns with the player, while each
		// shown icon is reset to identity world rotation so it stays upright.
		icons.rotation = Quaternion.Euler(0, 0, player.rotation.eulerAngles.y);
		Vector3 pos;
		foreach (var elem in elems)
		{
			for (int i = 0; i < elem.objs.Length; i++)
			{
				// A destroyed object compares equal to null under Unity's equality, so its icon is
				// hidden rather than moved.
				if (elem.trs[i] != null)
				{
					pos = elem.trs[i].position - player.position;
					if (pos.sqrMagnitude < dist)
					{
						elem.icons[i].rotation = Quaternion.identity;
						elem.icons[i].localPosition = new Vector3(pos.x, pos.z, 0);
						if (!elem.icons[i].gameObject.activeSelf)
							elem.icons[i].gameObject.SetActive(true);
					}
					else
					{
						if (elem.icons[i].gameObject.activeSelf)
							elem.icons[i].gameObject.SetActive(false);
					}
				}
				else
				{
					if (elem.icons[i].gameObject.activeSelf)
						elem.icons[i].gameObject.SetActive(false);
				}
			}
		}
		playerIcon.Rotate(0, 0, 0);
		// The north marker is held at identity world rotation and moved to last sibling so it
		// draws above the other icons.
		iconNorth.rotation = Quaternion.identity;
		iconNorth.SetAsLastSibling();
	}
}
