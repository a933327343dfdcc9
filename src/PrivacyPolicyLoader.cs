/*
 * Loads a privacy-policy XML text asset from Resources at start, pulls the link, body and email
 * strings out of it, and shows them in a panel that stays hidden until EnablePanel is called. A
 * static instance keeps one loader; later copies destroy their own GameObject in Awake. The stored
 * link and email feed the two methods that open a browser page or a mail client.
 */
using System.Collections;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyLoader : MonoBehaviour
{
    public static PrivacyPolicyLoader instance;
    public CanvasGroup privacyPanel;
    public Text privacyPolicyTitleText;
    public Text privacyPolicyText;
    public Text privacyPolicyLink;
    public Text privacyPolicyEmail;
    public GameObject contentHolder;

    private string textPrivacyPolicy = string.Empty;
    private string linkPrivacyPolicy = string.Empty;
    private string emailPrivacyPolicy = string.Empty;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
    }

    void Start()
    {
        // The panel is hidden through its CanvasGroup rather than by deactivation, so its objects
        // stay active while the text loads.
        DisablePanel();
        privacyPolicyTitleText.text = "Privacy Policy";
        StartCoroutine(LoadPrivacy());
    }

    IEnumerator LoadPrivacy()
    {
        ResourceRequest rr = Resources.LoadAsync<TextAsset>("privacy_policy");
        // This polls once per frame until the load finishes; a privacy_policy TextAsset must exist
        // under Resources, or asset is null and ToString throws.
        while (!rr.isDone)
        {
            yield return null;
        }

        TextAsset asset = rr.asset as TextAsset;

        XElement root = XElement.Parse(asset.ToString());

        XElement resources = root.Element("resources");

        // Only string elements that are direct children of the root are matched.
        var strings = root.Elements("string");

        foreach (var s in strings)
        {
            // Every string element needs a name attribute or .Value throws; the link is the inner
            // a element's text, while account name and body are appended in document order.
            if (s.Attribute("name").Value == "privacy_policy_link_text")
            {
                linkPrivacyPolicy = s.Element("a").Value;
            }
            if (s.Attribute("name").Value == "name_of_account")
            {
                textPrivacyPolicy += s.Value;
            }
            if (s.Attribute("name").Value == "privacy_policy_body_text")
            {
                textPrivacyPolicy += s.Value;
            }
            if (s.Attribute("name").Value == "email")
            {
                // Email entries are appended, so several matches would join into one address
                // string.
                emailPrivacyPolicy += s.Value;
            }

        }

        privacyPolicyLink.text = linkPrivacyPolicy;

        privacyPolicyText.supportRichText = true;

        privacyPolicyText.text = textPrivacyPolicy;

        privacyPolicyEmail.text = emailPrivacyPolicy;

        // The holder is switched off and on twice, a frame apart each time, and ends active; each
        // reactivation makes Unity's layout components recompute sizes for the new text.
        contentHolder.SetActive(false);
        yield return null;
        contentHolder.SetActive(true);

        yield return null;
        contentHolder.SetActive(false);
        yield return null;
        contentHolder.SetActive(true);
    }

    public void DisablePanel()
    {
        privacyPanel.alpha = 0;
        privacyPanel.blocksRaycasts = false;
        privacyPanel.interactable = false;
    }

    public void EnablePanel()
    {
        privacyPanel.alpha = 1;
        privacyPanel.blocksRaycasts = true;
        privacyPanel.interactable = true;
    }



    public void GoToSitePrivacyPolicy()
    {
        // Before the coroutine finishes, the link is still empty.
        Application.OpenURL(linkPrivacyPolicy);

    }

    public void GoToEmail()
    {
        // Before loading finishes, the URL is only the mailto: prefix.
        Application.OpenURL("mailto:" + emailPrivacyPolicy);
    }
}
