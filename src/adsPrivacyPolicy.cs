/*
 * Shows a consent panel for personalized ads, with texts and a policy link chosen by whether the
 * system language is French, otherwise English. Start fills the texts, and it hides the panel if a
 * choice is already stored in PlayerPrefs. The panel's buttons call _showPrivacyPolicy, _accept or
 * _refuse; the last two store the choice and hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class adsPrivacyPolicy : MonoBehaviour
{
    public Text txt_notice;
    public Text txt_textNotice;
	public Text btn_yes;
	public Text btn_no;
    private string privacyPolicyLink = "http://studio.example/legal/new/Game";

    // Use this for initialization
    void Start()
    {
        if (Application.systemLanguage == SystemLanguage.French)
        {
            privacyPolicyLink += "Fr";
        }
        else
        {
            privacyPolicyLink += "En";
        }
        // French gives the base link plus "Fr.pdf"; any other language gives "En.pdf".
        privacyPolicyLink += ".pdf";

        // English text is loaded as the default and replaced only when the language is French.
        TextAsset txtFile = (TextAsset)Resources.Load("txt_noticeEn", typeof(TextAsset));
        string noticeText = txtFile.text;
        if (Application.systemLanguage == SystemLanguage.French)
        {
            txtFile = (TextAsset)Resources.Load("txt_noticeFr", typeof(TextAsset));
            noticeText = txtFile.text;
			btn_yes.text = "OUI";
			btn_no.text = "NON";
        }
        txt_notice.text = noticeText;

        txtFile = (TextAsset)Resources.Load("txt_textEn", typeof(TextAsset));
        string linkText = txtFile.text;
        if (Application.systemLanguage == SystemLanguage.French)
        {
            txtFile = (TextAsset)Resources.Load("txt_textFr", typeof(TextAsset));
            linkText = txtFile.text;
        }
        txt_textNotice.text = "<color=blue>" + linkText + "</color>";


        // -1 is the default for a missing key, so a stored 0 or 1 means the player already chose.
        if(PlayerPrefs.GetInt("ShowPersonalizedAds",-1)!=-1)
        {
            gameObject.SetActive(false);
        }
    }

    public void _showPrivacyPolicy()
    {
        // With no network reachable the tap does nothing.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL(privacyPolicyLink);
        }
        
    }

    public void _accept()
    {
        PlayerPrefs.SetInt("ShowPersonalizedAds", 1);
        gameObject.SetActive(false);
    }

    public void _refuse()
    {
        // 0 still differs from -1, so a refusal also keeps the panel hidden on later starts.
        PlayerPrefs.SetInt("ShowPersonalizedAds", 0);
        gameObject.SetActive(false);
    }
}
