/*
 * Shows a player head on a UI widget, switching between a downloaded texture, a loading sprite and
 * a fallback sprite. TryDisplayHead chooses the path: URLs are passed together with this component
 * to CloudLoginManager.DownLoadHead, and any other value is used as a sprite name.
 */
using UnityEngine;

public class SocialHeadTexture : MonoBehaviour
{
    public UITexture Head; // 用于显示头像的图
    public UISprite LoadingImg;
    public UISprite BeforeLoadingImg;

    /// <summary>
    /// Becomes true when Unity destroys this component.
    /// </summary>
    public bool hasDestroyed;

    private void OnStart()
    {
        hasDestroyed = false;
    }

    private void OnDestroy()
    {
        hasDestroyed = true;
    }

    /// <summary>
    /// The null checks let this run even when the loading or fallback sprites are not assigned.
    /// </summary>
    public void EndLoadingHead(Texture2D head)
    {
        if (Head != null)
        {
            Head.gameObject.SetActive(true);
            Head.mainTexture = head;
        }
        if (LoadingImg != null)
        {
            LoadingImg.gameObject.SetActive(false);
        }
        if (BeforeLoadingImg != null)
        {
            BeforeLoadingImg.gameObject.SetActive(false);
        }
    }

    public void StartLoadingHead()
    {
        // Unlike EndLoadingHead, this assumes Head and LoadingImg are both assigned; the loading
        // sprite is sized to match the head.
        Head.gameObject.SetActive(false);
        LoadingImg.gameObject.SetActive(true);
        LoadingImg.width = Head.width;
        LoadingImg.height = Head.height;
    }

    public void HideImg()
    {
        LoadingImg.gameObject.SetActive(false);
        Head.mainTexture = null;
        Head.gameObject.SetActive(false);
        if (BeforeLoadingImg != null)
        {
            BeforeLoadingImg.gameObject.SetActive(true);
        }
    }

    public void TryDisplayHead(string head)
    {
        var btn = GetComponent<UIButton>();
        // Empty input falls back to the local user's head. A bare positive number N becomes HeadN,
        // while zero or a negative number becomes Head1, so "3" gives Head3 and "0" gives Head1.
        if (string.IsNullOrEmpty(head))
        {
            head = "Head" + LocalUser.Current.LocalHead;
        }
        var headIndex = 0;
        if (int.TryParse(head, out headIndex))
        {
            if (headIndex > 0)
            {
                head = "Head" + head;
            }
            else
            {
                head = "Head1";
            }
        }
        // Any string containing "http" is treated as a URL and downloaded; any other string names
        // a sprite that is applied to the fallback image and to the button's normal sprite.
        if (head.Contains("http"))
        {
            CloudLoginManager.Instance.DownLoadHead(head, this);
        }
        else
        {
            LoadingImg.gameObject.SetActive(false);
            Head.mainTexture = null;
            Head.gameObject.SetActive(false);
            if (BeforeLoadingImg != null)
            {
                BeforeLoadingImg.gameObject.SetActive(true);
                BeforeLoadingImg.spriteName = head;
            }
            if (btn != null)
            {
                btn.normalSprite = head;
            }
        }
    }
}
