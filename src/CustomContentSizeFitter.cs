/*
 * Resizes a UI RectTransform to the summed sizes of its children on request. FitContentSize only
 * raises a flag; the next OnGUI call does the resize once and then clears the flag.
 */
using UnityEngine;

public class CustomContentSizeFitter : MonoBehaviour
{
    public bool horizontalFit;
    public bool verticalFit;

    private bool waitForFit;
    public void FitContentSize()
    {
        waitForFit = true;
    }

    /// <summary>
    /// Each enabled axis gets the plain sum of the children's sizeDelta values, with no spacing or
    /// padding. For example, children 100 and 50 wide give a width of 150.
    /// </summary>
    void FitContentSizeInternal()
    {
        float sumWidth = 0;
        float sumHeight = 0;
        for(int i = 0; i < transform.childCount; i++)
        {
			sumWidth += (transform.GetChild(i) as RectTransform).sizeDelta.x;
            sumHeight += (transform.GetChild(i) as RectTransform).sizeDelta.y;
        }

		Vector2 size = (transform as RectTransform).sizeDelta;

		if(horizontalFit)
			size.x = sumWidth;

        if(verticalFit)
			size.y = sumHeight;

		(transform as RectTransform).sizeDelta = size;
    }

    void OnGUI()
    {
        if(waitForFit)
        {
            FitContentSizeInternal();
            waitForFit = false;
        }
    }
}
