/*
 * Sets the attached Text from a localized lookup. Translate invokes the word event, then wraps the
 * shared Language.text in prefix and suffix, with XR turned into newlines.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class Localize : MonoBehaviour
{
    public string prefix;
    public string suffix;
    public bool uppercase = false;

    public UnityEvent word;

    Text myText;
    string charToReplace = "XR";

    void Start(){
        myText = GetComponent<Text> ();
        Translate ();
    }

    public void Translate(){
        word.Invoke ();
		prefix = prefix.Replace (charToReplace, "\n");
		suffix = suffix.Replace (charToReplace, "\n");
			
        if (uppercase) {
			// Reassigns the shared static, so later readers also see upper case.
			Language.text = Language.text.ToUpper ();
		}
		string strText = prefix + Language.text + suffix;
		myText.text = strText;
    }

}
