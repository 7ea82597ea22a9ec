/*
 * Adjusts a paper panel once at start: when its rect's left edge lies left of its pivot (rect x
 * below 0), it is moved to -130, 0 and resized to 970 by 615; the canvas size and the branch taken
 * are printed to the log.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaperScript : MonoBehaviour {
    RectTransform paperRect;
    RectTransform canvas;

    void Start()
    {
        paperRect = GetComponent<RectTransform>();
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        print("w: " + canvas.rect.width + "h: " + canvas.rect.height);
        if (paperRect.rect.x < 0)
        {
            print("a");
            paperRect.anchoredPosition = new Vector2(-130f, 0f);
            paperRect.sizeDelta = new Vector2(970f, 615f);
        }
        else
        {
            print("b" + paperRect.rect.x);
        }
    }

    void Update () {
		
	}
}
